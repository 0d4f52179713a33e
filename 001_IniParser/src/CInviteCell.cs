/*
 * Shows one invited character's name with class and race icons; its delete button removes the
 * invite through the active invite window.
 */
using UnityEngine;

public class CInviteCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UISprite m_ClassMark;
    public UISprite m_RaceMark;

    CInviteCellData m_Data;

    public override void UpdateData( IReuseCellData CellData )
    {
        m_Data = CellData as CInviteCellData;

        m_NameLabel.text = m_Data.m_Name;
        // The class icon id is the class value plus 99; the race icon adds 300 or 400 to the race
        // depending on gender, so class 3 gives 102.
        Global.DataMgr.SetAtlasSprite((uint)(99 + m_Data.m_Class), m_ClassMark);
        //0은 남자 1은 여자
        if (m_Data.m_Gender == 0)
        {
            Global.DataMgr.SetAtlasSprite((uint)(300 + m_Data.m_Race), m_RaceMark);
        }
        else
        {
            Global.DataMgr.SetAtlasSprite((uint)(400 + m_Data.m_Race), m_RaceMark);
        }

    }

    /// <summary>
    /// Does nothing when the invite window is not active. Otherwise it clears the community invite
    /// flag for the name, deletes this entry and resets the window UI, in that order.
    /// </summary>
    public void OnDeleteButton()
    {
        CInviteWindow win = Global.WindowMgr.GetActiveWindow<CInviteWindow>(EWINDOW_ID.InviteWindow);
        if (win != null)
        {
            win.SetCommunityInvite(m_Data.m_Name, false);
            win.DeleteInvite(m_Data,true);
            win.UIReset();
        }
    }
}
