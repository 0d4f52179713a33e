/*
 * Drives the login screen from the logo up to the server connection. InitWindow registers the
 * window, hides the logos, background, version label and login buttons, and finds the patch
 * component if there is one. Start then picks a path from the saved login scene type: the re-entry
 * types mostly skip the logo, while a fresh start plays it before InitGame either hands off to the
 * patch component or calls EnableLoginGUI. The login handlers take the LOGIN network lock, connect
 * and save the account type they used. Changing account runs through a confirm box, a change
 * request and a delayed logout that redraws the buttons through ResetUI.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class CLoginWindow : CWindow
{
    public enum ELOGO_TYPE
    {
        None = 0,
        Logo1 = 1,
        Logo2 = 2,
    }

    /// <summary>
    /// Picks which sequence Co_UpdateInput plays. InitWindow forces it to None when no patch
    /// component is found, so StartLogo then goes straight to InitGame.
    /// </summary>
    public ELOGO_TYPE m_LogoType;
    public GameObject m_WindowBack;
    public GameObject m_Back;
    public TweenColor m_Logo1;
    public TweenColor m_Logo1Back;
    public TweenColor m_Logo2;
    public TweenColor m_Logo2Back;
    public UILabel m_LabelVersion;
    public UILabel m_LabelInformation;
    public UILabel m_LabelLogin;
    public UILabel m_LabelChagneAccount;
    public GameObject m_ChangeAccount;



    /// <summary>
    /// May be set in the inspector or found by object name in InitWindow. Whether it is set decides
    /// if logos play, if the version label is filled and if InitGame starts patching.
    /// EnableWebNoticeGUI(true) destroys it and sets it to null.
    /// </summary>
    public CPatch m_Patch;
    public UISprite m_Down;
    public UILabel m_DownloadBarText;
    public UISlider m_DownloadBar;


    public GameObject m_Login;
    public GameObject m_OtherLogin;
    public UILabel m_LabelGuest;

    protected override void InitWindow()
    {
        // None always registers the window. The three re-entry types register it only while data
        // is not yet loaded, and any other type is not registered here.
        if (Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.None)
        {
            Global.WindowMgr.AddWindows(EWINDOW_ID.LoginWindow, this);
        }
        else if(Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.ChangeUserSite || Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.Logout || 
        Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.BackLogin)
        {
            if (Global.DataMgr.m_bIsLoad == false)
            {
                Global.WindowMgr.AddWindows(EWINDOW_ID.LoginWindow, this);
            }
        }


        // The tweens are turned off so nothing animates until Co_UpdateInput turns them on in its
        // own order.
        if(m_Logo1.enabled)
        {
            m_Logo1.enabled = false;
        }

        if(m_Logo1Back.enabled)
        {
            m_Logo1Back.enabled = false;
        }

        if(m_Logo2.enabled)
        {
            m_Logo2.enabled = false;
        }

        if(m_Logo2Back.enabled)
        {
            m_Logo2Back.enabled = false;
        }

        if (m_Back.activeSelf)
        {
            m_Back.SetActive(false);
        }

        if (m_Patch == null)
        {
            GameObject patch = GameObject.Find("PatchSystem");
            if (patch != null)
            {
                m_Patch = patch.GetComponent<CPatch>();
            }
        }

        if(m_Patch != null)
        {
            m_Patch.LoginWindow = this;
        }
        else
        {
            // With no patch component there is nothing to wait for, so the logo is skipped and
            // InitGame falls through to EnableLoginGUI.
            m_LogoType = ELOGO_TYPE.None;
        }

        m_Down.gameObject.SetActive(false);

        if (m_Patch != null)
        {
			// Stores not listed below keep the empty prefix and only log a warning.
			string builtIn = string.Empty;

			switch (Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
				builtIn = "G";
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
				builtIn = "O";
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_AMAZON:
				builtIn = "A";
				break;
			default:
				Debug.LogWarning("Out of Range");
				break;
			}

			// For example, the Google store with app version 1.5 and build number 42 gives "G
			// Ver-1.50_42", because the format always shows two decimals.
			m_LabelVersion.text = string.Format("{0} Ver-{1:0.00}_{2}", builtIn, m_Patch.m_AppVersion, BuildNumber.Version);
        }

        // The label stays hidden until ResetUI or EnableChangeUserSite shows it again.
        if(m_LabelVersion.gameObject.activeSelf)
        {
            m_LabelVersion.gameObject.SetActive(false);
        }

        m_LabelLogin.text = Global.DataMgr.GetPatchText(104);
        m_LabelChagneAccount.text = Global.DataMgr.GetPatchText(106);

        if (m_Login.gameObject.activeSelf)
        {
            m_Login.SetActive(false);
        }

        if(m_OtherLogin.gameObject.activeSelf)
        {
            m_OtherLogin.SetActive(false);            
        }

        // The depth stays at 0 during the logo and patch phases and goes up to 3 once the login
        // background is shown.
        Camera.main.depth = 0f;
    }

    protected override void Start()
    {
        StartLogo();
    }

    private void StartLogo()
    {
        // Each re-entry case returns before the logo switch. ChangeUserSite with data not yet
        // loaded breaks instead and goes through the logo like a fresh start.
        switch (Global.GameMgr.m_Option.LoginSceneType)
        {
            case ELOGIN_SCENE_TYPE.ChangeUserSite:
                if (Global.DataMgr.m_bIsLoad == true)
                {
                    m_Logo1Back.gameObject.SetActive(false);
                    m_Logo2Back.gameObject.SetActive(false);
                    EnableChangeUserSite(false);
                    return;
                }
                break;
            case ELOGIN_SCENE_TYPE.Logout:
                m_Logo1Back.gameObject.SetActive(false);
                m_Logo2Back.gameObject.SetActive(false);
                EnableLogout();
                return;
            case ELOGIN_SCENE_TYPE.BackLogin:
                m_Logo1Back.gameObject.SetActive(false);
                m_Logo2Back.gameObject.SetActive(false);
                // If the flag is already set, the UI is left as InitWindow put it. The flag is
                // cleared on both branches, so the next back-login takes the UI path.
                if (Global.GameMgr.IsBackLogin == false)
                {
                    ResetUI();

                    if (Global.GameMgr.IsBackLoginWebView)
                    {
                        EnableWebNoticeGUI(false);
                    }
                    else
                    {
                        OnLoginBtnClick();
                    }
                }
                Global.GameMgr.IsBackLogin = false;
                return;
        }
 
        // Both logo types go through the coroutine, and None starts the game at once.
        switch (m_LogoType)
        {
            case ELOGO_TYPE.None:
                m_Logo1Back.gameObject.SetActive(false);
                m_Logo2Back.gameObject.SetActive(false);
                InitGame();
                break;
            case ELOGO_TYPE.Logo1:
            case ELOGO_TYPE.Logo2:
                StartCoroutine("Co_UpdateInput");
                break;
        }
    }

    [Obfuscation(Exclude = true)]
    void OnDestroy()
    {
        // When this window is destroyed, the global account manager is released with it.
        Global.DestoryAccountManager();
    }

    /// <summary>
    /// Waits 3 seconds first. Logo1 plays only the second logo's tweens, while Logo2 plays the
    /// first logo, waits 1.5 seconds, then plays the second, each time waiting out the tween
    /// durations. For example, Logo2 with every tween lasting 1 second reaches InitGame after
    /// 3+1+1+1.5+1+1 = 8.5 seconds. Both cases end in InitGame.
    /// </summary>
    IEnumerator Co_UpdateInput() // Logo
    {
        //로고를 보여줌.
        yield return new WaitForSeconds(3.0f);

        switch (m_LogoType)
        {
            case ELOGO_TYPE.Logo1:
                m_Logo2.enabled = true;
                m_Logo2Back.enabled = true;  
                yield return new WaitForSeconds(m_Logo2.duration);
                m_Logo2Back.gameObject.SetActive(false);
                InitGame();
                break;
            case ELOGO_TYPE.Logo2:

                m_Logo1.enabled = true;
                m_Logo1Back.enabled = true;
                yield return new WaitForSeconds(m_Logo1.duration);
                m_Logo1.enabled = false;
                yield return new WaitForSeconds(m_Logo1Back.duration);
                m_Logo1Back.gameObject.SetActive(false);
                yield return new WaitForSeconds(1.5f);
                m_Logo2.enabled = true;
                m_Logo2Back.enabled = true;
                yield return new WaitForSeconds(m_Logo2.duration);
                m_Logo2.enabled = false;
                yield return new WaitForSeconds(m_Logo2Back.duration);
                m_Logo2Back.gameObject.SetActive(false);

                InitGame();
                break;
        }
    }

    /// <summary>
    /// With a patch component, patching takes over from here. Without one, the login UI and asset
    /// loading start at once.
    /// </summary>
    void InitGame()
    {
        if (m_Patch == null)
        {
            EnableLoginGUI();
            return;
        }

        m_Patch.ConnectPatch();
    }    

    /// <summary>
    /// bStart true opens the window as the start type and then destroys the patch component, even
    /// if the window could not be fetched. false, used by back-login, opens it as a notice and
    /// keeps the patch component.
    /// </summary>
    public void EnableWebNoticeGUI(bool bStart = true)
    {
        CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (window != null)
        {
            EWEB_TYPE eType = EWEB_TYPE.Start;
            if (bStart == false)
            {
                eType = EWEB_TYPE.Notice;
            }

            //임시
            if (Global.AssetBundleMgr.m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming)
            {
                window.Init(eType, Global.DataMgr.GetPatchText(200), "http://203.0.113.10:80/Test1/Android");
            }
            else
            {            
                // Every load type other than streaming asset bundles takes its address from the
                // game manager URL.
                window.Init(eType, Global.DataMgr.GetPatchText(200), Global.GameMgr.URL);
            }           
        }

        if (bStart)
        {
            Destroy(m_Patch);
            m_Patch = null;
        }
    }

    public void EnableLoginGUI()
    {
        // Only a fresh login resets the buttons here. The re-entry paths set up their own buttons.
        if(Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.None)
        {
            ResetUI();
        }
     
        // The waiting window stays up through all three loads and is closed only in the innermost
        // callback.
        Global.WindowMgr.WaitingWindow.SetActiveWindow(true);

        // Each load starts in the callback of the one before it: asset bundles, then data, then
        // object parts. So the field setup and the background only happen once all three have
        // finished.
        Global.AssetBundleMgr.PreloadAssetBundleSetDefault(
            () => {
                Global.DataMgr.LoadAsset(
                    () => {
                        Global.ObjectParts.LoadAllParts(() => {
                            Global.DestroyLoadCounter();

                            Global.GameMgr.CheckGuideComplete();

                            Global.FieldMgr.Init();
                            m_Back.SetActive(true);
                            Camera.main.depth = 3f;

                            Global.WindowMgr.WaitingWindow.SetActiveWindow(false);

                            // Passing true skips the guide check, field setup, background and
                            // camera inside EnableChangeUserSite, since they were just done above.
                            if (Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.ChangeUserSite)
                            {
                                EnableChangeUserSite(true);
                            }
                            else
                            {
                                if (Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.None)
                                {
                                    // The terms window is fetched only when no account type has
                                    // been saved yet.
                                    var cTOSWindow = Global.WindowMgr.GetDynamicWindow<CTOSWindow>(EWINDOW_ID.TOSWindow);
                                }
                            }

                        }
                        );
                    }
                    );

            }
            );
    }

    public void OnLoginBtnClick()
    {
        // Sends the button to the handler for the saved account type. An unsaved type goes to
        // Google in Korea and only logs an error elsewhere. Facebook and other types fall to the
        // error branch.
        EACCOUNT_TYPE accountType = Global.GameMgr.m_Option.AccountType;

        switch (accountType)
        {
            case EACCOUNT_TYPE.None:
                switch (Global.GameMgr.m_Locale)
                {
                    case ELOCALE.Korea:
                        OnGoogleLoginBtn();
                        break;
                    default:
                        Debug.LogError("Out of Range");
                        break;
                }
                break;
            case EACCOUNT_TYPE.Guest:
                OnGuestLoginBtn();
                break;
            case EACCOUNT_TYPE.Naver:
                OnNaverLoginBtn();
                break;
            case EACCOUNT_TYPE.Google:
                OnGoogleLoginBtn();
                break;
            default:
                Debug.LogError("Out of Range... " + Global.GameMgr.m_Option.AccountType);
                break;
        }
    }

    /// <summary>
    /// 3 puts the main camera over the login background, and 0 is the startup depth.
    /// </summary>
    public void SetMainCameraDepth(bool b)
    {
        if (b)
        {
            Camera.main.depth = 3;
        }
        else
        {
            Camera.main.depth = 0;
        }
    }

    public void OnGuestLoginBtn()
    {
        if(Global.GameMgr == null)
        {
            Debug.LogError("GameMgr == null");
            return;
        }

        // A LOGIN lock still held means a connect is already under way, so a second press does
        // nothing.
        if(Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == true)
        {
            return;
        }

        CServerSelectWindow serverSelectWindow = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        // If the server select window is already active, it is shown again instead of opening a
        // new connection.
        if (serverSelectWindow == null)
        {
            Global.WindowMgr.WaitingWindow.Play();
            // A new user id resets the saved account type, so it is made before the guest type is saved.
            Global.GameMgr.GetUserId();

            SConnectServerInfo serverIPAndport = Global.GameMgr.GetIPAndPort();
            // The lock is taken before Connect so that a press during the connect is turned away
            // by the check above.
            Global.NetworkMgr.NetLock(ENET_LOCK.LOGIN);
            Global.NetworkMgr.Connect((ushort)serverIPAndport.Port, serverIPAndport.Ip);


            // guest 계정 타입으로 셋팅
            if(Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.Guest)
            {
                Global.GameMgr.m_Option.SaveDataAccountType(EACCOUNT_TYPE.Guest);
            }
        }
        else
        {
            serverSelectWindow.SetActiveWindow(true);
        }
    }

    public void OnNaverLoginBtn()
    {
    }

    public void OnGoogleLoginBtn()
    {
        if (Global.AccountManager.Google == null)
        {
            Debug.LogError("Global.AccountManager.Google == null");
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == true)
        {
            return;
        }
        
        // The connect only happens inside the sign-in callback and only if the reply parses. A
        // failed parse just stops the waiting window.
        Global.AccountManager.Google.RequestGoogleSignInInit((jsonData) => {
            if(Global.AccountManager.GoogleParser(jsonData))
            {
                Global.WindowMgr.WaitingWindow.Play();
                SConnectServerInfo serverIPAndport = Global.GameMgr.GetIPAndPort();
                Global.NetworkMgr.NetLock(ENET_LOCK.LOGIN);
                Global.NetworkMgr.Connect((ushort)serverIPAndport.Port, serverIPAndport.Ip);

                // google 계정 타입으로 셋팅
                if(Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.Google)
                {
                    Global.GameMgr.m_Option.SaveDataAccountType(EACCOUNT_TYPE.Google);
                }
            }
            else
            {
                Global.WindowMgr.WaitingWindow.Stop();
            }
        });
    }

    /// <summary>
    /// true skips the guide check, field setup, background and camera depth, for callers that have
    /// already done them. Both login buttons are hidden because the change-site window takes over.
    /// </summary>
    public void EnableChangeUserSite(bool ApplicationQuit)
    {
        m_LabelVersion.gameObject.SetActive(true);
        m_Login.SetActive(false);
        m_OtherLogin.SetActive(false);

        if (ApplicationQuit == false)
        {
            Global.GameMgr.CheckGuideComplete();

            Global.FieldMgr.Init();
            m_Back.SetActive(true);
            Camera.main.depth = 3f;
        }
        CChangeUserSiteWindow window = Global.WindowMgr.GetDynamicWindow<CChangeUserSiteWindow>(EWINDOW_ID.ChangeUserSiteWindow);
        if (window == null)
        {
            Debug.LogError("Error");
            return;
        }
    }

    public void EnableLogout()
    {
        // TH and VI show the other login button with the guest label, and Korea shows the main
        // login button. Any other locale returns early, leaving the account manager uninitialised
        // and the background hidden.
        switch (Global.GameMgr.m_Locale)
        {
            case ELOCALE.TH:
            case ELOCALE.VI:
                m_Login.SetActive(false);
                m_OtherLogin.SetActive(true);
                m_LabelGuest.text = Global.DataMgr.GetPatchText(105);
                break;
            case ELOCALE.Korea:
                m_Login.SetActive(true);
                m_OtherLogin.SetActive(false);
                m_LabelLogin.text = Global.DataMgr.GetPatchText(104);
                break;
            default:
                Debug.LogError("Out of Range");
                return;
        }

        Global.AccountManager.Init();

        Global.GameMgr.CheckGuideComplete();
        Global.FieldMgr.Init();
        m_Back.SetActive(true);
        Camera.main.depth = 3f;
    }

    /// <summary>
    /// Shows the background and version label, resets the account manager, then picks the buttons
    /// from the saved account type. The Change Account button is only ever turned on here, and only
    /// for Google. For the other saved types it keeps whatever state it had.
    /// </summary>
    public void ResetUI()
    {
        if(m_Back.activeSelf == false)
        {
            m_Back.SetActive(true);
        }

        m_LabelVersion.gameObject.SetActive(true);

        Global.AccountManager.Init();

        EACCOUNT_TYPE accountType = Global.GameMgr.m_Option.AccountType;
        switch (accountType)
        {
            // With no saved account the button set depends on locale, and Change Account is
            // hidden.
            case EACCOUNT_TYPE.None:
                m_ChangeAccount.SetActive(false);
                switch(Global.GameMgr.m_Locale)
                {
                    case ELOCALE.TH:
                    case ELOCALE.VI:
                        m_Login.SetActive(false);
                        m_OtherLogin.SetActive(true);
                        m_LabelGuest.text = Global.DataMgr.GetPatchText(105);
                        break;
                    case ELOCALE.Korea:
                        m_Login.SetActive(true);
                        m_OtherLogin.SetActive(false);
                        m_LabelLogin.text = Global.DataMgr.GetPatchText(104);
                        break;
                    default:
                        Debug.LogWarning("Out of Range");
                        break;
                }
               
                break;
            case EACCOUNT_TYPE.Guest:
            case EACCOUNT_TYPE.Naver:
            case EACCOUNT_TYPE.Google:
            case EACCOUNT_TYPE.Facebook:
                m_OtherLogin.SetActive(false);
                m_Login.SetActive(true);                
                m_LabelLogin.text = Global.DataMgr.GetPatchText(104);

                if(Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.Google)
                {
                    m_ChangeAccount.SetActive(true);
                }
                break;
            default:
                Debug.LogError("Out of Range");
                return;
        }
    }

    public void OnChangeAccount()
    {
        // Only Google does anything here. Guest does nothing, and Facebook only logs a warning.
        switch (Global.GameMgr.m_Option.AccountType)
        {
            case EACCOUNT_TYPE.Guest:
                break;
            case EACCOUNT_TYPE.Google:
                // The change starts only after the player confirms. It then creates the Google
                // account manager and asks it to change account, with the waiting window up.
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12126), EMSG_BOX_STYLE.YES_NO, this,
                        (bResult) => {
                            if (bResult)
                            {
                                Global.WindowMgr.WaitingWindow.Play();
                                Global.AccountManager.Create(EACCOUNT_TYPE.Google);
                                Global.AccountManager.Google.RequestChangeAccount((jsonData) =>
                                {
                                    // Only the exact reply "OK" moves on to logout. Any other
                                    // reply stops the waiting window.
                                    if (jsonData == "OK")
                                    {
                                        StartCoroutine("Co_WaitLogOut");
                                    }
                                    else
                                    {
                                        Global.WindowMgr.WaitingWindow.Stop();
                                    }

                                });                            
                            }
                        });
                break;
            case EACCOUNT_TYPE.Facebook:
                Debug.LogWarning("FB Unsupport");
                break;
            default:
                Debug.LogError("Out of Range... " + Global.GameMgr.m_Option.AccountType);
                break;
        }
    }

    /// <summary>
    /// Waits 0.2 seconds before asking Google to log out. The waiting window closes as soon as the
    /// reply arrives, whatever it says.
    /// </summary>
    IEnumerator Co_WaitLogOut()
    {
        yield return new WaitForSeconds(0.2f);

        //원스토어/구글과 플레이창에서 아이디 연결끈는 부분(하드적으로는 해제 없음. 앱데이터를 지우면 상관없음)

        Global.AccountManager.Google.RequestLogOut((text) => {
            Global.WindowMgr.WaitingWindow.Stop();

            // Text that does not parse is kept at -1, so it counts as failure. Only an explicit
            // zero code counts as success.
            int iResult = -1;
            if (!int.TryParse(text, out iResult))
            {
                iResult = -1;
            }

            if(iResult == 0)
            {
                // On success the saved account type is cleared and the guide data is reset. If no
                // guide data exists, one is made under a key built from the server index, for
                // example "GD_3" for server 3. ResetUI then redraws the buttons.
                Global.GameMgr.m_Option.ClearAccountType(true);
                if (Global.GameMgr.m_GuideData != null)
                {
                    Global.GameMgr.m_GuideData.Reset();
                }
                else
                {
                    Global.GameMgr.m_GuideData = new CGuideData("GD_" + GlobalValue.ServerIdx.ToString());
                    Global.GameMgr.m_GuideData.Reset();
                }
                
                ResetUI();
            }
            else
            {
                // The interface text is used as a format with the code in place of {0}. For
                // example, a reply of "abc" shows -1.
                string errorText = string.Format(
                    Global.DataMgr.GetInterFaceText(12127),
                    iResult);
                Global.WindowMgr.CreateMsgBox(errorText, EMSG_BOX_STYLE.OK, this, null);
            }
        });
    }

    /// <summary>
    /// true opens the web window as the patch type on the game manager's DownView address. false
    /// closes the web view only if that window is active.
    /// </summary>
    public void SetPatch(bool bActive)
    {
        CWebNoticeWindow window = null;
        if (bActive)
        {
            window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
            if (window != null && bActive)
            {
                EWEB_TYPE eType = EWEB_TYPE.Patch;

                window.Init(eType, null, Global.GameMgr.DownView);
            }
        }
        else
        {
            window = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);

            if(window != null)
            {
                window.CloseWebView(false);
            }
        }
    }
}
