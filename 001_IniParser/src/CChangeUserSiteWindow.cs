/*
 * Lets the player pick a different account site or go back to login. Choosing Naver records that
 * account type, exposed through AccountType, and locks ESC. Cancelling clears the saved login
 * scene type and destroys this window. It then shows the login window's back object and resets its
 * UI.
 */
using UnityEngine;

public class CChangeUserSiteWindow : CWindow
{
    EACCOUNT_TYPE m_AccountType;

    public EACCOUNT_TYPE AccountType
    {
        get { return m_AccountType; }
    }

    protected override void InitWindow()
    {
    }
    
    ///////////////네이버로그인/////////////
    public void OnNaverLogin()
    {
        Global.GameMgr.LockESC = true;
        m_AccountType = EACCOUNT_TYPE.Naver;
    }

    public void OnCancel()
    {
        Global.GameMgr.m_Option.SaveDataLoginSceneType(ELOGIN_SCENE_TYPE.None);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ChangeUserSiteWindow);
        // If no login window is active, only a warning is logged.
        CLoginWindow pLoginWindow = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
        if (pLoginWindow != null)
        {
            if (pLoginWindow.m_Back.activeSelf == false)
            {
                pLoginWindow.m_Back.SetActive(true);
            } 

			pLoginWindow.ResetUI ();
        }
        else
        {
            Debug.LogWarning("null");
        }
    }
}
