/*
 * Runs the hero menu, a full-screen window that hosts many sub pages: main menu, bag, skills, item
 * workshop, arena, dungeon, store, cash shop and more. m_Type holds the current page and
 * m_BeforeType is a stack of the pages left behind. Every page opener follows the same sequence:
 * Clear resets the shared UI and destroys the sub windows, the current page is pushed, m_Type is
 * set, then the matching sub window is fetched from Global.WindowMgr and the title is set. OnBack
 * and BackBtnAndroid pop that stack and hand the popped page to the owning sub window, or fall
 * back to the main page. The class also drives the 3D character preview, the animated currency
 * counters, the content-lock buttons, the arena point recovery countdown and the guide button
 * hooks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Overrides InitWindow, OnActive and OnDragChild from CWindow. Everything else is called from
/// buttons, other windows or managers.
/// </summary>
public class CHeroMenuWindow : CWindow 
{
    /// <summary>
    /// Page identifiers stored in m_Type. The switches in OnShowMain, OnClose, OnBack,
    /// BackBtnAndroid and UIReset branch on these values. Dungeon is used by both the dungeon page
    /// and the challenge page, so those two behave the same on back.
    /// </summary>
    public enum EWIN_TYPE 
    {
        Main,
        Bag,
        Skill,
        Wing,
        Pet,
        Trans,
        Astra,
        Post,
        Achieve,
        Quest,
        Rank,
        Event,
        Option,
        Store,
        Enhanced,
        Craft,
        Polishing,
        Decompose,
        Descent,
        Guild,
        Dungeon,
        Arena,
        Territory,
        Make,
        Alchemy,
        Messenger,
        CashSHop,
    }

    /// <summary>
    /// SetMainBack toggles m_MainBack and m_MainMenuBts in opposite directions. Clear restores the
    /// menu buttons and hides the back panel, which is the main page's layout.
    /// </summary>
    public GameObject   m_MainBack;
    public GameObject   m_MainMenuBts;
    public GameObject   m_TopLine;

    /// <summary>
    /// Clear turns all three preview cameras off. The main and make pages enable camera 1, the bag
    /// and wing pages enable camera 2, and the transform page enables camera 3.
    /// </summary>
    public GameObject   ViewCamera1;
    public GameObject   ViewCamera2;
    public GameObject   ViewCamera3;

    /// <summary>
    /// Corners of the screen rectangle that ShowModel fits the character into. Pair 1 is used on
    /// the main page, and pair 2 on the bag and wing pages and in UpdateChatWin.
    /// </summary>
    public GameObject   m_LeftTop1;
    public GameObject   m_RightBottom1;
    public GameObject   m_LeftTop2;
    public GameObject   m_RightBottom2;
    public GameObject   m_LeftTop3;
    public GameObject   m_RightBottom3;

    /// <summary>
    /// SetPoint animates these counters from their displayed value to a new one. Clear leaves only
    /// crystal and gold visible. The skill page shows m_SkillPoint, astra shows m_IanPoint, arena
    /// shows m_ArenaPoint, and the cash shop pages show m_AncientCoin.
    /// </summary>
    public TweenCountPoint         m_Cristal;
    public TweenCountPoint         m_Gold;
    public TweenCountPoint         m_SkillPoint;
    public TweenCountPoint         m_IanPoint;
    public TweenCountPoint         m_ActionPoint;
    public TweenCountPoint         m_ArenaPoint;
    public TweenCountPoint         m_ChaosPoint;
    public TweenCountPoint         m_AncientCoin;

    /// <summary>
    /// OnShowDungeon fills this with "/" followed by the action point maximum, for example "/50".
    /// </summary>
    public UILabel      m_ActionMaxPoint;

    /// <summary>
    /// SetArenaPointInitTime writes the arena maximum here. The countdown label is filled once per
    /// second by Coroutine_ArenaPointInitTime and hidden when recovery ends.
    /// </summary>
    public UILabel      m_ArenaMaxPoint;
    public UILabel      m_ArenaInitTime;

    /// <summary>
    /// UpdateGearScore restarts this counter from zero on every call, unlike the currency counters.
    /// </summary>
    public TweenCount m_GearScore;
    public UILabel m_TitleLabel;

    /// <summary>
    /// Badge sprites recomputed by SetNewSprite. The guild, post and territory badges are also
    /// switched off directly when their page opens.
    /// </summary>
    public GameObject   m_AchieveNewSprite;
    public GameObject   m_CollectionNewSprite;
    public GameObject   m_PostNewSprite;
    public GameObject   m_SkillLearnNewSprite;
    public GameObject   m_TransformNewSprite;
    public GameObject   m_GuildNewSprite;
    public GameObject   m_EventNewSprite;
    public GameObject   m_ChallengeNewSprite;

    /// <summary>
    /// Shared by SetArenaPointInitTime and the countdown coroutine. Each use clears it before
    /// appending. Unity coroutines resume on the main thread between frames, so the two uses never
    /// interleave mid-format.
    /// </summary>
    private StringBuilder   SB = new StringBuilder();

    /// <summary>
    /// CheckContentsLimit reads the button for limit type value i at index i-1. For example, type
    /// value 3 uses m_ContentsBtn[2]. The array therefore needs at least END-1 elements.
    /// </summary>
    public CButtonControl[] m_ContentsBtn;
    /// <summary>
    /// Effect prefab that CreateBtnEff clones under a content button when that content is newly
    /// unlocked.
    /// </summary>
    public GameObject   m_ContentsBtnEff;
    /// <summary>
    /// Holds at most one effect clone per content type. CreateBtnEff reuses an entry and
    /// RemoveBtnEffAll destroys and empties them all.
    /// </summary>
    private Dictionary<ECONTENTS_LIMIT_TYPE, GameObject>    m_BtnEffs = new Dictionary<ECONTENTS_LIMIT_TYPE, GameObject>();

    /// <summary>
    /// The page currently shown. Every page opener assigns it after pushing the old value.
    /// </summary>
    EWIN_TYPE                   m_Type;
    /// <summary>
    /// Pages to return to, newest on top. It is emptied by ShowMain and on deactivation, so a fresh
    /// open always starts from an empty history.
    /// </summary>
    Stack<EWIN_TYPE>            m_BeforeType = new Stack<EWIN_TYPE>(); 
    /// <summary>
    /// Cached by InitWindow. ShowMain and OnShowTerritory read its depth to place the small chat
    /// above this window.
    /// </summary>
    UIPanel                     m_Panel;

    /// <summary>
    /// Tracks whether Global.ViewCharacter is currently showing the model, so ShowModel and
    /// HideModel only forward the first of repeated calls.
    /// </summary>
    private bool                m_bShowModel = false;
    /// <summary>
    /// Set only by ShowStore. While it is set, OnActive does not switch to the main page and both
    /// back handlers close the whole window. Deactivation resets it.
    /// </summary>
    private bool                m_bShowStore = false;

    /// <summary>
    /// Read-only access to the current page. eWinType below returns the same field.
    /// </summary>
    public EWIN_TYPE WinType
    {
        get { return m_Type; }
    }

    public EWIN_TYPE eWinType
    {
        get { return m_Type; }
    }

    //=========================================================================================
    //                  Init & Clear
    //=========================================================================================
    protected override void InitWindow() 
    {   
        // Later code dereferences m_Panel without a null check, so this lookup must have run
        // before ShowMain or OnShowTerritory.
        m_Panel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Handles both opening and closing. Opening refreshes hero data and selects the main page.
    /// Closing drops the history, tears down sub pages and restores the windows the menu had
    /// covered.
    /// </summary>
    public override void OnActive(bool bActive) 
    {
        base.OnActive(bActive);
        // Runs for both states, so a countdown started on the arena page cannot outlive a close or
        // reopen. Only SetArenaPointInitTime starts it again.
        StopCoroutine("Coroutine_ArenaPointInitTime");

        // CameraAction may be absent, for example before the game scene is set up, so it is only
        // told about the main UI state when present.
        if ( null != Global.CameraAction )
        {
            Global.CameraAction.SetMainUI( bActive );
        }

        if (bActive) 
        {
            // The order matters: content limits are refreshed before OnShowMain runs
            // CheckContentsLimit, and SetModel sets the body parts before ShowMain displays the
            // model.
            Global.WindowMgr.HideSystemWindow(this);
            Global.ContentsMgr.CheckContentsLimit(false);
            UpdateGearScore();
            SetModel();

            // When ShowStore has already set the store flag, the store page stays instead of being
            // replaced by the main page.
            if (false == m_bShowStore)
            {
                OnShowMain();             
            }

            // Registered after the page is built, so the display list entry refers to a fully
            // set-up window.
            Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.HeroMenuWindow);
        }
        else    
        {
            // Clearing the history and the store flag before Clear makes the next activation start
            // from the main page unless ShowStore runs first.
            m_BeforeType.Clear();
            m_bShowStore  = false;
            Clear();

            // Inside a dungeon the dungeon window is re-activated, since the hero menu covered it
            // while open.
            if (Global.InDungeonMgr.IsInDun == true)
            {
                CDungeonWindow DungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                if ( null != DungeonWindow )
                    DungeonWindow.SetActiveWindow(true);
            }

            // Pending notice alarms that were held back while the menu was open are shown once it
            // closes.
            if ( true == Global.NoticeMgr.IsShowNoticeAlarms() )
            {
                Global.WindowMgr.ShowWindow(EWINDOW_ID.NoticeListWindow, true);
                Global.NoticeMgr.UpdateNoticeAlarm();
            }

            // Effects are destroyed rather than hidden, and the dictionary is emptied, so the next
            // CheckContentsLimit creates fresh clones.
            RemoveBtnEffAll();
        }
    }

    /// <summary>
    /// Copies the hero's gender, race, class, face and hair into the preview character. The stored
    /// integers are cast to the character enums. OnActive calls this on every activation, before
    /// any page shows the model.
    /// </summary>
    public void SetModel()
    {
        Global.ViewCharacter.SetDefaultParts((ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender,
                                             (ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race,
                                             (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class,
                                             Global.HERO.ObjectInfo.m_Face,
                                             Global.HERO.ObjectInfo.m_Hair);
    }

    /// <summary>
    /// Recomputes every badge on the menu buttons from the managers, then asks the right-top window
    /// to refresh its own badges. Each badge is reset first, so a condition that no longer holds
    /// turns its badge off.
    /// </summary>
    public void SetNewSprite()
    {
        m_AchieveNewSprite.SetActive(   Global.AchieveMgr.IsRecvStanbyProcess(0u )                      );
        m_SkillLearnNewSprite.SetActive(Global.SkillMgr.IsSkillLearnState()                             );
        m_PostNewSprite.SetActive(      Global.PostMgr.NewPost                                          );

        // Transform, guild, territory and challenge badges are only lit when their content passes
        // IsActiveContents, so locked content never shows a badge.
        m_TransformNewSprite.SetActive(false);
        if ( true == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.TRANSFORM, false) )
            m_TransformNewSprite.SetActive( Global.HERO.TransformMgr.IsTransfromUpgrade()                   );

        m_GuildNewSprite.SetActive( false );
        if ( true == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.GUILD, false) )
            m_GuildNewSprite.SetActive(     Global.GuildMgr.NewWait                                         );

        m_CollectionNewSprite.SetActive( false );

        // The territory badge is lit when there is a new territory or a receivable reward,
        // provided territory content is active. Otherwise it stays off from the reset above.
        bool newTryCheck = Global.TerritoryMgr.IsRecvReward();

        if (Global.TerritoryMgr.NewTerritory || newTryCheck)
        {
            if ( Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.TERRITORY, false) )
                m_CollectionNewSprite.SetActive(true);
        }
        
        // The event badge is an OR of two sources: the achievement query with 1u and a receivable
        // attendance reward. Once either sets it, nothing later in this method turns it off.
        m_EventNewSprite.SetActive( false );

        if ( Global.AchieveMgr.IsRecvStanbyProcess( 1u ) )
            m_EventNewSprite.SetActive( true );
        
        bool isNewAttend = false;
        if (Global.AttendanceMgr.IsRecv())
        {
            isNewAttend = true;
        }

        if (isNewAttend)
        {
            m_EventNewSprite.SetActive(true);
        }

        // The challenge badge needs both an enterable challenge and active challenge content.
        m_ChallengeNewSprite.SetActive( false );
        if ( Global.InDungeonMgr.IsEnterChanallenge() && 
             Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CHALLENGE, false) )
           m_ChallengeNewSprite.SetActive(true);

        // Only refreshed if that window is currently active.
        CRightTopWIndow RightTopWin = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
        if ( null != RightTopWin )
            RightTopWin.SetNewSprite();
    }

    /// <summary>
    /// Lets other windows set the territory badge directly. The next SetNewSprite call overrides
    /// it.
    /// </summary>
    public void SetCollectionNewPrite( bool  bCheck)
    {
        m_CollectionNewSprite.SetActive(bCheck);
    }

    /// <summary>
    /// Direct setter for the guild badge. It is likewise overwritten by SetNewSprite.
    /// </summary>
    public void SetGuildNewSprite( bool bCheck )
    {
        m_GuildNewSprite.SetActive( bCheck );
    }

    //=========================================================================================
    // Handling.    
    //=========================================================================================
    public void ShowModel(Transform LeftTop, Transform RightBottom)
    {
        // Only the first call after a hide takes effect, so a page must hide the model (Clear does
        // this) before it can re-place it in a different rectangle. The flag is set before
        // UpdateEquipment runs, because UpdateEquipment returns early while the flag is false.
        if (false == m_bShowModel)
        {
            m_bShowModel = true;
            Global.ViewCharacter.ShowModel(NGUITools.FindCameraForLayer(gameObject.layer), LeftTop, RightBottom);
            UpdateEquipment();
        }
    }

    /// <summary>
    /// Hides the preview model only if it is showing, so extra calls are harmless.
    /// </summary>
    public void HideModel()
    {
        if (true == m_bShowModel)
        {
            Global.ViewCharacter.HideModel();
            m_bShowModel = false;
        }
    }
    
    /// <summary>
    /// Called when the chat window opens or closes over the menu. It does nothing while this window
    /// is inactive. Hiding is unconditional, but the model is re-shown only on pages that display
    /// it: main uses pair 1, bag and wing use pair 2. On other pages it stays hidden.
    /// </summary>
    public void UpdateChatWin( bool bShow)
    {
        if ( true == IsActive() )
        {
            if (false == bShow)
            {
                HideModel();
            }
            else
            {
                if (m_Type == EWIN_TYPE.Main)
                {
                    ShowModel(m_LeftTop1.transform, m_RightBottom1.transform);                  
                }

                if ( m_Type == EWIN_TYPE.Bag || m_Type == EWIN_TYPE.Wing)
                {             
                    ShowModel(m_LeftTop2.transform, m_RightBottom2.transform);
                }
            }
        }
    }

    // =========================================================================
    // Model View.    
    // =========================================================================
    /// 장비 변경시에 등록된 장비 정보로 모델뷰 장비 갱신
    public void UIReset(bool WingAsync)
    {
        // The make page is excluded. It enables preview camera 1 but never calls ShowModel, so it
        // skips re-dressing the preview.
        if (m_Type == EWIN_TYPE.Make)
            return;

        UpdateEquipment(WingAsync);
    }

    /// <summary>
    /// Rebuilds the preview character's outfit from the hero's live data. It removes all equipment,
    /// equips the whole item array, chooses a wing state, then sets the class animation. It does
    /// nothing while the model is hidden, so ShowModel has to run first.
    /// </summary>
    public void UpdateEquipment(bool WingAsync = false)
    {
        if( m_bShowModel == false )
            return;

        Global.ViewCharacter.RemoveEquipmentAll();
        Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo);
        // 날개.
        if ( Global.HERO.Wing != null )
        {
            // Grade and costume id are read once and reused by both visible branches below.
            ushort grade = Global.HERO.Wing.m_WingDef.Value.Grade;
            ushort costumeid = Global.HERO.Wing.CostumeID;
            if ( Global.HERO.Wing.IsActive && (Global.HERO.Wing.State == EWING_STATE.EWING_STATE_VISIBLE_ON))
            {
                // The wing is rebuilt only when one of the listed differences exists. If all
                // match, the current wing object is kept, so repeated calls do not reload it.
                if ((Global.ViewCharacter.Model.Wing == null) // 날개 미생성.
                    || !Global.ViewCharacter.Model.Wing.m_WingDef.HasValue // 리스폰시 발생, 날개 속성 없음.
                    || grade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade // 다른 레벨로 변경될경우. 
                    || costumeid != Global.ViewCharacter.Model.Wing.CostumeID) // 의상 변경될 경우.
                {
                    Global.ViewCharacter.AddWing(Global.HERO.Wing.State, grade, costumeid, WingAsync);
                }
             }
            else if ( Global.HERO.Wing.IsCostume )  // 의상 만 있는 상태.
            {
                // A costume-only wing is shown even when the hero's wing is inactive, with the
                // costume id deciding its look.
                Global.ViewCharacter.AddWing( EWING_STATE.EWING_STATE_VISIBLE_ON, grade, costumeid, WingAsync );
            }  
            else
            {
                Global.ViewCharacter.AddWing(EWING_STATE.EWING_STATE_VISIBLE_OFF, 0); // 비활성중 아무것도 없으면 깡통 날개.
            }
        }
        else
        {
            // With no wing data at all, the preview still gets a hidden grade-0 wing, the same as
            // the inactive case above.
            Global.ViewCharacter.AddWing( EWING_STATE.EWING_STATE_VISIBLE_OFF, 0 );
        }

        // 애니.
        Global.ViewCharacter.SetSelectAni( (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class );
    }

    /// <summary>
    /// Shows a wing preview without changing the hero's wing. With Costume true it shows the
    /// preview costume at grade 0. Otherwise it shows the preview grade with costume 0, first
    /// stripping a costume left on the model wing if the hero has no costume. It does not check
    /// m_bShowModel.
    /// </summary>
    public void UpdateEquipmentPreviewWing( bool Costume )
    {
        if ( Costume == true )        
        {
            Global.ViewCharacter.AddWing( EWING_STATE.EWING_STATE_VISIBLE_ON, 0, Global.HERO.Wing.m_PreviewCostumeID );
        }
        else
        {
            if ( Global.HERO.Wing.IsCostume == false && Global.ViewCharacter.Model.Wing.IsCostume == true )            
                Global.ViewCharacter.Model.Wing.RemoveCostumeID();
            Global.ViewCharacter.AddWing( EWING_STATE.EWING_STATE_VISIBLE_ON, Global.HERO.Wing.m_PreviewWingGrade, 0 );
        }
    }

    /// 인베토리 또는 장비창에서 착용창으로 모델뷰 갱신.
    // loading - 모델 로드 대기, !loading - 로드 대기하지 않는다.
    public void UpdateEquipmentModel(bool Load)
    {
        // The Load path equips the item on the preview and refreshes the hero's own model. The
        // unload path removes it from the preview and drops the hero's model only when the item
        // has parts info. If neither slot 16 nor slot 0 holds an item, neither path does anything.
        if (Load)
        {
            // Equipment slot 16 corresponds to ITEM_EQUIP_COSTUME_HEAD and slot 0 to
            // ITEM_EQUIP_HEAD, judging by the paired calls below. When slot 16 is filled it
            // takes priority, and the weapon slot is not touched.
            if (Global.HERO.EquipItemInfo.ItemInfo[16] != null)    // this for 망치 장착 모델 착용.
            {
                // 무기 활성화 모델 교체.
                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[16]);

                // 무기 모델 교체에 따른 활성 모드 갱신.
                if (Global.HERO.EquipItemInfo.ItemInfo[16].PartsInfo != null)
                {
                    Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);  // 이전 모델 제거.
                    Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);    // 활성 모드에 컨테이너에 변경된 무기 모델 삽입.
                }
                else
                {
                    Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);    // 해제 하였으므로 기물 모델 교체.
                }
            }
            else if (Global.HERO.EquipItemInfo.ItemInfo[0] != null)                  // this for 무기 착용 모델 착용.
            {
                // 무기 활성화 모델 교체.
                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[0]);

                // 무기 모델 교체에 따른 활성 모드 갱신.
                if (Global.HERO.EquipItemInfo.ItemInfo[0].PartsInfo != null)
                {
                    Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);  // 이전 모델 제거.
                    Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);    // 활성 모드에 컨테이너에 변경된 무기 모델 삽입.
                }
                else
                {
                    Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);    // 해제 하였으므로 기물 모델 교체.
                }
            }
        }
        else
        {
            if (Global.HERO.EquipItemInfo.ItemInfo[16] != null)    // this for 태권 장착 모델 착용.
            {
                // 태권 착용 해제.
                Global.ViewCharacter.RemoveEquipmentModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                
                // 활성 모드 장착을 해제에 따른 활성 모드 갱신.
                if (Global.HERO.EquipItemInfo.ItemInfo[16].PartsInfo != null)
                {
                    Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);  // 이전 모델 제거.
                }
            }
            else if (Global.HERO.EquipItemInfo.ItemInfo[0] != null)                  // this for 무기 착용 모델 착용.
            {
                // 무기 제거.
                Global.ViewCharacter.RemoveEquipmentModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);
                
                // 변경 모드 장착을 해제에 따른 활성 모드 갱신.
                if (Global.HERO.EquipItemInfo.ItemInfo[0].PartsInfo != null)
                {
                    Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);  // 이전 모델 제거.
                }
            }
        }
    }

    /// <summary>
    /// Re-syncs the preview wing after the hero's wing changes. A costume wing on the model is
    /// stripped and re-added. Otherwise the wing is re-added only on a grade change. A costume id
    /// change on a non-costume model wing does not trigger a rebuild here. The null comparison on
    /// the nullable definition tests HasValue.
    /// </summary>
    public void UpdateModelViewEquipmentREF()
    {
        ushort grade = Global.HERO.Wing.m_WingDef.Value.Grade;
        ushort costumeid = Global.HERO.Wing.CostumeID;
        if (Global.ViewCharacter.Model.Wing != null
            && Global.ViewCharacter.Model.Wing.m_WingDef != null)
        {
            if(Global.ViewCharacter.Model.Wing.IsCostume)
            {
                Global.ViewCharacter.Model.WingRemoveEquipREF();
                Global.ViewCharacter.AddWing(Global.HERO.Wing.State, grade, costumeid);
            }
            else if(grade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade)
            {
                Global.ViewCharacter.AddWing(Global.HERO.Wing.State, grade, costumeid);
            }
        }
    }

    // =========================================================================
    // Drag.    
    // =========================================================================
    public override void OnDragChild(GameObject Child, Vector2 Delta)
    {
        // Horizontal drag turns the preview model. Delta.x is scaled by -0.5 into the middle
        // rotation argument, so a drag of 40 gives -20. Vertical movement is ignored.
        if (Global.ViewCharacter.Model != null)
        {
            CBaseModelControl Unit = Global.ViewCharacter.ModelUnit;
            CViewModel.SetModelRotation(ref Unit, 0, -0.5f * Delta.x, 0);
        }
    }

    // =========================================================================
    // Point.    
    // =========================================================================
    void SetPoint(TweenCountPoint Tween, double value)
    {
        // Starts from the value currently displayed, so a counter mid-animation continues from
        // where it is. For example, showing 120 with a new value of 150 animates 120 to 150.
        // Resetting before PlayForward restarts the tween even if it had finished.
        Tween.from = Tween.value;
        Tween.to = value;
        Tween.ResetToBeginning();
        Tween.PlayForward();
    }

    /// <summary>
    /// Updates only the counter matching Type. Types not listed here, including the ancient coin
    /// (see UpdateItem), leave every counter unchanged.
    /// </summary>
    public void UpdatePoint(EPOINT_TYPE Type)
    {
        if (Type == EPOINT_TYPE.POINT_TYPE_CRISTAL)
            SetPoint(m_Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));

        if (Type == EPOINT_TYPE.POINT_TYPE_MONEY)
            SetPoint(m_Gold, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));

        if (Type == EPOINT_TYPE.POINT_TYPE_SKILL)
            SetPoint(m_SkillPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_SKILL));

        if (Type == EPOINT_TYPE.POINT_TYPE_IAN)
            SetPoint(m_IanPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN));

        if (Type == EPOINT_TYPE.POINT_TYPE_ACTION)
            SetPoint(m_ActionPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACTION));

        if (Type == EPOINT_TYPE.POINT_TYPE_ARENA)
            SetPoint(m_ArenaPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA));

        if (Type == EPOINT_TYPE.POINT_TYPE_CHAOS)
            SetPoint(m_ChaosPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CHAOS));
    }

    public void UpdateItem()
    {
        // The ancient coin counter shows an inventory item count rather than a currency, looked up
        // by the fixed type and subtype casts shown.
        SetPoint(m_AncientCoin, Global.ItemMgr.GetItemCount((EITEM_TYPE)31, (EITEM_SUBTYPE)900));
    }

    /// <summary>
    /// Refreshes all eight counters, hidden ones included, so a page that later shows a counter
    /// starts from a current value.
    /// </summary>
    public void UpdatePointAll()
    {
        SetPoint(m_Cristal,     Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
        SetPoint(m_Gold,        Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));
        SetPoint(m_SkillPoint,  Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_SKILL));
        SetPoint(m_IanPoint,    Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN));
        SetPoint(m_ActionPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACTION));
        SetPoint(m_ArenaPoint,  Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA));
        SetPoint(m_ChaosPoint,  Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CHAOS));
        SetPoint(m_AncientCoin, Global.ItemMgr.GetItemCount((EITEM_TYPE)31, (EITEM_SUBTYPE)900));
    }

    /// <summary>
    /// Shows the currency tooltip for the clicked counter. The ancient coin uses a fixed interface
    /// text through CGameToolTip instead. A tween that is not one of these fields does nothing.
    /// </summary>
    public void OnClickPoint(TweenCountPoint Tween)
    {
        if (Tween == m_Cristal)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_CRISTAL);
        }
        else if (Tween == m_Gold)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_MONEY);
        }
        else if (Tween == m_SkillPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_SKILL);
        }
        else if (Tween == m_IanPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_IAN);
        }
        else if (Tween == m_ActionPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_ACTION);
        }
        else if (Tween == m_ArenaPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_ARENA);
        }
        else if (Tween == m_ChaosPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.POINT_TYPE_CHAOS);
        }
        else if (Tween == m_AncientCoin)
        {
            CGameToolTip.Show(Global.DataMgr.GetInterFaceText(1160), true);
        }
    }

    /// <summary>
    /// The crystal counter opens cash shop category 0, and the action and arena counters open
    /// category 2. Other counters have no add action.
    /// </summary>
    public void OnClickAddPoint(TweenCountPoint Tween)
    {
        if (Tween == m_Cristal)
        {
            // The same guard appears in OnShowPost, OnShowGameOption, both back handlers and
            // AttendToClose: on the event page with an attendance reward still receivable, leaving
            // is refused and two popup notices are shown instead.
            if ((true == Global.AttendanceMgr.IsRecv()) && (EWIN_TYPE.Event == m_Type))
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8801));
                return;
            }
            OnShowCashShopbyCategory(0);
        }
        else if (Tween == m_ActionPoint || Tween == m_ArenaPoint)
        {
            OnShowCashShopbyCategory(2);
        }
    }
    // =========================================================================
    // GearScore.    
    // =========================================================================
    public void UpdateGearScore()
    {
        // The six status scores are summed. For example, 100+40+500+20+0+40 gives 700, and the
        // counter animates from 0 to 700. The start value is set before ResetToBeginning and the
        // target before PlayForward, so the replay always begins at zero.
        uint score   = Global.HERO.ObjectStatus.LevScore 
                     + Global.HERO.ObjectStatus.SkillScore
                     + Global.HERO.ObjectStatus.ItemScore 
                     + Global.HERO.ObjectStatus.AstraScore
                     + Global.HERO.ObjectStatus.TaroScore
                     + Global.HERO.ObjectStatus.WingScore;

        m_GearScore.from = 0;
        m_GearScore.ResetToBeginning();
        m_GearScore.to = score;
        m_GearScore.PlayForward();
    }

    // =========================================================================
    // Clear.    
    // =========================================================================
    public void Clear()
    {
        // Returns the window to the main page's neutral layout. Every page opener calls it before
        // building its page, and OnActive(false) calls it on close. It is what lets the next page
        // re-place the model, cameras and counters from a known state.
        HideModel();

        m_MainMenuBts.SetActive(true);
        m_MainBack.SetActive(false);

        // The chat window is activated if needed before its depth and position are reset, then
        // closed. It ends up closed, at default depth and position.
        CChatWindow ChatWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWin)
        {
            if (false == ChatWin.IsActive() )
                ChatWin.SetActiveWindow(true);
            ChatWin.SetSmallChatDefultDepth();
            ChatWin.SetDefultPos();
            ChatWin.Close();
        }

        // The inventory is only hidden, not destroyed. The bag, store and alchemy pages reactivate
        // it in their own mode.
        CInventoryWindow InvenWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (null != InvenWin)
        {
            if (InvenWin.IsActive())
                InvenWin.SetActiveWindow(false);
        }

        // Every sub page window is destroyed, so no page's window survives into the next page.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WingWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TerritoryWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TransformWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MailBoxWIndow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkilllearnWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AstraWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AchieveWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.QuestWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RankWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MakingWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AlchemyWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonEnterWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.HeroStatusWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.NpcStoreWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ItemWorkshopWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EquipmentLock);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EquipmentWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuildWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MessengerWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ArenaWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EventWindow);

        // All preview cameras go off. Pages that show the model or a preview re-enable theirs
        // after Clear.
        ViewCamera1.SetActive(false);
        ViewCamera2.SetActive(false);
        ViewCamera3.SetActive(false);

        // Counter baseline: only crystal and gold stay visible. Hiding m_ArenaPoint here also ends
        // the arena countdown loop, which exits when that counter is inactive.
        m_Cristal.gameObject.SetActive(true);
        m_Gold.gameObject.SetActive(true);
        m_SkillPoint.gameObject.SetActive(false);
        m_IanPoint.gameObject.SetActive(false);
        m_ActionPoint.gameObject.SetActive(false);
        m_ArenaPoint.gameObject.SetActive(false);
        m_ChaosPoint.gameObject.SetActive(false);
        m_AncientCoin.gameObject.SetActive(false);

        Global.ItemMgr.HideToolTip();
        Global.WindowMgr.HideWindow(EWINDOW_ID.NoticeListWindow);
    }

    /// <summary>
    /// True gives the sub-page layout (back panel, no menu buttons) and false gives the main
    /// layout. Every page opener passes true.
    /// </summary>
    public void SetMainBack(bool bActive)
    {
        m_MainBack.SetActive(bActive);
        m_MainMenuBts.SetActive(!bActive);
    }

    //=========================================================================================
    // Main.            
    //=========================================================================================
    public void OnShowMain()
    {
        // Leaving the skill page may need confirmation of built-in skill changes, so it goes
        // through ShowSkillToMain. Every other page goes straight to ShowMain.
        switch (m_Type)
        {
            case EWIN_TYPE.Skill:      ShowSkillToMain();     break;
            default:                   ShowMain();            break;
        }

    }

    /// <summary>
    /// If the skill window is active with its built-in panel visible, a yes/no box is shown. Yes
    /// applies the change before returning to the main page, and no returns without applying it. In
    /// that case the switch happens inside the callback, after the player answers. In every other
    /// case ShowMain runs immediately.
    /// </summary>
    private void ShowSkillToMain()
    {
        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (null != SkillLearnWin)
        {
            if (SkillLearnWin.IsActive() )
            {
                if (SkillLearnWin.m_SkillBuiltIn.activeSelf)
                {
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(1050), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                    {
                        if (bResult)
                        {
                            SkillLearnWin.OnBtnBuiltinOk();
                        }
                        ShowMain();
                        return;
                    });
                }
                else
                {
                    ShowMain();  
                }
            }
            else
            {
                ShowMain();
            }
        }
        else
        {
            ShowMain();
        }
    }

    /// <summary>
    /// Builds the main page. The history is cleared because main is the root. The small chat is
    /// drawn just above this panel, so panel depth 10 puts the chat at 11. Counters, badges and
    /// content buttons are then refreshed in that order, pending notices are shown, and the title
    /// is set.
    /// </summary>
    private void ShowMain()
    {       
        Clear();
        m_BeforeType.Clear();
        
        m_Type = EWIN_TYPE.Main;

        ViewCamera1.SetActive(true);

        CChatWindow ChatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWin)
        {
            ChatWin.SetSmallChatDepth(m_Panel.depth + 1);
            ChatWin.SetHeroMenuPos();           
        }

        ShowModel(m_LeftTop1.transform, m_RightBottom1.transform);

        UpdatePointAll();
        SetNewSprite();
        CheckContentsLimit();

        if (true == Global.NoticeMgr.IsNoticeAlarms())
        {
            Global.WindowMgr.ShowWindow(EWINDOW_ID.NoticeListWindow, true);
            Global.NoticeMgr.UpdateNoticeAlarm();
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00801);//"메뉴 화면";
    }

    /// <summary>
    /// Android back key. It returns true when the window was closed, or when the history is empty
    /// and nothing was done, so the caller can handle the key itself. It returns false when
    /// navigation stayed inside the menu. Unlike OnBack it never calls PopDisplayStack.
    /// </summary>
    public bool BackBtnAndroid()
    {
        if (EWIN_TYPE.Main == m_Type || m_bShowStore)
        {
            SetActiveWindow(false);

            if (Global.GameMgr.m_GuideData != null)
            {
                Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
            }

            return true;
        }

        if (EWIN_TYPE.Event == m_Type)
        {
            if ( true == Global.AttendanceMgr.IsRecv() )
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8801));
            }
            else
            {
                OnShowMain();
            }
            return false;
        }

        if (0 == m_BeforeType.Count)
            return true;

        // For the workshop, arena, dungeon and territory pages, the popped page is handed to the
        // owning sub window, which decides what to show. For example, Main then Enhanced leaves
        // the stack as [Main], and back passes Main to the workshop window. Any other page ignores
        // the popped value and returns to main.
        EWIN_TYPE BeforType = m_BeforeType.Pop();

        switch (m_Type)
        {
            case EWIN_TYPE.Enhanced:
            case EWIN_TYPE.Craft:
            case EWIN_TYPE.Polishing:
            case EWIN_TYPE.Decompose:
            case EWIN_TYPE.Descent:
                BackCallBack(EWINDOW_ID.ItemWorkshopWindow, BeforType);
                break;
            case EWIN_TYPE.Arena:
                BackCallBack(EWINDOW_ID.ArenaWindow, BeforType);
                break;
            case EWIN_TYPE.Dungeon:
                BackCallBack(EWINDOW_ID.DungeonEnterWindow, BeforType);
                break;
            case EWIN_TYPE.Territory:
                BackCallBack(EWINDOW_ID.TerritoryWindow, BeforType);
                break;
            default: OnShowMain(); break;
        }
        return false;
    }

    /// <summary>
    /// Back button inside the menu. It follows the same rules as BackBtnAndroid, but also pops the
    /// window manager's display stack when it closes the window or when the history is empty.
    /// </summary>
    public void OnBack()
    {
        if (EWIN_TYPE.Main == m_Type || m_bShowStore)
        {
            SetActiveWindow(false);

            if (Global.GameMgr.m_GuideData != null)
            {
                Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
            }

            Global.WindowMgr.PopDisplayStack(false);
            return;
        }

        if (EWIN_TYPE.Event == m_Type)
        {
            if (true == Global.AttendanceMgr.IsRecv())
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8801));
            }
            else
            {
                OnShowMain();
            }
            return;
        }

        if ( 0 == m_BeforeType.Count )
        {
            Global.WindowMgr.PopDisplayStack(false);
            return;
        }

        EWIN_TYPE BeforType = m_BeforeType.Pop();

        switch ( m_Type )
        {
            case EWIN_TYPE.Enhanced:
            case EWIN_TYPE.Craft:
            case EWIN_TYPE.Polishing:
            case EWIN_TYPE.Decompose:
            case EWIN_TYPE.Descent:
                BackCallBack( EWINDOW_ID.ItemWorkshopWindow, BeforType );
                break;
            case EWIN_TYPE.Arena:
                BackCallBack(EWINDOW_ID.ArenaWindow, BeforType);
                break; 
            case EWIN_TYPE.Dungeon:
                BackCallBack( EWINDOW_ID.DungeonEnterWindow, BeforType );
                break;
            case EWIN_TYPE.Territory:
                BackCallBack( EWINDOW_ID.TerritoryWindow, BeforType );
                break;
            default: OnShowMain(); break;
        }
    }

    /// <summary>
    /// Calls OnHeroMenuBack only if the sub window exists and is active. Otherwise nothing happens,
    /// and the menu stays on the current page with its history entry already popped.
    /// </summary>
    private void BackCallBack(EWINDOW_ID ID, EWIN_TYPE BeforType)
    {
        CWindow ReturnWin = Global.WindowMgr.GetActiveWindow<CWindow>(ID);
        if (null != ReturnWin && ReturnWin.IsActive())
            ReturnWin.OnHeroMenuBack(this, BeforType);
    }

    /// <summary>
    /// Drops the newest history entry. It is safe on an empty stack.
    /// </summary>
    public void PopBeforeStack()
    {
        if (0 != m_BeforeType.Count)
            m_BeforeType.Pop();
    }

    /// <summary>
    /// Pushes the page being left, read from m_Type. Callers must therefore call it before
    /// assigning the new m_Type, as every page opener here does.
    /// </summary>
    public void PushBeforStack(EWIN_TYPE Type)
    {
        m_BeforeType.Push(m_Type);
    }

    //=========================================================================================
    // Bag.     
    //=========================================================================================
    public void OnShowBag()
    {
        // Clear runs first so HideModel resets the model and ShowModel can place it in the pair 2
        // rectangle. Equipment and status windows are only fetched and null-checked. The page
        // state is already committed before those fetches, and the inventory opens in Use mode.
        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Bag;

        ViewCamera2.SetActive(true);
        SetMainBack(true);
        ShowModel(m_LeftTop2.transform, m_RightBottom2.transform);

        CEquipmentWindow EquipWin = Global.WindowMgr.GetDynamicWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
        if (null == EquipWin)
        {
            Debug.LogError("EquipmentWindow == null");
            return;
        }

        CInventoryWindow InvenWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (null == InvenWin)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }
        InvenWin.SetActiveWindow(true, EINVENTORY_MODE.Use);
        
        CHeroStatusWindow StatusWin = Global.WindowMgr.GetDynamicWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
        if (null == StatusWin)
        {
            Debug.LogError("HeroStatusWindow == null");
            return;
        }       

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00911);//"아이템";
    }

    //=========================================================================================
    // Skilllearn.      
    //=========================================================================================
    public void OnShowSkillLearn()
    {
        // The skill page shows the skill point counter. The skill learn window is fetched but
        // needs no mode call.
        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Skill;       
              
        m_SkillPoint.gameObject.SetActive(true);

        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (null == SkillLearnWin)
        {
            Debug.LogError("SkilllearnWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00912);//"스킬 관리";
    }

    //=========================================================================================
    // ItemWorkShop.    
    //=========================================================================================

    //내구도 복구
    public void OnShowEnhanced()
    {
        // Content locks are checked before any state changes, so a locked workshop page leaves the
        // current page intact. The five workshop pages share one window and differ only in the
        // OnSetX mode call and the title. Back from any of them goes to that window's
        // OnHeroMenuBack.
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ENHANCED, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Enhanced;

        CItemWorkshopWindow ItemWorkShop = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null == ItemWorkShop)
            return;

        if ( false == ItemWorkShop.IsActive() )
            ItemWorkShop.SetActiveWindow(true);

        ItemWorkShop.OnSetEnhanced();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00202);//"내구도 복구";
    }

    /// <summary>
    /// Same pattern as OnShowEnhanced, with the workshop switched to craft mode.
    /// </summary>
    public void OnShowCraft()
    {
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CRAFT, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Craft;

        CItemWorkshopWindow ItemWorkShop = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null == ItemWorkShop)
            return;

        if (false == ItemWorkShop.IsActive())
            ItemWorkShop.SetActiveWindow(true);

        ItemWorkShop.OnSetCraft();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00400);//"업그레이드";
    }

    /// <summary>
    /// Same workshop pattern, with polishing mode.
    /// </summary>
    public void OnShowPolishing()
    {
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.POLISHING, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Polishing;

        CItemWorkshopWindow ItemWorkShop = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null == ItemWorkShop)
            return;

        if ( false == ItemWorkShop.IsActive())
            ItemWorkShop.SetActiveWindow(true);

        ItemWorkShop.OnSetPolishing();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00330);//"추가 부여"
    }

    /// <summary>
    /// Same workshop pattern, with decompose mode.
    /// </summary>
    public void OnShowDecompose()
    {
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DECOMPOSE, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Decompose;

        CItemWorkshopWindow ItemWorkShop = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null == ItemWorkShop)
            return;

        if ( false == ItemWorkShop.IsActive())
            ItemWorkShop.SetActiveWindow(true);

        ItemWorkShop.OnSetDecompose();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00929);//"재료 분해"
    }

    /// <summary>
    /// Same workshop pattern, with descent mode.
    /// </summary>
    public void OnShowDescent()
    {
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DESCENT, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Descent;

        CItemWorkshopWindow ItemWorkShop = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null == ItemWorkShop)
            return;

        if ( false == ItemWorkShop.IsActive())
            ItemWorkShop.SetActiveWindow(true);

        ItemWorkShop.OnSetDescent();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00932);//"차원의 방"
    }

    //=========================================================================================
    // Quest.           
    //=========================================================================================
    public void OnShowQuest()
    {
        // Plain page: reset, push, set type, fetch the quest window, set the title. There is no
        // content lock check.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Quest;

        SetMainBack(true);

        CQuestWindow QuestWindow = Global.WindowMgr.GetDynamicWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (null == QuestWindow)
        {
            Debug.LogError("QuestWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00919);//"퀘스트";
    }
    //=========================================================================================
    // Rank.
    //=========================================================================================

    public void OnShowRank()
    {
        // Plain page, the same as the quest page, using the rank window.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Rank;

        SetMainBack(true);

        CRankWindow rankWindow = Global.WindowMgr.GetDynamicWindow<CRankWindow>(EWINDOW_ID.RankWindow);
        if (null == rankWindow)
        {
            Debug.LogError("QuestWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00935);
    }
    
    //=========================================================================================
    // Guild.           
    //=========================================================================================
    public void OnShowGuild()
    {
        // Opening the guild page clears both the badge and GuildMgr.NewWait. SetNewSprite reads
        // that flag, so the badge stays off until the flag is set again.
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Guild;

        SetMainBack(true);

        CGuildWindow GuildWindow = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null == GuildWindow)
        {
            Debug.LogError("AstraWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00923);//"길드";
        m_GuildNewSprite.SetActive(false);
        Global.GuildMgr.NewWait = false;
    }

    //=========================================================================================
    // Post.            
    //=========================================================================================
    public void OnShowPost()
    {
        // Besides the attendance guard, it returns early if the mailbox is already active, so a
        // repeat click does not tear down and rebuild the post page. Only the post badge sprite is
        // turned off here.
        if ((true == Global.AttendanceMgr.IsRecv()) && (EWIN_TYPE.Event == m_Type))
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8800));
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8801));
            return;
        }

        CMailBoxWindow MailWin = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null != MailWin)
        {
                if (MailWin.IsActive() )
                    return;
        }

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Post;
        SetMainBack(true);

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetDynamicWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null == MailBoxWindow)
        {
            Debug.LogError("MailBoxWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00917);//"우편";
        m_PostNewSprite.SetActive(false);
    }

    //=========================================================================================
    // Achieve.         
    //=========================================================================================
    public void OnShowAchieve()
    {
        // Plain page using the achievement window. There is no content lock check.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Achieve;

        SetMainBack(true);

        CAchieveWindow AchieveWindow = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (null == AchieveWindow)
        {
            Debug.LogError("AchieveWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00918);//"업적"
    }

    //=========================================================================================
    // Arena.           
    //=========================================================================================
    public void OnShowArena()
    {
        // Checks run in order, and each shows a message and returns before any state changes:
        // content lock, inside a dungeon, pending PvP request, dungeon matching, arena closed.
        // Remaining time is ArenaLifeTime minus the time elapsed since ArenaLifeStartTime. For
        // example, 600 - (400 - 100) = 300 seconds gives a timed box, and zero or less gives a
        // plain box.
        if ( false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ARENA, true, this))
            return;

        if ( Global.InDungeonMgr.IsInDun )
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00419), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if ( Global.PvpMgr.IsPvpRequest )
        {
            Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00434), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if ( Global.InDungeonMgr.IsMatching )
        {
            Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00418), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if ( false == Global.ArenaMgr.IsActiveArena )
        {
            float remainsec = Global.ArenaMgr.ArenaLifeTime - ( Time.time - Global.ArenaMgr.ArenaLifeStartTime );
            if ( remainsec > 0.0f )
                Global.WindowMgr.CreateMsgBoxTime( Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00747), remainsec, this, null);
            else 
                Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00747), EMSG_BOX_STYLE.OK, this); 
            return;
        }

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Arena;

        SetMainBack(true);
        // The arena counter is made visible before SetPointInitTime, because the countdown
        // coroutine stops as soon as that counter is inactive.
        m_ArenaPoint.gameObject.SetActive(true);

        CArenaWindow ArenaWindow = Global.WindowMgr.GetDynamicWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (null == ArenaWindow )
        {
            Debug.LogError("ArenaWindow == null");
            return;
        }

        SetPointInitTime(EPOINT_TYPE.POINT_TYPE_ARENA);
        

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00908);//"투기장";
    }

    //=========================================================================================
    // DungeonEnter.            
    //=========================================================================================
    public void OnShowDungeon()
    {
        // Matching only blocks entry when the matched dungeon's type is neither normal nor raid.
        // An unknown definition does not block. A network lock on dungeon entry returns silently,
        // with no message.
        if (false == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.DUNGEON, true, this))
            return;

        //인던 상태체크
        if ( Global.InDungeonMgr.IsInDun )
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00419), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if ( Global.PvpMgr.IsPvpRequest )
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00434), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if ( Global.InDungeonMgr.IsMatching )
        {
            SIndunDEF? indundef = Global.DataMgr.GetIndunDef( Global.InDungeonMgr.m_MatchingInDunId );
            if ( indundef.HasValue )
            {
                if ( indundef.Value.Type != (int)EINDUN_TYPE.EINDUN_TYPE_NORMAL &&
                     indundef.Value.Type != (int)EINDUN_TYPE.RAID )
                {
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00417), EMSG_BOX_STYLE.OK, this);
                    return;
                }
            }
        }

        if ( Global.NetworkMgr.IsNetLock( ENET_LOCK.INDUNGEON ) )
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Dungeon;

        SetMainBack(true);

        // The maximum is shown only when the action point definition exists. Otherwise the label
        // keeps whatever text it had.
        SPointDEF ?Data = Global.DataMgr.GetPointDef( EPOINT_TYPE.POINT_TYPE_ACTION );
        if ( Data.HasValue )
        {
            m_ActionMaxPoint.gameObject.SetActive(true);
            m_ActionMaxPoint.text = String.Format("/{0}", Data.Value.MaxPoint);
        }

        CDungeonEnterWindow DugeonListWindow = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if ( null == DugeonListWindow )
        {
            Debug.LogError("DungeonEnterWindow == null");
            return;
        }

        // The same dungeon window serves both this page and the challenge page. The mode call
        // selects the list.
        DugeonListWindow.SetDungeonMode();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00924);//"던전";
    }


    //=========================================================================================
    // Npc Store.            
    //=========================================================================================
    public void ShowStore()
    {
        // Entered without a content check. It sets m_bShowStore, so OnActive keeps this page and
        // back closes the whole window. The inventory opens in Use mode beside the NPC store
        // window.
        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Store;
        m_bShowStore = true;

        SetMainBack(true);

        CInventoryWindow InvenWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (null == InvenWin)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }
        InvenWin.SetActiveWindow(true, EINVENTORY_MODE.Use);

        CNpcStoreWindow NpcStoreWin = Global.WindowMgr.GetDynamicWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
        if (null == NpcStoreWin)
        {
            Debug.LogError("TransformWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00926);//"장비 강화 상점";
    }

    //=========================================================================================
    // Trans.           
    //=========================================================================================
    public void OnShowTransform()
    {
        // Uses preview camera 3 and does not call ShowModel, so the preview character stays hidden
        // on this page.
        if (false == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.TRANSFORM, true, this))
            return;


        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Trans;

        ViewCamera3.SetActive(true);
        SetMainBack(true);

        CTransformWindow TransformWin = Global.WindowMgr.GetDynamicWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        if (null == TransformWin)
        {
            Debug.LogError("TransformWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00915);//"변신"
    }

    //=========================================================================================
    // Challenge.        
    //=========================================================================================
    public void OnShowChallenge()
    {
        // Mirror of the dungeon checks: it is blocked when matching for a normal or raid dungeon,
        // and there is no PvP request check. m_Type is set to Dungeon, so back and the history
        // treat it like the dungeon page, and the shared window is put into challenge mode.
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CHALLENGE, true, this))
            return;

        //인던 상태체크
        if ( Global.InDungeonMgr.IsInDun )
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00419), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if ( Global.InDungeonMgr.IsMatching )
        {
            SIndunDEF? indundef = Global.DataMgr.GetIndunDef( Global.InDungeonMgr.m_MatchingInDunId );
            if ( indundef.HasValue )
            {
                if ( indundef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_NORMAL ||
                     indundef.Value.Type == (int)EINDUN_TYPE.RAID )
                {
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00418), EMSG_BOX_STYLE.OK, this);
                    return;
                }
            }
        }

        if ( Global.NetworkMgr.IsNetLock( ENET_LOCK.INDUNGEON ) )
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Dungeon;
        SetMainBack(true);
        
        CDungeonEnterWindow DugeonListWindow = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (null == DugeonListWindow)
        {
            Debug.LogError("DungeonEnterWindow == null");
            return;
        }

        DugeonListWindow.SetChallengeMode();

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00909);//"챌린지";
    }

    // =========================================================================
    // Close.
    // =========================================================================
    public void OnClose()
    {
        // The skill and event pages may defer the close (confirmation box) or refuse it
        // (attendance pending). RemoveDisplayStack still runs after the switch in every case.
        switch (m_Type)
        {
            case EWIN_TYPE.Skill:                       SkillToClose();     break;
            case EWIN_TYPE.Event:                       AttendToClose();    break;
            default:                                    Close();            break;
        }

        Global.WindowMgr.RemoveDisplayStack();
    }

    /// <summary>
    /// Refuses to close while the event window is active and an attendance reward is receivable.
    /// Any other state closes at once.
    /// </summary>
    private void AttendToClose()
    {
        CEventWindow EventWin = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null != EventWin)
        {
            if (EventWin.IsActive())
            {
                if (Global.AttendanceMgr.IsRecv())
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8800));
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8801));
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Mirror of ShowSkillToMain that ends in Close instead of the main page. With the built-in
    /// panel visible, the close waits for the yes/no answer.
    /// </summary>
    private void SkillToClose()
    {
        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (null != SkillLearnWin)
        {
            if (SkillLearnWin.IsActive() )
            {
                if (SkillLearnWin.m_SkillBuiltIn.activeSelf)
                {
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(1050), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                    {
                        if (bResult)
                        {
                            SkillLearnWin.OnBtnBuiltinOk();
                        }
                        Close();
                        return;
                    });
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Deactivates the window, then restores the guide window when guide data exists and asks it to
    /// update. Finally it refreshes the right-top window's badges, which can change after actions
    /// taken inside the menu.
    /// </summary>
    private void Close()
    {
        SetActiveWindow(false);

        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
            CGuideWindow GuideWin = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            GuideWin.UpdateState();
        }

        CRightTopWIndow RightTopWin = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if ( null != RightTopWin )
            RightTopWin.SetNewSprite();
    }


    //=========================================================================================
    // Wing.            
    //=========================================================================================
    public void OnShowWing()
    {        
        // Shows the model in the pair 2 rectangle, like the bag page, with preview camera 2.
        if (false == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.WING, true, this))
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Wing;

        
        ShowModel(m_LeftTop2.transform, m_RightBottom2.transform);

        ViewCamera2.SetActive(true);
        SetMainBack(true);


        CWingWindow WingWin = Global.WindowMgr.GetDynamicWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (null == WingWin)
        {
            Debug.LogError("CWingWindow == null");
            return;
        }        

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00913);//"날개";
    }

    //=========================================================================================
    // Astra.           
    //=========================================================================================
    public void OnShowAstra()
    {
        // The astra page makes the ian counter visible after fetching its window. If the fetch
        // fails, the counter stays hidden.
        if (false == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.ASTRA, true, this))
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Astra;
        SetMainBack(true);

        CAstraWindow AstraWindow = Global.WindowMgr.GetDynamicWindow<CAstraWindow>(EWINDOW_ID.AstraWindow);
        if (null == AstraWindow)
        {
            Debug.LogError("AstraWindow == null");
            return;
        }

        m_IanPoint.gameObject.SetActive(true);

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00420);//"천상 방"
    }

    //=========================================================================================
    // Territory.           
    //=========================================================================================
    public void OnShowTerritory()
    {
        // Like the main page, the territory page keeps the small chat above this panel. Opening it
        // clears the badge and TerritoryMgr.NewTerritory, then refreshes the right-top badges.
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TERRITORY, true, this))
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Territory;

        SetMainBack(true);

        CChatWindow ChatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWin)
        {
            ChatWin.SetSmallChatDepth(m_Panel.depth + 1);
            ChatWin.SetHeroMenuPos();
        }

        CTerritoryWindow TerritoryWin = Global.WindowMgr.GetDynamicWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null == TerritoryWin)
        {
            Debug.LogError("TerritoryWin == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00925);//"고대 영역";
        m_CollectionNewSprite.SetActive(false);
        Global.TerritoryMgr.NewTerritory = false;

        CRightTopWIndow RightTopWin = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
        if ( null != RightTopWin )
            RightTopWin.SetNewSprite();
    }

    // =========================================================================
    // Making                                                              
    // =========================================================================
    public void OnShowMake()
    {
        // Enables preview camera 1 without showing the model. UIReset skips equipment refresh on
        // this page.
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.MAKE, true, this))
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Make;

        SetMainBack(true);
        ViewCamera1.SetActive(true);

        CMakingWindow MakingWin = Global.WindowMgr.GetDynamicWindow<CMakingWindow>(EWINDOW_ID.MakingWindow);
        if (null == MakingWin)
        {
            Debug.LogError("AlchemyWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00927);//"신물 창조";
    }

    // =========================================================================
    // Alchemy   
    // =========================================================================
    public void OnShowAlchemy()
    {
        // The inventory opens in Alchemy mode here, unlike the Use mode of the bag and store
        // pages.
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ALCHEMY, true, this))
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Alchemy;

        SetMainBack(true);

        CInventoryWindow InvenWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (null == InvenWin)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }
        InvenWin.SetActiveWindow(true, EINVENTORY_MODE.Alchemy);

        CAlchemyWindow AlchemyWin = Global.WindowMgr.GetDynamicWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
        if (null == AlchemyWin)
        {
            Debug.LogError("AlchemyWindow == null");
            return;
        }       

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00928);//"연성";
    }

    // =========================================================================
    // Event.   
    // =========================================================================
    public void OnShowEvent()
    {

        // Ignored when already on the event page, so repeated clicks do not push duplicate history
        // entries. It loads EEVENT_TYPE_MOUNTHPAY as the initial event.
        if (EWIN_TYPE.Event == m_Type)
        {
            return;
        }
        Clear();
        PushBeforStack(m_Type); 
        m_Type = EWIN_TYPE.Event; 
        SetMainBack(true);

        
        CEventWindow EventWin = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null == EventWin)
        {
            Debug.LogError("EventWin == null");
            return;
        }
        EventWin.LoadEventData(CEventWindow.EEVENT_TYPE.EEVENT_TYPE_MOUNTHPAY);

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00920);//"이벤트";
    }

    /// <summary>
    /// Same as OnShowEvent, but with the caller choosing which event to load.
    /// </summary>
    public void OnShowEventByEventType(CEventWindow.EEVENT_TYPE eType)
    {
        if (EWIN_TYPE.Event == m_Type)
        {
            return;
        }

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Event;
        SetMainBack(true);

        CEventWindow EventWin = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null == EventWin)
        {
            Debug.LogError("EventWin == null");
            return;
        }
        EventWin.LoadEventData(eType);

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00920);
    }

    // =========================================================================
    // Option.   
    // =========================================================================
    public void OnShowGameOption()
    {
        // The attendance guard applies here. ShowGameOption below has no guard.
        if ((true == Global.AttendanceMgr.IsRecv()) && (EWIN_TYPE.Event == m_Type))
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8800));
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(8801));
            return;
        }

        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Option;
        SetMainBack(true);

        CGameOptionWindow GameOptionWin = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (null == GameOptionWin)
        {
            Debug.LogError("GameOptionWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00958);//"게임 설정";
    }

    /// <summary>
    /// Writes the selection into GameMgr.WindowSelct before the option window is fetched. Otherwise
    /// it matches OnShowGameOption.
    /// </summary>
    public void ShowGameOption(EWINDOW_SELECT select)
    {
        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Option;
        SetMainBack(true);

        Global.GameMgr.WindowSelct = select;

        CGameOptionWindow GameOptionWin = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (null == GameOptionWin)
        {
            Debug.LogError("GameOptionWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00958);//"게임 설정";
    }
    // =========================================================================
    // OnShowMessenger.   
    // =========================================================================
    public void OnShowMessenger()
    {
        // Plain page using the messenger window. There is no content lock check.
        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.Messenger;
        SetMainBack(true);

        CMessengerWindow MessengerWin = Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null == MessengerWin)
        {
            Debug.LogError("MeessengerWindow == null");
            return;
        }

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_03026);//"메신저";
    }

    // =========================================================================
    // OnShowCashShop.   
    // =========================================================================
    public void OnShowCashShop()
    {
        // Sets the cash shop type on the window and shows the ancient coin counter.
        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.CashSHop;
        SetMainBack(true);

        CCashShopWindow CashShopWin = Global.WindowMgr.GetDynamicWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
        if (null == CashShopWin)
        {
            Debug.LogError("CashShopWindow == null");
            return;
        }

        CashShopWin.SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP);
        m_AncientCoin.gameObject.SetActive(true);

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00926);
    }

    // =========================================================================
    // OnShowCashShopByCategory.
    // =========================================================================
    public void OnShowCashShopbyCategory(int iCategory)
    {
        // Looks for an already active shop first. If there is none, it obtains one and sets
        // category data on that new instance only. If that fails, OnBack runs. From the main page
        // this pops Main and returns there, but in store mode OnBack closes the window. Finally
        // the shop is activated and the tab opened.
        Clear();
        PushBeforStack(m_Type);
        m_Type = EWIN_TYPE.CashSHop;
        SetMainBack(true);
        m_AncientCoin.gameObject.SetActive(true);

        m_TitleLabel.text = Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00926);

        CCashShopWindow CashShopWin = Global.WindowMgr.GetActiveWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
        if (null == CashShopWin)
        {
            CashShopWin = Global.WindowMgr.GetDynamicWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
            if (null == CashShopWin)
            {
                OnBack();
                return;
            }

            CashShopWin.SetCategoryData(ECASHSHOP_TYPE.eShopByCategory);
        }

        if (CashShopWin.IsActive() == false)
        {
            CashShopWin.SetActiveWindow(true);
        }

        CashShopWin.OnShowTab(iCategory);
    }

    // =========================================================================
    // ContentsLimit.   
    // =========================================================================
    public void UpdateContentsLimit()
    {
        // The content buttons live on the main menu, so other pages skip the refresh.
        if(EWIN_TYPE.Main == m_Type)
        {
            CheckContentsLimit();
        }
    }

    /// <summary>
    /// Walks every limit type from ENHANCED up to, but not including, END. A byte counter and index
    /// i-1 select the button. NONE shows it unlocked, adding an effect and marking it seen when it
    /// is new. LOCK shows it locked with the lock sprite and disabled colour. DISABLE hides it. Sub
    /// types not listed leave the button unchanged.
    /// </summary>
    private void CheckContentsLimit()
    {
        for(byte i = (byte)ECONTENTS_LIMIT_TYPE.ENHANCED; i < (byte)ECONTENTS_LIMIT_TYPE.END; ++i)
        {
            bool bIncludeNewContents;
            ECONTENTS_LIMIT_SUB_TYPE eType = Global.ContentsMgr.GetContentsLimtType((ECONTENTS_LIMIT_TYPE)i, out bIncludeNewContents);
            switch(eType)
            {
            case ECONTENTS_LIMIT_SUB_TYPE.NONE:
                if(m_ContentsBtn[i-1].gameObject.activeSelf == false)
                {
                    m_ContentsBtn[i-1].gameObject.SetActive(true);
                }
                m_ContentsBtn[i-1].SetLock(false);
                m_ContentsBtn[i-1].SetDisabledColor(false);
                if(bIncludeNewContents == true)
                {
                    CreateBtnEff((ECONTENTS_LIMIT_TYPE)i, m_ContentsBtn[i-1]);
                    Global.ContentsMgr.SetNew((ECONTENTS_LIMIT_TYPE)i);
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.LOCK:
                if(m_ContentsBtn[i-1].gameObject.activeSelf == false)
                {
                    m_ContentsBtn[i-1].gameObject.SetActive(true);
                }
                m_ContentsBtn[i-1].SetLockSprite(60, 82);
                m_ContentsBtn[i-1].SetLock(true);
                m_ContentsBtn[i-1].SetDisabledColor(true);
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.DISABLE:
                if(m_ContentsBtn[i-1].gameObject.activeSelf == true)
                {
                    m_ContentsBtn[i-1].gameObject.SetActive(false);
                }
                m_ContentsBtn[i-1].SetLock(false);
                break;
            }
        }
    }

    /// <summary>
    /// An existing clone for the type is reactivated rather than duplicated. Otherwise the prefab
    /// is cloned as a child of the button. With no prefab assigned nothing is recorded, so a later
    /// call will try again.
    /// </summary>
    private void CreateBtnEff(ECONTENTS_LIMIT_TYPE Type, CButtonControl Btn)
    {
        if(m_BtnEffs.ContainsKey(Type) == true)
        {
            if(m_BtnEffs[Type].activeSelf == false)
            {
                m_BtnEffs[Type].gameObject.SetActive(true);
            }
        } 
        else
        {
            GameObject Obj = m_ContentsBtnEff;
            if( null != Obj )
            {
                Obj = NGUITools.AddChild(Btn.gameObject, Obj);
                m_BtnEffs.Add(Type, Obj);
            }
        }
    }

    /// <summary>
    /// Destroys every clone and then empties the map. Clearing happens after the loop, because
    /// modifying a Dictionary while enumerating it throws.
    /// </summary>
    private void RemoveBtnEffAll()
    {
        //Destroy하지 않으면 UIDrawCall의 clipRange, panel정보가 사라짐
        Dictionary<ECONTENTS_LIMIT_TYPE, GameObject>.Enumerator Em = m_BtnEffs.GetEnumerator();
        while(Em.MoveNext())
        {
            NGUITools.Destroy(Em.Current.Value);
        }
        m_BtnEffs.Clear();
    }

    /// <summary>
    /// Only hides the clone and keeps it in the map, so CreateBtnEff can later reactivate it.
    /// </summary>
    private void DeleteBtnEff(ECONTENTS_LIMIT_TYPE Type)
    {
        if(m_BtnEffs.ContainsKey(Type))
        {
            if(m_BtnEffs[Type].activeSelf == true)
            {
                m_BtnEffs[Type].gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Passing id 0 and level 0 removes the transform appearance from the preview.
    /// </summary>
    public void RemoveTransformViewModel()
    {
        Global.ViewCharacter.TransformEquip(0, 0);
    }

    /// <summary>
    /// Applies the hero's current transform id and level to the preview. It reads the definition's
    /// value without a HasValue check.
    /// </summary>
    public void AddTransformViewModel()
    {
        Global.ViewCharacter.TransformEquip(Global.HERO.TransformMgr.TransformDef.Value.Id, Global.HERO.TransformMgr.TransformDef.Value.Lev);
    }

    /// <summary>
    /// Only the arena type starts a countdown. Every other point type does nothing.
    /// </summary>
    public void SetPointInitTime(EPOINT_TYPE eType)
    {
        switch( eType )
        {
            case EPOINT_TYPE.POINT_TYPE_ARENA: SetArenaPointInitTime(); break;
        }
    }

   /// <summary>
   /// Restarts the arena recovery countdown. It stops any running one, writes "/max", and hides the
   /// label. The countdown starts only when points are below the maximum and the stored init time
   /// exceeds one second. For example, max 5, points 3, init time 120 starts it.
   /// </summary>
   public void SetArenaPointInitTime()
    {
        //기존 코루틴 삭제
        StopCoroutine("Coroutine_ArenaPointInitTime");

        m_ArenaMaxPoint.text = string.Empty;
        SPointDEF? MaxPoint = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ARENA);
        if (MaxPoint.HasValue)
        {
            SB.Clear();
            SB.AppendFormat("/{0}", MaxPoint.Value.MaxPoint);
            m_ArenaMaxPoint.text = SB.ToString();
        }

        m_ArenaInitTime.gameObject.SetActive( false );
        CCurrency Curr = Global.HERO.Money.GetCurrencyData( EPOINT_TYPE.POINT_TYPE_ARENA );
        if (null != Curr)
        {
            if( MaxPoint.Value.MaxPoint > Curr.m_Point )
            {
                const float minRecoveryTime = 1f;
                if( minRecoveryTime < Curr.m_InitTime )
                {
                    m_ArenaInitTime.gameObject.SetActive( true );
                    StartCoroutine( "Coroutine_ArenaPointInitTime" );
                }
            }
        }
    }

    /// <summary>
    /// Lets other windows stop the countdown without touching the labels.
    /// </summary>
    public void StopCor_ArenaPoint()
    {
        StopCoroutine("Coroutine_ArenaPointInitTime");
    }

    /// <summary>
    /// Looks up the arena window, currency and point definition once, and exits if any is missing.
    /// Each second it stops if the arena counter is hidden (Clear hides it) or points are full.
    /// Otherwise it writes the time left until m_EndTime. Recomputing from m_EndTime each tick
    /// keeps the text aligned with real time, even if a tick runs late.
    /// </summary>
    IEnumerator Coroutine_ArenaPointInitTime()
    {
        CArenaWindow ArenaWindow = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        CCurrency CurrData = Global.HERO.Money.GetCurrencyData(EPOINT_TYPE.POINT_TYPE_ARENA);
        SPointDEF? PointData = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ARENA);

        if (null == CurrData)
        {
            yield break;
        }

        if ( null == ArenaWindow )
        {
            yield break;
        }

        if (false == PointData.HasValue)
        {
            yield break;
        }

        // The remaining time is counted against Time.time, the same clock m_EndTime is compared
        // with here.
        float InitTime = CurrData.m_EndTime - Time.time;

        // A single WaitForSeconds instance is reused for every tick, so the loop allocates no new
        // wait objects.
        WaitForSeconds Wait = new WaitForSeconds(1f);
        while (InitTime != 0f)
        {
            if ( null == ArenaWindow )
            {
                yield break;
            }

            if (!m_ArenaPoint.gameObject.activeSelf)
            {
                yield break;
            }

            // Full points mean nothing is recovering, so the label is hidden and the loop ends.
            if (PointData.Value.MaxPoint <= CurrData.m_Point)
            {
                m_ArenaInitTime.gameObject.SetActive(false);

                yield break;
            }

            // FromSeconds truncates fractions into whole units. For example, 3725.6 seconds gives
            // 0 days, 1 hour, 2 minutes and 5 seconds.
            TimeSpan TS = TimeSpan.FromSeconds(InitTime);
            int Days = TS.Days;
            int Hours = TS.Hours;
            int Minutes = TS.Minutes;
            int Seconds = TS.Seconds;
            SB.Clear();

            // The widest non-zero unit decides the format. 3725 seconds shows "01:02:05", 65 shows
            // "01:05", 9 shows "00:09", and 90061 shows "01:01:01:01".
            if (Days > 0)
            {               
                SB.AppendFormat("{0:00}:{1:00}:{2:00}:{3:00}", Days, Hours, Minutes, Seconds);
                m_ArenaInitTime.text = SB.ToString();
            }
            else if (Hours > 0)
            {                
                SB.AppendFormat("{0:00}:{1:00}:{2:00}", Hours, Minutes,Seconds);
                m_ArenaInitTime.text = SB.ToString();
            }
            else if (Minutes > 0)
            {                
                SB.AppendFormat("{0:00}:{1:00}", Minutes, Seconds);
                m_ArenaInitTime.text = SB.ToString();
            }
            else if (Seconds > 0)
            {                
                SB.AppendFormat("00:{0:00}", Seconds);
                m_ArenaInitTime.text = SB.ToString();
            }
            else
            {                
                SB.AppendFormat("00:00", Seconds);
                m_ArenaInitTime.text = SB.ToString();
            }

            // When the deadline has passed, the "00:00" text was already written above, then the
            // label is hidden and the loop ends.
            if (InitTime <= 0f)
            {
                m_ArenaInitTime.gameObject.SetActive(false);
                yield break;
            }

            InitTime = CurrData.m_EndTime - Time.time;
            
            yield return Wait;
        }
    }

    // =========================================================================
    //
    // guide
    //
    // =========================================================================
    #region Guide

    private UIButton FindButton( string childName )
    {
        // The path is relative to this window's transform. A missing child is logged and gives
        // null, and a child without a UIButton also gives null.
        Transform child = transform.FindChild( childName );
        if ( null == child )
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        return child.GetComponent<UIButton>();

    }

    /// <summary>
    /// widget is set to null first, so every exit leaves the out value defined. A button whose
    /// Background child is missing returns null, even though the button itself was found.
    /// </summary>
    private UIButton FindButton(string childName , out UIWidget widget)
    {
        widget = null;
        Transform child = transform.FindChild( childName );
        if ( null == child )
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        UIButton  button = child.GetComponent<UIButton>();

        Transform background = button.transform.FindChild("Background");
        if (null == background)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = background.GetComponent<UIWidget>();

        return button;
    }
    

    /// <summary>
    /// Hooks a guide step onto a menu button. It appends a delegate that invokes FunctionName on
    /// target, returns the button object and its background widget, and gives false if the button
    /// is missing. An unlisted step is logged but returns true, with go and widget left null.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;
        switch (step)
        {
            case EGUIDE_STEP.Equipment_UI_HomeButton:
            case EGUIDE_STEP.QuickSlot_UI_HomeButton:
                {
                    
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/BagButton" , out widget);
                    if ( null != button )
                    {
                       EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            // Steps that finish a sub-page flow all point at the shared close button in the top
            // bar.
            case EGUIDE_STEP.Equipment_UI_Inventory_Tooltip_Click_EquipButton:
            case EGUIDE_STEP.QuickSlot_UI_Inventory_Tooltip_Click_QuickSlotButton:
            case EGUIDE_STEP.LearnSkill_UI_Skill_OKButton:
            case EGUIDE_STEP.Item_Enhanced_UI_EnhancedEnd:
            case EGUIDE_STEP.Item_Decompose_UI_DecomposeEnd:
                {
                    UIButton button =  FindButton("WindowBack/Top/CloseButton" , out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            case EGUIDE_STEP.LearnSkill_UI_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/SkillButton" , out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            case EGUIDE_STEP.Event_Dungeon_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/ChallengeButton" , out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            case EGUIDE_STEP.Dungeon_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/DungeonButton" ,out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            case EGUIDE_STEP.Wing_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/WingButton" ,out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;
            case EGUIDE_STEP.Astra_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/AstraButton" , out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            case EGUIDE_STEP.Territory_HomeButton:
                {
                        UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/CollectionButton" , out widget);
                        if ( null != button )
                        {
                            EventDelegate del = new EventDelegate(target, FunctionName);
                            button.onClick.Add(del);
                            go = button.gameObject;
                            return true;
                        }
                }
                return false;
              
            case EGUIDE_STEP.Item_Enhanced_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/EnhancedButton", out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;            

            case EGUIDE_STEP.Item_Decompose_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/DecomposeButton" ,  out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            case EGUIDE_STEP.Item_Craft_HomeButton:
                {
                    UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/CraftButton" , out widget);
                    if ( null != button )
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName);
                        button.onClick.Add(del);
                        go = button.gameObject;
                        return true;
                    }
                }
                return false;

            default:
                Debug.LogError("Out of Range... step: " + step.ToString());
                return true;
        }
    }

    /// <summary>
    /// Removes a guide hook added by EnableGuide, mapping open and close steps to the same button
    /// paths. It relies on the window's own handler sitting at index 0 and the guide delegate at
    /// index 1. An unlisted step is logged and nothing is removed.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP step)
    {
        UIButton button = null;

        switch (step)
        {
            case EGUIDE_STEP.Equipment_UI_Inventory_Open:
            case EGUIDE_STEP.QuickSlot_UI_Inventory_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/BagButton");
                break;

            case EGUIDE_STEP.Equipment_UI_Inventory_Close:
            case EGUIDE_STEP.QuickSlot_UI_Inventory_Close:
            case EGUIDE_STEP.Territory_UI_Close:
            case EGUIDE_STEP.LearnSkill_UI_Skill_Close:
            case EGUIDE_STEP.Item_Enhanced_UI_Close:            
            case EGUIDE_STEP.Item_Decompose_UI_Close:
                    button = FindButton("WindowBack/Top/CloseButton");
                break;

            case EGUIDE_STEP.LearnSkill_UI_Skill_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/SkillButton");
                break;

            case EGUIDE_STEP.Event_Dungeon_UI_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/ChallengeButton");
                break;


            case EGUIDE_STEP.Dungeon_UI_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/DungeonButton");
                break;          

            case EGUIDE_STEP.Astra_UI_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/AstraButton");
                break;

            case EGUIDE_STEP.Wing_UI_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/WingButton");
                break;

            case EGUIDE_STEP.Item_Enhanced_UI_Inventory_EquipButton:
                button = FindButton("WindowBack/MainMenuBtns/Btns/EnhancedButton");
                break;

            case EGUIDE_STEP.Item_Decompose_UI_Inventory_EquipButton:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/DecomposeButton");
                break;

            case EGUIDE_STEP.Item_Craft_UI_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/CraftButton");
                break;

            case EGUIDE_STEP.Territory_UI_Open:
                    button = FindButton("WindowBack/MainMenuBtns/Btns/CollectionButton");
                break;

            default:
                Debug.LogError("Out of Range... step: " + step.ToString());
                return;
        }

        // With two delegates, only the second is removed. If more were appended, the later ones
        // remain attached.
        if ( null != button && button.onClick.Count > 1 )
            button.onClick.RemoveAt(1); // 0번째는 Main Close function.
    }
    #endregion
    
}
