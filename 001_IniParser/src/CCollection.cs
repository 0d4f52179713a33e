/*
 * Displays one territory slot and turns a click on it into the right action for the slot's state:
 * it can show an info window, ask the player to confirm a priced completion, or request the
 * reward. SetData looks up the territory record and keeps a copy in m_Territory. Every refresh
 * method reads that copy, and most of them return early while it is empty. UpdateUITimer is meant
 * to be polled. It returns true while the countdown runs, and when the countdown ends it writes an
 * END state back to TerritoryMgr and redraws. SetData, UpdateUITimer and UpdateTime share
 * m_EndCoolTime, an absolute Time.time deadline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/*
  < CCollection.cs >

  진영 슬롯에서의 Information
*/
public class CCollection : MonoBehaviour
{
    /// <summary>
    /// SetIcon replaces this button's normal sprite with the icon sprite name from the atlas list.
    /// </summary>
    public UIButton m_Btn;

    /// <summary>
    /// SetIcon resizes this background from the client def's SizeX/SizeY, and UpdateState grays it
    /// out while Grade is 0.
    /// </summary>
    public UISprite m_Back;

    /// <summary>
    /// Receives the reward icon only when SetData sees the END state.
    /// </summary>
    public UI2DSprite m_Icon;

    /// <summary>
    /// m_NameObj and m_TimeObj are switched as an opposite pair by UpdateUIName, and UpdateUITimer
    /// reads their active flags to decide whether the timer layout still needs to be built.
    /// </summary>
    public GameObject m_NameObj;
    public UILabel m_LabelName;

    public GameObject m_TimeObj;
    public UILabel m_LabelName2;
    public UILabel m_LabelTime;
    public UI2DSprite m_TimeIcon;

    /// <summary>
    /// Shown for the END state and hidden while the slot is counting down or in NONE.
    /// </summary>
    public GameObject m_Balloon;

    public UILabel m_LabelLimitLevel;
    /// <summary>
    /// Restarted from its beginning each time SetUpGradeCheck finds that an upgrade is possible.
    /// </summary>
    public TweenPosition m_UpGradeTween;    

    public GameObject m_CansProduc;

    /// <summary>
    /// Absolute deadline in Time.time seconds, for example LeftTime 90 read at Time.time 10 gives
    /// 100; a value of 0 makes the next UpdateUITimer call finish the countdown at once.
    /// </summary>
    float m_EndCoolTime;

    CHARACTER_TERRITORY? m_Territory;
    
    /// <summary>
    /// Reads the territory by index into a cached copy; the refresh calls that follow all work from
    /// this copy, which SetData, or UpdateUITimer when the timer ends, renews.
    /// </summary>
    public void SetData(ushort idx)
    {
        // A miss stores null, so later refresh calls on this slot return early until a successful
        // SetData.
        m_Territory = Global.TerritoryMgr.Get(idx);   

        if( !m_Territory.HasValue ) return;

        // A Grade of 0 skips the state switch entirely, leaving m_Balloon and m_EndCoolTime as
        // they were.
        if( m_Territory.Value.Grade != 0 )
            switch ( m_Territory.Value.State )
            {
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_NONE:
                m_Balloon.SetActive(false);
                break;
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_START:
                if( m_Territory.Value.LeftTime == 0f )
                    m_EndCoolTime = 0f;
                else m_EndCoolTime = Time.time + (m_Territory.Value.LeftTime);

                m_Balloon.SetActive(false);
                break;
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_END:
                m_Balloon.SetActive( true );
                
                SetRewardIcon();
                break;
            default:
                Debug.LogError("Out of Range");
                break;
            }
  
        // These run after the switch so they all see the newly cached record.
        UpdateState();
        SetIcon();
        SetUpGradeCheck();
        SetProducState();
        UpdateUIName();
    }

