/*
 * A Unity MonoBehaviour that registers itself as Global.GameMgr and stays alive across scene
 * loads. Each frame it pumps Global.RecvParser and then Global.NetworkMgr before handling the
 * Escape key. It owns the client options and their backup, and it loads per-server guide, option
 * and cash-shop event files once a server index is known. GetUserId creates an id on first run and
 * flags guide data for reset, and LoadServerData applies that reset, so GetUserId must run first
 * for it to take effect. It also picks server addresses round-robin and tears the session down for
 * a return to the login scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

using UnityEngine;
using Util;

public class CGameManager : MonoBehaviour 
{
    public ELOCALE  m_Locale;
    public EPAYMENT_STORE m_StoreType;

    /// <summary>
    /// In dev mode this holds comma-separated "ip:port" entries, which GetIPAndPort splits and
    /// rotates through.
    /// </summary>
    public string m_Addr = "127.0.0.1:10100";
    /// <summary>
    /// Index of the last address handed out; -1 means none yet, which makes the next pick random.
    /// </summary>
    int m_AddrId = -1;
    public bool      m_DevServer = false;
    int m_AddrIdCnt = 0;

    public CFPS    m_FpsComponent;

    public bool    m_FPS = false;
    public bool    m_GameTextLocal = false;
    public bool    m_DebugWindow = false;
    public bool    m_DebugNGUI = false;
    public bool    m_FileLog = false; 
    /// <summary>
    /// Set while an exit dialog is pending so that further Escape presses do nothing; the dialog
    /// callbacks reset it.
    /// </summary>
    bool m_bExit = false;
    bool m_bLockESC = false;
    bool m_bIsBackLogin = false;
    bool m_bIsBackLoginWebView = false;

    string m_URL;
    string m_DownView;

    public SGameOption m_Option = new SGameOption();
    [HideInInspector]
    public SGameOption m_BackupOption;
    
    public CGameOption m_ServerOption;
    public CGuideData m_GuideData;
    public CCashShopEventData m_CashShopEventData;

    public CAdviceData m_AdviceData = new CAdviceData();
    
    public ulong m_UserIdx = 0;
    public string m_Token = string.Empty;
    public List<SConnectServerInfo> m_ConServerInfo;
    
    //background
    public bool m_RunInBackground = false;
    // Window Select
    EWINDOW_SELECT  m_WindowSelect = EWINDOW_SELECT.None;    

    public EWINDOW_SELECT WindowSelct
    {
        get { return m_WindowSelect; }
        set { m_WindowSelect = value; }
    }  

    /// <summary>
    /// Set by GetUserId when it creates a new user id; LoadServerData consumes it by resetting the
    /// loaded guide data once.
    /// </summary>
    bool m_bClearGuideData = false;

    public bool LockESC
    {
        set { m_bLockESC = value; }
    }

    public bool IsBackLogin
    {
        get { return m_bIsBackLogin; }
        set { m_bIsBackLogin = value; }
    }

    public bool IsBackLoginWebView
    {
        get { return m_bIsBackLoginWebView; }
    }
    
    public string DownView
    {
        get { return m_DownView; }
        set { m_DownView = value; }
    }

    public string URL
    {
        get { return m_URL; }
        set { m_URL = value; }
    }

    public void SaveBackupGameOption()
    {
        m_BackupOption = m_Option;
    }

    [System.Reflection.Obfuscation(Exclude = true)]   
    void Awake()
    {
        GlobalValue.InitCommonLayerMaskField();

        // Singleton rule: the first instance registers itself, and any later one destroys its own
        // GameObject and returns before touching options or managers.
        if (null == Global.GameMgr)
        {
            Global.GameMgr = this;
        }
        else
        {
            Destroy( gameObject); 
            return;
        }

        if (null == m_FpsComponent)
        {
            m_FpsComponent = GetComponent<CFPS>();
        }

        // Camera defaults are applied before LoadData so that saved values override them; the
        // backup is taken after loading.
        m_Option.CameraDefault();
        m_Option.LoadData();
        m_BackupOption = m_Option;

        m_AdviceData.LoadData();
                
        // Creates the GCM child only when none is registered.
        if (null == Global.GCM)
        {            
            GameObject objGCM = new GameObject("GCM");
            objGCM.AddComponent<CGCM>();
            objGCM.transform.parent = this.transform;
        }

        GlobalValue.Loacle = m_Locale;
        m_UserIdx = 0;

        AndroidKeyboardManager.Install();

        Global.IgawMgr.Start();
        Global.TnkAdMgr.Start();

        Global.DataMgr.LoadPatchTextList();
    }

    [System.Reflection.Obfuscation(Exclude = true)]   
    void Start()
    {
        m_Option.CheckSystem();

        Global.RecvParser.Init();

        // DontDestroyOnLoad keeps this manager alive across scene loads, along with the GCM child
        // parented to it in Awake.
        DontDestroyOnLoad(this);

        if (true == m_DebugNGUI)
        {
            Debug.LogWarning("--------------------------------------------------------------------");
            Debug.LogWarning("[CHECK..............Enable -> NGUI Debug Mode ................CHECK]");
            Debug.LogWarning("--------------------------------------------------------------------");
            
            gameObject.AddComponent<NGUIDebug>();
        }

        if (true == m_DebugWindow)
        {
            Debug.LogWarning("--------------------------------------------------------------------");
            Debug.LogWarning("[CHECK..............Enable -> Debug Window    ................CHECK]");
            Debug.LogWarning("--------------------------------------------------------------------");

            Global.WindowMgr.GetDynamicWindow<CDebugWindow>(EWINDOW_ID.DebugWindow);            
        }

        Global.IgawMgr.StartSession();
    }

    [System.Reflection.Obfuscation(Exclude = true)]   
    void OnApplicationQuit()
    {
        Global.NetworkMgr.Close();
        // Saving the block list here persists the blocks added during the session to
        // BlockList.txt.
        Global.FriendMgr.WriteBlockList();

        if (m_CashShopEventData != null)
        {
            m_CashShopEventData.Clear();
        }

        Global.DebugLog("OnApplicationQuit");

        Global.IgawMgr.Init();

        // 어플 종료 이글루 세 션종료
        Global.IgawMgr.EndSession();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Ends the IgawMgr session while the app is in the background and starts a new one when it
        // returns.
        if (pauseStatus == true)
        {
            Debug.Log("go to Background");
            Global.IgawMgr.EndSession();
        }
        else
        {
            Debug.Log("go to Foreground");
            Global.IgawMgr.StartSession();
        }
    }
    
    [System.Reflection.Obfuscation(Exclude = true)]   
    void Update()
    {
        // Incoming data is parsed before NetworkMgr updates each frame.
        Global.RecvParser.Update();
        Global.NetworkMgr.Update();

        if( null != m_FpsComponent )
        {
            // The FPS display is toggled only when its enabled state differs from m_FPS, so
            // setting the public m_FPS flag is enough to show or hide it.
            if( true == m_FPS && false == m_FpsComponent.enabled )
            {
                m_FpsComponent.ShowFps();
            }

            if( false == m_FPS && true == m_FpsComponent.enabled )
            {
                m_FpsComponent.HideFps();
            }
        }

        Global.SharedManager.Update();

        // Escape handling depends on whether game data has loaded. With data loaded it gives quit,
        // leave or menu behavior by scene; without it, a quit dialog built from patch text is
        // shown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (true == Global.DataMgr.m_bIsLoad)	
            {
                if (true == m_bLockESC)
                {
                    return;
                }

                if (true == m_bExit)
                {
                    return;
                }

                // Set before the dialog opens and cleared in its callback, whichever answer is
                // chosen.
                m_bExit = true;

                if( Application.loadedLevelName == EMAP.VILLAGE.ToString()
                    || Application.loadedLevelName == EMAP.CREATE.ToString() )
                {
                    CMsgBox box = Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(103), EMSG_BOX_STYLE.YES_NO, null, (bool bResult) =>
                    {
                        if (null != Global.WindowMgr.WaitingWindow)
                            Global.WindowMgr.WaitingWindow.SetDeflutDepth();

                        if (bResult)
                        {
                            AppliactionQuit();
                        }

                        m_bExit = false;
                    });

                    if (null != Global.WindowMgr.WaitingWindow)
                    {
                        // Puts the waiting window one depth below the message box so the box draws
                        // above it.
                        Global.WindowMgr.WaitingWindow.SetDepth(box.GetDepth() - 1);
                    }
                }
                else if (true == Global.InDungeonMgr.IsInDun)
                {
                    // Cleared at once in dungeons, because the leave dialog below never sets the
                    // pending-exit flag.
                    m_bExit = false;
                    if (true == Global.WindowMgr.PopDisplayStack(true))
                    {
                        string strMsg;
                        // The arena and other dungeons use different interface texts for the leave
                        // prompt.
                        if (true == Global.ArenaMgr.IsArena)
                        {
                            strMsg = Global.DataMgr.GetInterFaceText(743);
                        }
                        else
                        {
                            strMsg = Global.DataMgr.GetInterFaceText(744);
                        }

                        Global.WindowMgr.CreateMsgBox(strMsg, EMSG_BOX_STYLE.YES_NO, null, (bool bResult) =>
                        {
                            if (bResult)
                            {
                                // On Yes, arena and PvP states are torn down before IndunLogout;
                                // on No, the guide window is reactivated if guide data exists.
                                if (true == Global.ArenaMgr.IsArena)
                                {
                                    Global.ArenaMgr.DestroyState();
                                }

                                if (true == Global.PvpMgr.IsPvp)
                                {
                                    Global.PvpMgr.DestroyState();
                                }

                                Global.InDungeonMgr.IndunLogout();
                            }
                            else
                            {
                                if (m_GuideData != null)
                                {
                                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow);
                                }
                            }
                        });
                    }
                }
                else
                {
                    if (true == Global.WindowMgr.IsActiveWindow(EWINDOW_ID.REWARD_POPUP))
                    {

                    }
                    else
                    {
                        // A nonzero ScreenModeIdex is left first. Escape returns to mode 0,
                        // restores the base windows, disables FXAA on the main camera and
                        // reapplies the zoom option.
                        if (0 != Global.WindowMgr.ScreenModeIdex)
                        {
                            Global.WindowMgr.SetScreenShotMode(0);
                            Global.WindowMgr.ShowBaseWindow();

                            CFXAA fxaa = Camera.main.gameObject.GetComponent<CFXAA>();
                            if (fxaa != null)
                            {
                                fxaa.enabled = false;
                            }

                            Global.CurrentCamera.SetZoomOption();
                        }
                        else
                        {                         
                            // In quick battle mode, Escape toggles that UI mode. Otherwise it
                            // opens the system menu, or destroys it if it is already active.
                            if(true == CSystemMenuWindow.s_bQuickBattleMode)
                            {
                                CSystemMenuWindow.SetOnOffQuickBattleUIMode();   
                            }
                            else
                            {
                                if (true == Global.WindowMgr.PopDisplayStack(true))
                                {

                                    if (false == Global.WindowMgr.GetActiveWindow<CSystemMenuWindow>(EWINDOW_ID.SystemMenuWindow))
                                    {
                                        Global.WindowMgr.GetDynamicWindow<CSystemMenuWindow>(EWINDOW_ID.SystemMenuWindow);                            
                                    }                                 
                                    else
                                    {
                                        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SystemMenuWindow);
                                    }                                  
                                }                               
                            }
                        }

                        m_bExit = false;
                    }
                }
            }
            else
            {
                if (true == m_bExit)
                {
                    return;
                }

                // An open web notice is closed and hidden while the quit dialog shows; bWeb
                // records this so that answering No reopens it.
                bool bWeb = false;
                CWebNoticeWindow web = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
                if (web != null && web.IsActive())
                {
                    bWeb = true;
                    web.CloseWebView(false);
                    web.SetActiveWindow(false);
                }

                //patch
                m_bExit = true;
                CMsgBox box = Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetPatchText(103), EMSG_BOX_STYLE.YES_NO, null, (bool bResult) =>{
                    m_bExit = false;

                    if (bResult)
                    {
                        AppliactionQuit();
                    }
                    else if (bWeb == true)
                    {
                        CWebNoticeWindow web2 = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(
                            EWINDOW_ID.WebNoticeWindow);
                        if (web2 != null)
                        {
                            web2.ShowWebView();
                            web2.SetActiveWindow(true);
                        }
                    }
                });

                // The Yes and No labels come from patch text, as does the message, because this
                // branch runs before DataMgr reports its data loaded.
                CButtonControl button = box.m_YesButton.GetComponent<CButtonControl>();
                if (null != button)
                    button.SetText(Global.DataMgr.GetPatchText(138));
                button = box.m_NoButton.GetComponent<CButtonControl>();
                if (null != button)
                    button.SetText(Global.DataMgr.GetPatchText(139));
            }
        }
    }

    public void AppliactionQuit()
    {
        Application.Quit();

        Application.Quit();
    }

    public void StartLoadLevel()
    {
        // Field id 1 keeps its background music playing across the load, while sound effects
        // always stop.
        if (1 != Global.SceneMgr.CurrentFieldID)
        {
            Global.SoundAction.StopBGM();
        }

        Global.SoundAction.StopSFX();

        if (null != Global.HERO)
            Global.HERO.LoadLevelClear();

        Global.WindowMgr.OpenLoadingWindow(true);
    }

    public string GetUserId()
    {
        // config.txt holds the user id, and a null read means none is stored yet.
        CConfigFile file = new CConfigFile("config.txt");
        string userId = file.ReadStringFromFile();

        if (userId == null)
        {
            // A new GUID becomes the id and is saved. First-run state is then reset: guide data is
            // flagged for clearing, advice and cash-event data are reset, and the GCM, account
            // type and registration id options are saved.
            userId = Guid.NewGuid().ToString();

            file.WriteStringToFile(userId);

            m_bClearGuideData = true;
            AdviceReset();
            CashEventReset();

            m_Option.SaveDataUseGCM(true, false);
            m_Option.SaveDataAccountType(EACCOUNT_TYPE.None, false);
            m_Option.SaveDataUseGCMRegID(null, true);
        }

        return userId;
    }

    public void ClearUserId()
    {
        CConfigFile file = new CConfigFile("config.txt");
        file.DeleteFile();
    }

    public void SetIPAndPort(List<SConnectServerInfo> ConnList)
    {
        m_ConServerInfo = ConnList;
    }

    /// <summary>
    /// Returns the next server address in round-robin order. Dev mode parses m_Addr; otherwise it
    /// reads m_ConServerInfo, which SetIPAndPort must have filled first.
    /// </summary>
    public SConnectServerInfo GetIPAndPort()
    {
        if( true == m_DevServer )
        {
            string[] addrs = m_Addr.Split(',');
            m_AddrIdCnt = addrs.Length;

            // Integer Random.Range excludes its upper bound, so the first pick lies between 0 and
            // count-2, or is 0 when there is one entry. Later calls advance the index: for
            // example, index 2 of 3 wraps to (2+1)%3 = 0.
            if( m_AddrId < 0)
                m_AddrId = UnityEngine.Random.Range(0, m_AddrIdCnt-1);

            else m_AddrId = (m_AddrId + 1) % m_AddrIdCnt;

            // Each entry must read "ip:port". The second colon-separated part is parsed as the
            // port, and int.Parse throws on a non-number.
            var len = addrs[m_AddrId].Split(':');

            SConnectServerInfo Info;        
            Info.Ip = len[0];
            Info.Port = int.Parse(len[1]);

            return Info;
        }
        else
        {
            m_AddrIdCnt = m_ConServerInfo.Count;

            if (m_AddrId < 0)
                m_AddrId = UnityEngine.Random.Range(0, m_AddrIdCnt - 1);

            else m_AddrId = (m_AddrId + 1) % m_AddrIdCnt;

            return m_ConServerInfo[m_AddrId];
        }
    }

    public int GetIPAndPortCnt()
    {
        // Gives the count set by the most recent GetIPAndPort call, or 0 before any call.
        return m_AddrIdCnt;
    }

    [ContextMenu("AdviceReset")]
    public void AdviceReset()
    {
        // Creates and loads the advice data if it is missing, then resets it.
        if( null == m_AdviceData )
        {
            m_AdviceData = new CAdviceData();
            m_AdviceData.LoadData();
        }

        m_AdviceData.ReSet();
    }

    public void LoadServerData(ulong ServerIdx)
    {
        // Per-server files are named by a prefix plus the server index; server 5, for example,
        // uses "GD_5", "GO_5" and "CashEvent_5".
        GlobalValue.ServerIdx = ServerIdx;

        m_GuideData = new CGuideData("GD_" + ServerIdx.ToString());
        m_GuideData.LoadData();

        // Applies the one-time guide reset flagged by GetUserId after the file loads, overwriting
        // the saved progress.
        if( true == m_bClearGuideData )
        {
            m_bClearGuideData = false;
            m_GuideData.Reset();            
        }

        m_ServerOption = new CGameOption("GO_" + ServerIdx.ToString() );
        m_ServerOption.LoadData();

        m_CashShopEventData = new CCashShopEventData("CashEvent_" + ServerIdx.ToString());
        m_CashShopEventData.LoadData();
    }

    [ContextMenu("AccountIDReset")]
    public void AccountIDReset()
    {
        PlayerPrefs.SetInt("AccountType", -1);
    }   

    [ContextMenu("GuideReset")]
    public void GuideReset()
    {
        if( null == m_GuideData )
        {
            // With no guide data and GlobalValue.ServerIdx at ulong.MaxValue, no file name can be
            // built, so it logs a warning and stops.
            if( ulong.MaxValue == GlobalValue.ServerIdx )
            {
                Debug.LogWarning("Check System");
                return;
            }

            m_GuideData = new CGuideData("GD_" + GlobalValue.ServerIdx.ToString() );
        }

        m_GuideData.Reset();

        if (null != Global.WindowMgr)
        {
            CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            if (null != guideWindow)
            {
                guideWindow.Reset();
            }
        }
    }

    [ContextMenu("CashEventReset")]
    public void CashEventReset()
    {
        if (m_CashShopEventData != null)
        {
            m_CashShopEventData.Reset();
        }
    }

    public void CheckGuideComplete()
    {
        // Once the guide is complete, the data is dropped; a later GuideReset then recreates it
        // from the server index.
        if(null != m_GuideData && true == m_GuideData.GuideComplete )
        {
            m_GuideData = null;
        }
    }

    public void BackToLogin( bool IsBackLoginWebView = true )
    {
        m_bIsBackLoginWebView = IsBackLoginWebView;

        // The network connection is deleted before any manager state is reset. The login scene is
        // loaded only at the end, after the hero object is removed and the map, system message and
        // guide windows are closed and all windows are hidden.
        Global.NetworkMgr.Delete();
        m_bIsBackLogin = true;   

        Global.SelectMgr.IsExitSelect = true;

        // cleaer
        Global.ChatMgr.Init();
        Global.InDungeonMgr.Reset();
        Global.CashShopMgr.Init();

        Global.IgawMgr.Init();

        Global.GameMgr.m_Option.SaveDataLoginSceneType(ELOGIN_SCENE_TYPE.BackLogin, false);

        if (null != Global.HERO)
            Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());

        CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (null != mapWindow)
            mapWindow.Close(true);

        CSystemMsgWindow systemMsgWindow = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
        if (null != systemMsgWindow)
            systemMsgWindow.Clear();

        CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if( null != guideWindow )
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuideWindow);
        }

        Global.WindowMgr.HideWindowAll();

        Global.AssetBundleMgr.ClearLoadType();

        Global.SelectMgr.DeleteModel();

        Global.SceneMgr.LoadLoginScene();
    }

    #region window key event

    public void SetTimeOut(string data)
    {
        // The data argument is ignored; the call only stops the screen from sleeping.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    #endregion
}
