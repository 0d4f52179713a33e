/*
 * Binds one server entry to a row. It shows the name with a red NEW tag when the new-server
 * attribute bit is set, the player's character level and name there if one exists, and a load text
 * chosen from the entropy value. A click hands the selection sprite and server entry to the active
 * server select window.
 */
using UnityEngine;

public class CServerSelectCell : UIReuseScrollViewCell
{
    CServerSelectData m_Data;
    public UILabel      m_szServerName;
    public UILabel      m_szServerState;
    public UILabel      m_szServerChrName;
    public UISprite     m_ServerSelectSprite;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CServerSelectData;

        if ((m_Data.ServerList.Value.Attrib & (int)PacketDataDef.ESERVER_ATTRIB.SERVER_ATTRIB_NEW) != 0)
        {
            m_szServerName.text = string.Format("{0} [FF0000][NEW]", m_Data.ServerList.Value.szName);
        }
        else
        {
            m_szServerName.text = string.Format("{0}", m_Data.ServerList.Value.szName);
        }

        //존재하면 form으로 표시
        if(m_Data.CharacterInfo != null)
        {
            m_szServerChrName.text = string.Format("[00ff00]Lv.{0} {1}", m_Data.CharacterInfo.Value.Lev, m_Data.CharacterInfo.Value.szName);
        }
        else
        {
            m_szServerChrName.text = string.Empty;
        }
        
        // An entropy outside the three handled values keeps 0, so text id 0 is requested.
        uint interText = 0;
        switch ((PacketDataDef.ESERVER_ENTROPY)m_Data.ServerList.Value.Entropy)
        {
            case PacketDataDef.ESERVER_ENTROPY.SERVER_ENTROPY_NORMAL:
                interText = (uint)EINTERFACE_TEXT_DEF.ITF_CHARACTER_SERVER_ENTROPY_NORMAL_TEXT;
                break;
            case PacketDataDef.ESERVER_ENTROPY.SERVER_ENTROPY_BUSY:
                interText = (uint)EINTERFACE_TEXT_DEF.ITF_CHARACTER_SERVER_ENTROPY_BUSY_TEXT;
                break;
            case PacketDataDef.ESERVER_ENTROPY.SERVER_ENTROPY_FULL:
                interText = (uint)EINTERFACE_TEXT_DEF.ITF_CHARACTER_SERVER_ENTROPY_FULL_TEXT;
                break;
        }
        m_szServerState.text = Global.DataMgr.GetInterFaceText(interText);

        // The flag is cleared before the automatic click, so that click happens once rather than
        // on every rebind of this reused cell.
        if (m_Data.m_bLastSelectServer)
        {
            m_Data.m_bLastSelectServer = false;
            OnBtnClick();
        }
    }

    public void OnBtnClick()
    {
        if (m_Data == null)
        {
            return;
        }

        CServerSelectWindow ServerSelectWindow = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        if(ServerSelectWindow !=null )
            ServerSelectWindow.BtnCheck(m_ServerSelectSprite, m_Data.ServerList);
    }
}
