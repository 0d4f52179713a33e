/*
 * Shows one pending guild join request in a reusable list and lets the viewer accept or refuse it.
 * UpdateData fills in the name, level, gear score and the race and class icons. It then enables
 * both buttons only when the permit for the viewer's guild position allows accepting joins. Accept
 * and refuse both send ReqAcceptJoinGuild, with 1 or 0 as the second argument.
 */
using UnityEngine;

public class CGuildJounRequestCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_Lev;
    public UILabel m_GearsCoreInfo;
    public UISprite m_RaceType;
    public UISprite m_ClassType;
    public CButtonControl m_OkBtn;
    public CButtonControl m_CancelBtn;

    CGuildJounRequestCellData m_Data;

    public override void UpdateData( IReuseCellData CellData )
    {
        m_Data = CellData as CGuildJounRequestCellData;

        m_NameLabel.text = m_Data.m_CharName;
        m_Lev.text = string.Format(Global.DataMgr.GetInterFaceText((int)TEXT_COMMON.LEVEL), m_Data.m_Lev);
        m_GearsCoreInfo.text = string.Format("{0}", m_Data.m_GearScore);

        //플레이어 종족 표기
        if(m_Data.m_Gender == 0)
        {
            // The race icon id is the race value plus 300 when gender is 0 and plus 400 otherwise;
            // for example, race 2 gives 302 or 402.
            Global.DataMgr.SetAtlasSprite((uint)(300 + m_Data.m_Race), m_RaceType);
        }
        else
        {
            Global.DataMgr.SetAtlasSprite((uint)(400 + m_Data.m_Race), m_RaceType);
        }

        //플레이어 클래스 표시
        switch((ECHARACTER_CLASS)m_Data.m_Class)
        {
            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:    //근접
                Global.DataMgr.SetAtlasSprite(100, m_ClassType);
                break;
            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:     //지원
                Global.DataMgr.SetAtlasSprite(101, m_ClassType);
                break;
            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:     //원거리
                Global.DataMgr.SetAtlasSprite(102, m_ClassType);
                break;
        }

        //버튼 활성화 체크
        SGuildPermit? GuildPremit = Global.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
        // Both buttons start disabled, so a missing permit, or one without AcceptJoin set to true,
        // keeps them off.
        m_OkBtn.m_Button.isEnabled = false;
        m_CancelBtn.m_Button.isEnabled = false;
        if(GuildPremit != null)
        {
            if(GuildPremit.Value.AcceptJoin == (byte)ECOMMON_TRUEORFALSE.eTrue)
            {
                m_OkBtn.m_Button.isEnabled = true;
                m_CancelBtn.m_Button.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Only the accept path also removes the character from the window's request list, right after
    /// sending and without waiting for a reply.
    /// </summary>
    public void OnAccept()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqAcceptJoinGuild(m_Data.m_CharacterIdx, 1);
        m_Data.m_Win.SetRemoveRequestList(m_Data.m_CharacterIdx);
    }

    public void OnCancel()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqAcceptJoinGuild(m_Data.m_CharacterIdx, 0);
    }
}
