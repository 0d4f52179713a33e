/*
 * Shows one candidate in an invite list: name, level, gear value, class and race icons, and an
 * invite button hidden once the candidate is invited. Pressing the button marks the data invited,
 * hands it to the active invite window and has that window rebuild its list.
 */
using UnityEngine;

public class CCommunityCell : UIReuseScrollViewCell
{
    public UILabel          m_NameLabel = null;
    public UILabel          m_LevelLabel    = null;
    public UILabel          m_GearLabel = null;
    public UISprite         m_ClassMark = null;
    public UISprite         m_RaceMark  = null;
    public UIButton         m_Btn       = null;


    CInviteCellData         m_Data = null ;

    public override void UpdateData(IReuseCellData CellData )
    {
        // 데이터 셋팅
        m_Data = CellData as CInviteCellData;

        // 이름
        m_NameLabel.text    = m_Data.m_Name ;

        // 레벨
        m_LevelLabel.text   = m_Data.m_Level.ToString() ;

        // 무구등급
        m_GearLabel.text    = m_Data.m_Gear.ToString() ;

        // 클래스 이미지
        Global.DataMgr.SetAtlasSprite( 99u + m_Data.m_Class, m_ClassMark );

        // 레이스 이미지
        if( m_Data.m_Gender == 0 )
        {
            // The race sprite depends on gender: 0 uses one id range and any other value another,
            // both offset by the race number.
            Global.DataMgr.SetAtlasSprite( 300u + m_Data.m_Race, m_RaceMark );
        }
        else
        {
            Global.DataMgr.SetAtlasSprite( 400u + m_Data.m_Race, m_RaceMark );
        }

        // 이미 초대 했는지, 초대가능한지
        if( m_Data.m_bInvite == true )
        {
            m_Btn.gameObject.SetActive( false );
        }
        else
        {
            m_Btn.gameObject.SetActive( true );
        }
    }    

    public void OnInviteButton()
    {
        // 초대하기
        CInviteWindow Win = Global.WindowMgr.GetActiveWindow<CInviteWindow>( EWINDOW_ID.InviteWindow );

        if( Win != null )
        {
            // 초대
            m_Data.m_bInvite = true ;
            // m_bInvite is set before AddInvite and UIReset, so the rebuilt row hides its button.
            Win.AddInvite( m_Data, true );
            Win.UIReset();
        }
    }
}
