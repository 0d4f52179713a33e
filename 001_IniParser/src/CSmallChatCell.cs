/*
 * Shows one chat line in the small chat list, colouring the label by chat type, and asks the
 * active chat window to reset its scroll whenever the row is dragged.
 */
using UnityEngine;

public class CSmallChatCell : UIReuseScrollViewCell
{
    public UILabel m_CellText;

    CChatMsgData m_Data;
    
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CChatMsgData;

        // Encoding is off by default so that bracket codes in message text are not parsed by NGUI.
        // Only emoticon messages turn it back on.
        m_CellText.supportEncoding = false;

        // Types not listed set no colour, so they keep the colour last set on this reused label.
        switch (m_Data.m_ChatData.ChatType)
        {
            case ECHAT_TYPE.CHAT_MSG_TYPE_EMOTICON://Emoticons for Localchat
                m_CellText.color = NGUIText.ParseColor("ffffff");
                m_CellText.supportEncoding = true;
                break;
            case ECHAT_TYPE.ECHAT_TYPE_RACE:
                m_CellText.color = NGUIText.ParseColor("ff8c00");
                break;
            case ECHAT_TYPE.ECHAT_TYPE_WORLD:
                m_CellText.color = NGUIText.ParseColor("ff8c00");
                break;
            case ECHAT_TYPE.ECHAT_TYPE_PARTY:
                m_CellText.color = NGUIText.ParseColor("1DDB16");    	
                break;
            case ECHAT_TYPE.ECHAT_TYPE_GUILD:
                m_CellText.color = NGUIText.ParseColor("12eaff");   
                break;
            case ECHAT_TYPE.CHAT_MSG_TYPE_GM:
                m_CellText.color = NGUIText.ParseColor("8041D9");       
                break;
            case ECHAT_TYPE.ECHAT_TYPE_NOTICE:
                m_CellText.color = NGUIText.ParseColor("8a2be2");       
                break;           
        }

        m_CellText.text = m_Data.m_CellText;
    }

    //메시지 창 스크롤을 하면서 짤려버림. 다시 셋팅해줌
    void OnDrag(Vector2 delta)
    {
        CChatWindow chatwindow = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

        if (chatwindow != null)
        {
            chatwindow.SetScroll();
        }
    }

}