    void SetIcon()
    {
        if( !m_Territory.HasValue ) return;

        // Grade 0 is looked up as grade 1, so a slot that is not yet graded still gets the grade-1
        // icon and size.
        STerritoryClientDef? CellDef 
            = Global.DataMgr.GetTerritoryClientDef(m_Territory.Value.Type, m_Territory.Value.Grade == 0 ? (ushort)1 : m_Territory.Value.Grade);

        if( !CellDef.HasValue ) return;

        SAtlasFileList? SpriteInfo = Global.DataMgr.GetAtlasFileList(CellDef.Value.IconId);

        {
            if(SpriteInfo.HasValue)
            {
                m_Btn.normalSprite = SpriteInfo.Value.SpriteName;
                Global.DataMgr.SetAtlasSprite(SpriteInfo.Value.Id, m_Back);
                m_Back.width  = CellDef.Value.SizeX;
                m_Back.height = CellDef.Value.SizeY;
            }
        }
    }

    void SetRewardIcon()
    {
        if( !m_Territory.HasValue ) return;

        STerritoryClientDef? CellDef
            = Global.DataMgr.GetTerritoryClientDef( m_Territory.Value.Type, m_Territory.Value.Grade == 0 ? (ushort)1 : m_Territory.Value.Grade );

        if (!CellDef.HasValue) return;

        // Uses RewardIconId rather than IconId from the same client def row.
        SAtlasFileList? SpriteInfo = Global.DataMgr.GetAtlasFileList(CellDef.Value.RewardIconId);

        if( SpriteInfo.HasValue )
            Global.DataMgr.SetAtlasSprite2D( SpriteInfo.Value.Id, m_Icon, true );
    }

    public void SetUpGradeCheck()
    {
        // Hidden before any check so that every early return leaves the tween off.
        m_UpGradeTween.gameObject.SetActive( false );

        if( !m_Territory.HasValue ) return;

        // The upgrade hint only appears in state 0 and below the type's maximum grade from
        // GetTerritoryMax.
        if( m_Territory.Value.State != 0 ) return;

        if (m_Territory.Value.Grade >= Global.DataMgr.GetTerritoryMax(m_Territory.Value.Type)) return;

        if (Global.TerritoryMgr.IsUpGrade(m_Territory.Value.Type))
        {
            m_UpGradeTween.gameObject.SetActive(true);
            m_UpGradeTween.ResetToBeginning();
            m_UpGradeTween.PlayForward();
        }
    }

    public void SetProducState()
    {
        if (!m_Territory.HasValue) return;

        // Hidden first, after the null check, so each following failed lookup leaves the hint off.
        m_CansProduc.gameObject.SetActive(false);

        // Grade and State come from the manager's current record for this Type, while Count comes
        // from the cached copy.
        CHARACTER_TERRITORY? CellInfo = Global.TerritoryMgr.Get(m_Territory.Value.Type);
        if (!CellInfo.HasValue) return;

        STerritoryDef? Collection = Global.DataMgr.GetTerritoryList(
                m_Territory.Value.Type, m_Territory.Value.Grade == 0 ? (ushort)1 : m_Territory.Value.Grade);

        if (!Collection.HasValue) return;

        if( 0 < CellInfo.Value.Grade )
        {
            if (CellInfo.Value.State == 0)
            {
                // With YieldCount 5, a Count of 3 shows the hint, and a Count of 5 or more hides
                // it.
                if (Collection.Value.YieldCount > m_Territory.Value.Count)
                    m_CansProduc.SetActive(true);
            }
        }
    }

    public void UpdateHEROLevUp()
    {
        if (!m_Territory.HasValue) return;

        // The first row's Lev serves as the unlock level, here and in UpdateState and IsCanAction.
        List<STerritoryDef> list = Global.DataMgr.GetTerritoryList(m_Territory.Value.Type);

        CHARACTER_TERRITORY? CellInfo = Global.TerritoryMgr.Get(m_Territory.Value.Type);

        ushort PlayerLv = Global.HERO.ObjectInfo.m_Lev;

        if (list != null && CellInfo.HasValue)
        {
            if (list[0].Lev <= PlayerLv)
                UpdateState();
        }

        UpdateUIDirector();
    }

    /// <summary>
    /// Refreshes the level lock, upgrade hint and production hint, but not the name or timer
    /// labels.
    /// </summary>
    public void UpdateUIDirector()
    {
        UpdateState();
        SetUpGradeCheck();
        SetProducState();
    }

