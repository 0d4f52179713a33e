using UnityEngine;

/// <summary>
/// One fading system message on screen.
/// </summary>
public class CSystemLabel : MonoBehaviour
{
    //보여질 Label GameOBject
    public GameObject m_SystemLabel;

    //SystemLabel이 끝났을 때 CSystemMsgWindow에 있는 LabelList에서 지워준다.
    public void CenterAddMesgOff()
    {
        // The window removes the label from its list when it is open. Without the window, this
        // object destroys itself.
        CSystemMsgWindow sysWindow = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
        if (sysWindow != null)
        {
            sysWindow.RemoveList(m_SystemLabel);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