    public void UpdateUIName()
    {
        if (!m_Territory.HasValue) return;

        // The name text id depends only on the territory type; the grade and state choose which
        // label shows it.
        uint NameID = GlobalUtill.ConvertToCollectionNameID( (ETERRITORY_TYPE)m_Territory.Value.Type );

        switch (m_Territory.Value.State)
        {
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_NONE:
                m_TimeIcon.gameObject.SetActive(false);

                // In NONE, grade 0 shows only the plain name, and any other grade shows the graded
                // name plus a count over the yield.
                if ( m_Territory.Value.Grade == 0 )
                {
                    m_NameObj.SetActive  ( true );
                    m_TimeObj.SetActive  ( false );                    

                    m_LabelName.gameObject.SetActive ( true );
                    m_LabelName2.gameObject.SetActive( false );
                    m_LabelTime.gameObject.SetActive ( false );

                    m_LabelName.text = Global.DataMgr.GetInterFaceText( NameID );
                }
                else
                {
                    m_NameObj.SetActive  ( false );
                    m_TimeObj.SetActive  ( true );                    

                    m_LabelName.gameObject.SetActive ( false );
                    m_LabelName2.gameObject.SetActive( true );
                    m_LabelTime.gameObject.SetActive ( true );

                    STerritoryDef? TableInfo = Global.DataMgr.GetTerritoryList(m_Territory.Value.Type, m_Territory.Value.Grade);

                    // Returning here leaves the timer labels active with whatever text they held
                    // before.
                    if (!TableInfo.HasValue) return;
                    
                    m_LabelName2.text = string.Format(Global.DataMgr.GetInterFaceText( 249U ), 
                                                      m_Territory.Value.Grade, Global.DataMgr.GetInterFaceText(NameID));

                    // The count is capped at YieldCount, so Count 7 with YieldCount 5 feeds 5 and
                    // 5 into format 7120.
                    m_LabelTime.text  = string.Format(Global.DataMgr.GetInterFaceText( 7120U ),       
                                            (m_Territory.Value.Count > TableInfo.Value.YieldCount ? TableInfo.Value.YieldCount : m_Territory.Value.Count),
                                             TableInfo.Value.YieldCount );
                }
                break;
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_START:
                // In START the time label's text is not set here; UpdateTime fills it on each
                // UpdateUITimer poll.
                STerritoryClientDef? CellInfo = 
                    Global.DataMgr.GetTerritoryClientDef(m_Territory.Value.Type, m_Territory.Value.Grade == 0 ? (ushort)1 : m_Territory.Value.Grade);

                if (!CellInfo.HasValue)  return;

                m_NameObj.SetActive(false);
                m_TimeObj.SetActive(true);

                m_LabelName.gameObject.SetActive  ( false );
                m_LabelName2.gameObject.SetActive ( true );
                m_LabelTime.gameObject.SetActive  ( true );

                m_TimeIcon.gameObject.SetActive( true );

                m_LabelName2.text = Global.DataMgr.GetInterFaceText(NameID);

                Global.DataMgr.SetAtlasSprite2D(CellInfo.Value.RewardIconId, m_TimeIcon, true);

                break;
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_END:

                m_NameObj.SetActive(true);
                m_TimeObj.SetActive(false);

                m_LabelName.gameObject.SetActive ( true );
                m_LabelName2.gameObject.SetActive( false );
                m_LabelTime.gameObject.SetActive ( false );

                m_TimeIcon.gameObject.SetActive( false );

                // In END the plain name label carries fixed text 7116 instead of the territory
                // name.
                m_LabelName.text = Global.DataMgr.GetInterFaceText( 7116U );

                break;
            default :
                break;
        }     
    }

    void UpdateTime()
    {
        // Both flags are true only after UpdateUIName has built the START layout.
        if( !m_TimeObj.activeSelf ) return;
        if( !m_LabelTime.gameObject.activeSelf ) return;

        // For example, m_EndCoolTime 3700 at Time.time 100 gives 3600 seconds, shown as 01:00:00.
        TimeSpan ts = System.TimeSpan.FromSeconds( m_EndCoolTime - Time.time );
        m_LabelTime.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);     
    }

    /// <summary>
    /// Returns true while the countdown is still running, and false when the cache is empty, the
    /// manager has no record, or the deadline has just passed.
    /// </summary>
    public bool UpdateUITimer()
    {    
        if (!m_Territory.HasValue) return false;

        // The END write is based on the manager's current record, so fields other than LeftTime
        // and State keep their manager values.
        CHARACTER_TERRITORY? CellInfo = Global.TerritoryMgr.Get(m_Territory.Value.Type);

        if (!CellInfo.HasValue)
        {
            Debug.LogWarning("null idx:" + m_Territory.Value.Type.ToString());
            return false;
        }

        // An m_EndCoolTime of 0, whether initial or from a LeftTime of 0, passes this test on the
        // first call.
        if (m_EndCoolTime <= Time.time)
        {
            m_EndCoolTime = 0f;

            // The record is a value type, so the copy is edited and then pushed back with Set and
            // into the cache.
            CHARACTER_TERRITORY Cell = CellInfo.Value;
            Cell.LeftTime = 0f;
            Cell.State = (int)ETERRITORY_STATE.ETERRITORY_STATE_END;

            Global.TerritoryMgr.Set(Cell);
            m_Territory = Cell;

            // Called after the cache update so that UpdateUIName takes its END branch.
            UpdateUIName();

            m_Balloon.SetActive(true);

            SetUpGradeCheck();
            SetProducState();
            return false;
        }

        m_Balloon.SetActive(false);

        // Rebuilds the timer layout when the slot is still showing the name layout, for example on
        // the first poll after entering START.
        if( !m_TimeObj.activeSelf || m_NameObj.activeSelf )
            UpdateUIName();

        UpdateTime();
        return true;
    }

    public void UpdateState()
    {
        if (!m_Territory.HasValue) return;

        List<STerritoryDef> list = Global.DataMgr.GetTerritoryList(m_Territory.Value.Type);

        if (list == null) return;

        // The limit-level label is optional on this prefab, hence the null checks around it.
        if (list[0].Lev <= Global.HERO.ObjectInfo.m_Lev)
        {
            if (null != m_LabelLimitLevel)  m_LabelLimitLevel.gameObject.SetActive( false );
        }
        else
        {
            if( null != m_LabelLimitLevel )
            {
                m_LabelLimitLevel.gameObject.SetActive( true );

                m_LabelLimitLevel.text = 
                    string.Format( Global.DataMgr.GetInterFaceText(7115U), list[0].Lev );
            }
        }

        /// ALGO( 0 ) - SET GRAY SCALE
        if ( m_Territory.Value.Grade != 0 ) m_Back.GrayScale( false );
        else                              m_Back.GrayScale( true );
    }

    /// <summary>
    /// Returns false with no notice when there is no record or list; when the hero is below the
    /// unlock level it shows error popup 1212 and returns false.
    /// </summary>
    bool IsCanAction()
    {
        if( !m_Territory.HasValue ) return false;

        bool bIsReturnValue = true;

        List<STerritoryDef> list = Global.DataMgr.GetTerritoryList( m_Territory.Value.Type );

        if( list == null ) return false;

        if( list[ 0 ].Lev > Global.HERO.ObjectInfo.m_Lev )   bIsReturnValue = false;

        if( !bIsReturnValue )
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( 1212 ) );
        return bIsReturnValue;
    }
    
    public void OnBtnClick()
    {
        if (IsCanAction())
            CheckTerritoryInfo();
    }

    void CheckTerritoryInfo()
    {
        if( !m_Territory.HasValue ) return;

        // Rejects types outside 0 up to ETERRITORY_TYPE.ALL before any window or network call.
        if( m_Territory.Value.Type < 0 || (int)ETERRITORY_TYPE.ALL <= m_Territory.Value.Type )
        {
            Debug.LogError( "Out of Range..." );
            return;
        }

        // The active territory window is required, because it is passed as the owner of the
        // message boxes below.
        CTerritoryWindow Win = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>( EWINDOW_ID.TerritoryWindow );
        if( null == Win ) return;
        if( true != Win.IsActive() ) return;

        if( m_Territory.HasValue )
        {
            switch( m_Territory.Value.State )
            {
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_NONE:

                Win.ShowTerritoryInfo( (ETERRITORY_TYPE)m_Territory.Value.Type );

                break;
            // START asks for confirmation of a priced completion; point-priced rows use the point
            // message box, and others use a plain yes/no box.
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_START:
                STerritoryDef? TableTerritory = Global.DataMgr.GetTerritoryList( m_Territory.Value.Type, m_Territory.Value.Grade );

                if( !TableTerritory.HasValue ) return;
                if( !TableTerritory.HasValue ) return;

                string szComplete = SetCompleteString( TableTerritory );
                
                // An empty prompt means the price type was unmatched or its definition was
                // missing, so no box opens.
                if( string.IsNullOrEmpty( szComplete ) ) return;

                if( IsPointRewardPriceType() )
                {
                    Global.WindowMgr.CreateMsgBoxPoint( "", szComplete, (EPOINT_TYPE)TableTerritory.Value.RewardPriceId,
                      TableTerritory.Value.RewardPrice, Win, OnPointMsgBoxResult );
                }
                else
                {
                    Global.WindowMgr.CreateMsgBox( szComplete, EMSG_BOX_STYLE.YES_NO, Win, OnMsgBoxResult );                
                }
                
                break;
            case (int)ETERRITORY_STATE.ETERRITORY_STATE_END:
                // END requests the reward directly, with no confirmation.
                Global.NetworkMgr.ReqTerritoryReward(m_Territory.Value.Type, (int)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM);
                break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Fills format text 7401 with the price and the name of the priced booty, item or point; it
    /// returns an empty string when nothing matches, and null for a null row.
    /// </summary>
    string SetCompleteString( STerritoryDef? Data )
    {
        if( !Data.HasValue ) return null;

        string szComplete = string.Empty;

        switch( (EPROPERTY_TYPE)Data.Value.RewardPriceType )
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                SBootyDEF? m_TableBooty = Global.DataMgr.GetBootyDef( Data.Value.RewardPriceId );
                if( m_TableBooty.HasValue )
                {
                    szComplete = string.Format(
                        Global.DataMgr.GetInterFaceText( 7401U ),
                        Data.Value.RewardPrice,
                        Global.DataMgr.GetNameText( m_TableBooty.Value.NameId ) );
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                SItemDEF? m_TableItem = Global.DataMgr.GetItemDef( Data.Value.RewardPriceId );
                if( m_TableItem.HasValue )
                {
                    szComplete = string.Format(
                        Global.DataMgr.GetInterFaceText( 7401U ),
                        Data.Value.RewardPrice,
                        Global.DataMgr.GetNameText( m_TableItem.Value.NameId ) );
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                // Point names come from GetGameText, while booty and item names come from
                // GetNameText.
                SPointDEF? m_TablePoint = Global.DataMgr.GetPointDef( (EPOINT_TYPE)Data.Value.RewardPriceId );
                if( m_TablePoint.HasValue )
                {
                    szComplete = string.Format(
                        Global.DataMgr.GetInterFaceText( 7401U ),
                        Data.Value.RewardPrice,
                        Global.DataMgr.GetGameText( m_TablePoint.Value.NameId ) );
                }
                break;
            default:
                break; ;
        }
        return szComplete;
    }
    
    /// <summary>
    /// True only when the current grade's row exists and its RewardPriceType is the point type.
    /// </summary>
    bool IsPointRewardPriceType()
    {
        STerritoryDef? TableTerritory = Global.DataMgr.GetTerritoryList( m_Territory.Value.Type, m_Territory.Value.Grade );
        if( !TableTerritory.HasValue ) return false;
        if( TableTerritory.Value.RewardPriceType != (int)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT ) return false;
        return true;
    }

    void OnPointMsgBoxResult( bool b )
    {
        // A No answer does nothing; Yes sends the reward request for this slot's type.
        if( b ) Global.NetworkMgr.ReqTerritoryReward( m_Territory.Value.Type, (int)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT );
    }

    void OnMsgBoxResult( bool bResult )
    {
        if( bResult ) Global.NetworkMgr.ReqTerritoryReward( m_Territory.Value.Type, (int)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT );
    }
}
