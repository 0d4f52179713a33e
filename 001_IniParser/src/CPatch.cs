/*
 * Fetches a patch list (an INI text, optionally zipped) from a server or from local streaming
 * assets, parses it into SPatchFileData, and uses it to gate startup. The gates are a maintenance
 * notice, a minimum app version and the game-server address list. After them it either registers
 * every listed bundle for streaming or downloads the uncached ones into Unity's cache one at a
 * time. Start runs InitData to build the URLs; an outside call to ConnectPatch starts
 * GetPatchFile, which parses the list and hands off to CheckPatchFiles. In patch mode,
 * CheckCacheVersion builds m_ListDownloadFile, and StartDownload drives Co_Download, which reads
 * m_nCurDownloadCnt and m_bStartDownload while onCompleteDownloadFile advances them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

using ICSharpCode.SharpZipLib.Zip;

using IniParser;
using IniParser.Model;
using IniParser.Parser;
using System.Reflection;


    /// <summary>
    /// Parse changes this struct in place, so CPatch keeps it in a field and calls Parse on that
    /// field rather than on a copy.
    /// </summary>
    [Serializable]
public struct SPatchFileData
{
    /// <summary>
    /// Set when the Notice/Inspection value is greater than zero; CheckPatchFiles then blocks
    /// startup unless m_InspectionPass is set.
    /// </summary>
    public bool m_Inspection;
    public string m_InspectionMsg;

    public string m_NoticUrl;
    public string m_DownViewUrl;

    /// <summary>
    /// Left at 0 until a list is parsed (Awake sets it), and CheckAppVersion treats 0 as a failed
    /// check.
    /// </summary>
    public float m_ServerAppVersion;
    /// <summary>
    /// Always two entries: index 0 is opened for the Apple store and index 1 for the Google store.
    /// </summary>
    public string[] m_AppURL;



    /// <summary>
    /// 파일 내용
    /// </summary>
    public List<SPatchData> m_ListPatchFile;

    public ECONNECT_PATCH_SERVER_TYPE m_ConServerGameType;

    /// <summary>
    /// Holds only the "Connect Server" entries whose value is 0; it is handed to the game manager
    /// after all checks pass.
    /// </summary>
    public List<SConnectServerInfo> m_ConServerInfo;


    /// <summary>
    /// Expects the sections Notice, App Version, App URL, Patch Path, Connect Server and Patch
    /// List. int.Parse and float.Parse throw on a non-numeric value, so a malformed list stops
    /// Parse partway through and leaves the fields already assigned.
    /// </summary>
    public void Parse(string text)
    {
        IniDataParser parser = new IniDataParser();
        IniData data = parser.Parse(text);

        // For example, Inspection=1 gives true; 0 or a negative number gives false.
        int Inspection = int.Parse(data["Notice"]["Inspection"]);

        if(Inspection > 0)
            m_Inspection = true;
        else
            m_Inspection = false;

        m_InspectionMsg = data["Notice"]["Msg"];

        m_NoticUrl = data["Notice"]["Url"];
        m_DownViewUrl = data["Notice"]["DownView"];

        // Passes the notice and download-view addresses to the game manager as soon as they are
        // read, when one exists.
        if (Global.GameMgr != null)
        {
            Global.GameMgr.URL = m_NoticUrl;
            Global.GameMgr.DownView = m_DownViewUrl;
        }

        // InvariantCulture makes "1.5" parse as one and a half even on devices whose locale uses a
        // comma as the decimal separator.
        m_ServerAppVersion = float.Parse(data["App Version"]["Ver"], CultureInfo.InvariantCulture);
        m_AppURL = new string[2];
        m_AppURL[0] = data["App URL"]["0"];     // apple
        m_AppURL[1] = data["App URL"]["1"];    // play store

        m_ConServerGameType = (ECONNECT_PATCH_SERVER_TYPE)GlobalUtill.ConvertToEnum<ECONNECT_PATCH_SERVER_TYPE>(data["Patch Path"]["Cur"]);

        #region 접속 서버 정보 설정
        // The list is reused and cleared, so parsing again on a retry or for a later zip entry
        // replaces the earlier servers instead of appending to them.
        if (m_ConServerInfo == null)
        {
            m_ConServerInfo = new List<SConnectServerInfo>();
        }
        else
        {
            m_ConServerInfo.Clear();
        }

        // Each key is "host:port" and its value is a flag. ToDictionary throws if two keys in the
        // section share a name.
        Dictionary<string, KeyData>.Enumerator Seter = data["Connect Server"].ToDictionary(k => k.KeyName).GetEnumerator();
        while (Seter.MoveNext())
        {
            // For example, "host:7000=0" adds host with port 7000, while any nonzero value skips
            // that entry.
            int bupass = int.Parse(Seter.Current.Value.Value);

            if (bupass == 0)
            {
                string[] split = Seter.Current.Value.KeyName.Split(':');
                SConnectServerInfo conserver;
                conserver.Ip = split[0];
                // A key without a colon leaves split with one element, so this index throws.
                conserver.Port = int.Parse(split[1]);
                m_ConServerInfo.Add(conserver);
            }


        }
        #endregion

        #region 패치 파일 리스트 생성

        if (m_ListPatchFile == null)
        {
            m_ListPatchFile = new List<SPatchData>();
        }
        else
        {
            m_ListPatchFile.Clear();

        }

        // Each key is "flag:path" and its value is the version; "1:ui/main=3" gives IsBundle true,
        // FilePath "ui/main" and version 3. Only the text between the first and second colon
        // becomes the path.
        Dictionary<string, KeyData>.Enumerator seter = data["Patch List"].ToDictionary(k => k.KeyName).GetEnumerator();

        while (seter.MoveNext())
        {
            SPatchData info;

            string[] split = seter.Current.Value.KeyName.Split(':');
            // Only a flag of exactly 1 marks a bundle set; any other integer registers a single
            // bundle.
            if (int.Parse(split[0]) == 1)
			{
                info.IsBundle = true;
			}
            else
            {
                info.IsBundle = false;
            }           
            info.FilePath = split[1];
            info.version = int.Parse(seter.Current.Value.Value);

            m_ListPatchFile.Add(info);
        }
        #endregion
    }

}

public class CPatch : MonoBehaviour
{
    public string m_URL;
    /// <summary>
    /// Address of PatchList.txt or PatchList.zip, chosen by m_PatchListZip and set by InitData.
    /// </summary>
    private string m_URLPatchListFile;
    /// <summary>
    /// Base for every file download. CheckCacheVersion and Co_DownloadCache both append FilePath to
    /// it, and the resulting string is the cache key, so both must build it the same way.
    /// </summary>
    private string m_URLDownload;

    /// <summary>
    /// Its enum name becomes a folder segment in every URL InitData builds.
    /// </summary>
    public ECONNECT_PATCH_SERVER_TYPE m_ConnectPatchServerType;

    /// <summary>
    /// 인증 통과 여부
    /// </summary>
    public bool m_InspectionPass;

    public SPatchFileData m_PatchFileData;

    /// <summary>
    /// True selects the remote patch server with cached bundles; false selects local streaming
    /// assets with no cache check.
    /// </summary>
    public bool m_Patch;

    // m_PatchList.zip 파일 여부, 
    // true : .zip 파일 확장자명
    // false : .txt 파일 확장자명
    public bool m_PatchListZip;

    /// <summary>
    /// 패치로 잡아야할 App 버전.
    /// </summary>
    public float m_AppVersion;

    public bool m_DebugInfo;

	public delegate void DelegateEndPatch(bool Sucess);

	/// <summary>
	/// When assigned, it receives the fetch result and the waiting window is left for it to close.
	/// </summary>
	public DelegateEndPatch m_DelegateEndPatch;

    /// <summary>
    /// 패치 파일 리스트
    /// 다운로드 할 파일 리스트
    /// </summary>
    private List<SPatchData>    m_ListDownloadFile;

    // 로그인 윈도우
    private CLoginWindow m_LoginWindow;

    /// <summary>
    /// Must be set before a patch-mode check runs, because CheckPatchFiles and the download methods
    /// use it without a null test.
    /// </summary>
    public CLoginWindow LoginWindow
    {
        set { m_LoginWindow = value; }
    }

    /// <summary>
    /// Zeroing the server version makes CheckAppVersion fail until a patch list has actually been
    /// parsed.
    /// </summary>
    [ObfuscationAttribute(Exclude = true)]
    void Awake()
    {
        m_PatchFileData.m_ServerAppVersion = 0;
    }

    /// <summary>
    /// When the game manager already has a login scene type and data is loaded, the component
    /// destroys itself without building URLs.
    /// </summary>
    [ObfuscationAttribute(Exclude = true)]
    void Start()
    {
        if (Global.GameMgr != null && Global.GameMgr.m_Option.LoginSceneType != ELOGIN_SCENE_TYPE.None  && Global.DataMgr.m_bIsLoad)
        {
            Destroy(gameObject);
            return;
        }

        InitData();

        GlobalValue.AppVersion = m_AppVersion;
    }

    /// <summary>
    /// Builds the base address first and then the platform-specific URLs. Each early return leaves
    /// m_URLPatchListFile and m_URLDownload unset.
    /// </summary>
    void InitData()
    {
        string url = string.Empty;

        if (m_Patch)
        {

            // 패치 서버
            // 절대 경로로!
            if (GlobalValue.ResurceLoadType != ERESOURCE_LOAD_TYPE.AssetBundleCache)
            {
                Debug.LogError("Patch System -> ERESOURCE_LOAD_TYPE.AssetBundleStreaming");
                return;
            }

            // Only the three Korea locales set a base in patch mode; other locales keep an empty
            // base.
            switch (GlobalValue.Loacle)
            {
                case ELOCALE.Korea_Test:
                {
                    url = "https://dev.patch-host.example/patch/client";
                }
                break;

                case ELOCALE.Korea:
                case ELOCALE.Korea_ELVELIA:
                {
                    url = "https://res.patch-host.example/client";
                }
                break;
            }
        }
        else
        {
            switch (GlobalValue.Loacle)
            {
                case ELOCALE.Korea_Test:
                case ELOCALE.Korea:
                case ELOCALE.Korea_ELVELIA:
                case ELOCALE.TH:
                case ELOCALE.VI:
                {
                    switch (GlobalValue.ResurceLoadType)
                    {
                        case ERESOURCE_LOAD_TYPE.AssetBundleStreaming:
                        {
                            switch (Application.platform)
                            {
                                case RuntimePlatform.WindowsEditor:
                                case RuntimePlatform.OSXEditor:
                                case RuntimePlatform.WindowsPlayer:
                                {
                                    url = string.Format("file://{0}", Application.streamingAssetsPath);
                                }
                                break;

                                case RuntimePlatform.Android:
                                {
                                    url = Application.streamingAssetsPath;
                                }
                                break;

                                case RuntimePlatform.IPhonePlayer:
                                {
                                    url = string.Format("file://{0}/..", Application.dataPath);
                                }
                                break;

                                case RuntimePlatform.OSXPlayer:
                                    break;
                            }
                        }
                        break;

                        case ERESOURCE_LOAD_TYPE.AssetBundleCache:
                        {
                            Debug.LogError("AssetBundleCache & m_Patch");
                        }
                        break;

                        // Any other load type turns patching off, so no URLs are built.
                        default:
                            // 사용안함
                            Debug.LogWarning("PatchSystem : Disable");
                            return;
                    }
                }
                break;

                default:
                    Debug.LogError("Out of Range patch loadtype");
                    return;
            }
        }

        string extension;

        if (m_PatchListZip)
        {
            extension = ".zip";
        }
        else
        {
            extension = ".txt";
        }

        string ServerTypeString = m_ConnectPatchServerType.ToString();

        // With base B and server type T on Android, this gives B/T/Android/PatchList.zip plus
        // B/T/Android/down. OSXEditor follows the iPhone layout and WindowsEditor follows the
        // Android one, and every other platform returns.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                {
                    m_URL = string.Format("{0}/{1}/Iphone", url, ServerTypeString);
                    m_URLPatchListFile = string.Format("{0}/{1}/IPhone/PatchList{2}", url, ServerTypeString, extension);
                    m_URLDownload = string.Format("{0}/{1}/Iphone/down", url, ServerTypeString);
                }
                break;

            case RuntimePlatform.Android:
            case RuntimePlatform.WindowsEditor:
                {
                    m_URL = string.Format("{0}/{1}/Android", url, ServerTypeString);
                    m_URLPatchListFile = string.Format("{0}/{1}/Android/PatchList{2}", url, ServerTypeString, extension);
                    m_URLDownload = string.Format("{0}/{1}/Android/down", url, ServerTypeString);
                }
                break;

            default:
                Debug.LogError("Out of Range... platform");
                return;
        }

        // 테스트 중일때
        if (!m_Patch)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXEditor:
                    {
                        m_URLDownload =  url + "/Iphone";
                        m_URLPatchListFile =  string.Format("{0}/Iphone/00 Server/{1}/PatchList{2}", url, ServerTypeString, extension);
                    }
                    break;

                case RuntimePlatform.Android:
                case RuntimePlatform.WindowsEditor:
                    {
                        m_URLDownload =  url + "/Android";
                        m_URLPatchListFile =  string.Format("{0}/Android/00 Server/{1}/PatchList{2}", url, ServerTypeString, extension);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 패치 파일 리스트 가져옴.
    /// </summary>
    public void ConnectPatch()
    {
        if (m_Patch)
        {
            StartCoroutine(GetPatchFile(CheckPatchFiles));
        }
        else
        {
            StartCoroutine(GetPatchFile(CheckPatchFiles));
        }
    }

    /// <summary>
    /// Shows the waiting window, polls the request once per frame, parses the list, and then calls
    /// FinishPatchFile with the outcome.
    /// </summary>
    IEnumerator GetPatchFile(Action<bool> FinishPatchFile)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        WWW Connect = new WWW(m_URLPatchListFile);
        while (!Connect.isDone)
        {
            yield return true;
        }

        if (Connect.error != null)
        {
            Debug.LogWarning("WWW download had an error:" + Connect.error + ":" + m_URLPatchListFile);
            FinishPatchFile(false);
        }
        else
        {
            if (m_PatchListZip)
            {
                byte[] data = Connect.bytes;

                using (MemoryStream fileStream = new MemoryStream(data))
                using (ZipInputStream zipStream = new ZipInputStream(fileStream))
                {
                    ZipEntry entry;

                    while ((entry = zipStream.GetNextEntry()) != null)
                    {
                        // Path.GetFileName returns an empty string for directory entries, so only
                        // file entries are parsed. Each parsed entry replaces the data from the
                        // one before, so the last file in the archive wins.
                        string entryName = Path.GetFileName(entry.Name);

                        if (entryName != string.Empty)
                        {
                            using (MemoryStream outputStream = new MemoryStream())
                            {
                                // The buffer is sized from zipStream.Length and filled by repeated
                                // Read calls, because a single Read may return fewer bytes than
                                // requested.
                                byte[] bTemp = new byte[zipStream.Length];

                                int offset = 0;
                                int read;
                                while (offset < bTemp.Length && (read = zipStream.Read(bTemp, offset, bTemp.Length - offset)) > 0)
                                {
                                    offset += read;
                                }

                                outputStream.Write(bTemp, 0, bTemp.Length);

                                outputStream.Position = 0;

                                using (StreamReader reader = new StreamReader(outputStream, new UTF8Encoding()))
                                {
                                    string fileData = reader.ReadToEnd();

                                    m_PatchFileData.Parse(fileData);
                                }
                            }
                        }

                    }

                }
            }
            else
            {
                m_PatchFileData.Parse(Connect.text);
            }

            // The continuation runs before the delegate and waiting-window handling below, so
            // message boxes it opens appear while the waiting window may still be showing.
            FinishPatchFile(true);
        }

		// With no delegate assigned, the waiting window is stopped here; otherwise the delegate
		// gets the same success flag the continuation received.
		if(m_DelegateEndPatch != null)
		{
			if(Connect.error != null)
				m_DelegateEndPatch(false);
			else
				m_DelegateEndPatch(true);
		}
		else
			Global.WindowMgr.WaitingWindow.Stop(0f);

        Connect.Dispose();
        Connect = null;
    }


    /// <summary>
    /// Runs the checks in a fixed order: fetch failure, maintenance, app version, server list, and
    /// then either cache checking or streaming registration. Each failing check shows a box and
    /// returns, so the later steps run only when every check passes.
    /// </summary>
    void CheckPatchFiles(bool Connect)
    {
        // 패치 파일 리스트 가져오기 실패
        if (!Connect)
        {
            // Pressing OK calls ConnectPatch again, so a failing fetch repeats for as long as the
            // user keeps confirming.
            CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetPatchText(10002), EMSG_BOX_STYLE.OK, null, delegate(bool bResult)
            {
                ConnectPatch();
            });

            CButtonControl ButtonControl = msgBox.m_OkButton.GetComponent<CButtonControl>();
            if (ButtonControl != null)
            {
                ButtonControl.SetText(Global.DataMgr.GetPatchText(138));
            }
            return;
        }

        // 인증 실패
        if (m_PatchFileData.m_Inspection && !m_InspectionPass)
        {

            // The INI message holds the two characters backslash and n; they become real line
            // breaks, so "A\nB" shows on two lines.
            string replaceText = m_PatchFileData.m_InspectionMsg.Replace(@"\n", "\n");

            CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(replaceText, EMSG_BOX_STYLE.OK, null, delegate(bool bResult)
            {
                Global.GameMgr.AppliactionQuit();
            });

            CButtonControl ButtonControl = msgBox.m_OkButton.GetComponent<CButtonControl>();
            if (ButtonControl != null)
            {
                ButtonControl.SetText(Global.DataMgr.GetPatchText(138));
            }
            return;
        }

        // 버전이 낮음.
        if (!CheckAppVersion())
        {
            // 애플이 아니면 팝업 띄우고 앱 종료
			if(Global.GameMgr.m_StoreType != EPAYMENT_STORE.EPAYMENT_STORE_APPLE)
			{
				// On non-Apple stores either answer ends with quitting; a positive answer first
				// opens the store URL that matches the store type.
				CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetPatchText(9999), EMSG_BOX_STYLE.OK, null, delegate(bool bResult)
				{
					if (bResult)
					{
						switch (Global.GameMgr.m_StoreType)
						{
						case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
							Application.OpenURL(m_PatchFileData.m_AppURL[0]);
							break;
						case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
							Application.OpenURL(m_PatchFileData.m_AppURL[1]);
							break;
							case EPAYMENT_STORE.EPAYMENT_STORE_DAUM:
							// The Daum store only logs the first URL and then quits like the
							// others.
							Debug.Log(m_PatchFileData.m_AppURL[0]);
							break;
						default:
							Debug.LogError("Out of Range... storeType");
							break;
						}

						// 앱 종료
						Global.GameMgr.AppliactionQuit();
					}
					else
					{
						// 앱 종료
						Global.GameMgr.AppliactionQuit();
					}
				} );	//message box event

				CButtonControl ButtonControl = msgBox.m_OkButton.GetComponent<CButtonControl>();
				if (ButtonControl != null)
				{
					ButtonControl.SetText(Global.DataMgr.GetPatchText(140));
				}
			}
			else
			{
				string text9999 = Global.DataMgr.GetPatchText(9999);
				string text9994 = Global.DataMgr.GetPatchText(9994);
				string text9993 = Global.DataMgr.GetPatchText(9993);

				// On Apple, a positive answer opens the App Store page without quitting. A
				// negative answer opens a second box that either opens the notice page, whose
				// address comes from patch text 9995, or quits.
				Global.WindowMgr.CreateMsgBoxCustom(text9999, text9994, text9993, (bool bResult) =>
					{
                        if (bResult)
                        {
                            // 스토어로 이동
                            Application.OpenURL(m_PatchFileData.m_AppURL[0]);
                        }
                        else
						{
							string text9998 = Global.DataMgr.GetPatchText(9998);
							string text9997 = Global.DataMgr.GetPatchText(9997);
							string text9996 = Global.DataMgr.GetPatchText(9996);

							Global.WindowMgr.CreateMsgBoxCustom(text9998, text9997, text9996, (bool bResult2) =>
							{
                                if(bResult2)
                                {
                                    // 공지사항
                                    Application.OpenURL(Global.DataMgr.GetPatchText(9995));
                                }
                                else
								{
									Global.GameMgr.AppliactionQuit();
								}
							}
							);	//message box event
						}
					}
					);	//message box event
			}
            return;
        }

        // 접속할 서버 설정
        if (Global.GameMgr != null)
        {
            // The address list reaches the game manager only after the maintenance and version
            // checks have passed.
            if (m_PatchFileData.m_ConServerInfo != null)
            {
                Global.GameMgr.SetIPAndPort(m_PatchFileData.m_ConServerInfo);
            }
        }
        else
        {
            Debug.LogWarning("GameManager == null");
        }

        // 패치 시스템을 부트에서 진행
        if (m_Patch)
        {
            // Registers every listed file and fills m_ListDownloadFile; CheckCacheVersion creates
            // that list before it can return early, so Count is safe here.
            CheckCacheVersion();

            if (m_ListDownloadFile.Count == 0)
            {
				Debug.Log("GUI -> Login");
                m_LoginWindow.EnableWebNoticeGUI(true);
            }
            else
            {
                // Downloading starts only after the user accepts; declining quits the app.
                CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetPatchText(10000), EMSG_BOX_STYLE.YES_NO, null ,delegate(bool bResult)
                {
                    if (bResult)
                    {
                        StartDownload();
                    }
                    else
                    {
                        Global.GameMgr.AppliactionQuit();
                    }
                });

                CButtonControl ButtonControl = msgBox.m_YesButton.GetComponent<CButtonControl>();
                if (ButtonControl != null)
                {
                    ButtonControl.SetText(Global.DataMgr.GetPatchText(138));
                }

                ButtonControl = msgBox.m_NoButton.GetComponent<CButtonControl>();
                if (ButtonControl != null)
                {
                    ButtonControl.SetText(Global.DataMgr.GetPatchText(139));
                }
            }
        }
        else
        {
            // 양이 많아지면 문제 된다.
            for (int i = 0; i < m_PatchFileData.m_ListPatchFile.Count; ++i)
            {
                string url = string.Format("{0}/{1}", m_URLDownload, m_PatchFileData.m_ListPatchFile[i].FilePath);

                if (m_PatchFileData.m_ListPatchFile[i].IsBundle)
                {
                    Global.AssetBundleMgr.AddBundleSet(url, m_PatchFileData.m_ListPatchFile[i].version);
                }
                else
                {
                    Global.AssetBundleMgr.AddBundle(url, m_PatchFileData.m_ListPatchFile[i].version);
                }
            }

            if (m_LoginWindow)
            {
				m_LoginWindow.EnableWebNoticeGUI(true);
            }
        }

    }

    /// <summary>
    /// 현재 App 버전이 서버 App 버전 이상인지 확인한다.
    /// </summary>
    public bool CheckAppVersion()
    {
		if (m_PatchFileData.m_ServerAppVersion == 0)
		{
			Debug.LogError("Check Patch System");
			return false;
		}

        if (GlobalValue.AppVersion >= m_PatchFileData.m_ServerAppVersion)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Adds each listed file whose exact version is not cached to m_ListDownloadFile. A cached file
    /// is marked as used so that cache eviction keeps it. Every file is registered with the asset
    /// bundle manager either way.
    /// </summary>
    public void CheckCacheVersion()
    {
        if (m_ListDownloadFile == null)
        {
            m_ListDownloadFile = new List<SPatchData>();
        }

        if (m_PatchFileData.m_ListPatchFile == null)
        {
            Debug.LogError("Check");
            return;
        }

        for (int i = 0; i < m_PatchFileData.m_ListPatchFile.Count; i++)
        {
            // This URL doubles as the cache key, matching the one Co_DownloadCache later passes to
            // LoadFromCacheOrDownload.
            string CheckStr = string.Format("{0}/{1}", m_URLDownload, m_PatchFileData.m_ListPatchFile[i].FilePath);

            // 버전 체크 실패
            if (!Caching.IsVersionCached(CheckStr, m_PatchFileData.m_ListPatchFile[i].version))
            {
                SPatchData Temp = m_PatchFileData.m_ListPatchFile[i];

                // 리스트에 추가
                m_ListDownloadFile.Add(Temp);
            }
            // 버전의 경우 사용됨으로, Cache에서 지우지 않기 위해, as used 호출
            else
            {
                if (!Caching.MarkAsUsed(CheckStr, m_PatchFileData.m_ListPatchFile[i].version))
                {
                    Debug.LogError(string.Format("MarkAsUsed Error : FiePath:{0} Version{1}", CheckStr,
                                                 m_PatchFileData.m_ListPatchFile[i].version));
                }
            }

            if (m_PatchFileData.m_ListPatchFile[i].IsBundle)
            {
                Global.AssetBundleMgr.AddBundleSet(CheckStr, m_PatchFileData.m_ListPatchFile[i].version);
            }
            else
            {
                Global.AssetBundleMgr.AddBundle(CheckStr, m_PatchFileData.m_ListPatchFile[i].version);
            }
        }
    }
	
    /// <summary>
    /// Called only when the download list is non-empty. m_fProgressParticle is each file's share of
    /// the bar; 40 files give 0.025.
    /// </summary>
    void StartDownload()
    {
        m_fProgressParticle = 1f / m_ListDownloadFile.Count;

        m_fProgress = 0f;

        // 20개 미만이라면 바는 건너뛴다.
        if (m_ListDownloadFile.Count < 20)
        {
            if (m_LoginWindow.m_Down.enabled)
            {
                m_LoginWindow.m_Down.enabled = false;
            }
        }
        else
        {
            m_LoginWindow.SetPatch(true);

            if (!m_LoginWindow.m_Down.enabled)
            {
                m_LoginWindow.m_Down.enabled = true;
            }

        }
        m_LoginWindow.m_Down.gameObject.SetActive(true);
        m_LoginWindow.m_DownloadBar.value = 0f;
        m_LoginWindow.m_DownloadBarText.text = string.Format("[Patch Download: {0}/{1}] {2:0.00}%", 0, m_ListDownloadFile.Count, m_fProgressParticle);

        // Starting the coroutine by name lets it be stopped later with
        // StopCoroutine("Co_Download").
        StartCoroutine("Co_Download");
    }

    /// <summary>
    /// m_fProgressParticle is one file's share, m_fProgressCount is the fraction of files
    /// completed, and m_fProgress is the combined value shown on the bar.
    /// </summary>
    private float m_fProgressParticle;
    private float m_fProgressCount;
    private float m_fProgress;

    /// <summary>
    /// True while a file download is in flight; onCompleteDownloadFile clears it to request the
    /// next file.
    /// </summary>
    private bool m_bStartDownload;

    int m_nCurDownloadCnt;

    /// <summary>
    /// Downloads files strictly one after another. With 3 files, index 0 starts and the flag is
    /// set. Each success then raises the count and clears the flag, until the count reaches 3, the
    /// flag stays set and the loop breaks. After a failed file the flag stays set and the count is
    /// unchanged, so the loop keeps yielding each frame without starting another download.
    /// </summary>
    IEnumerator Co_Download()
    {
        m_bStartDownload = false;

        m_nCurDownloadCnt = 0;

        while (true)
        {
            if (m_bStartDownload)
            {
                if (m_nCurDownloadCnt >= m_ListDownloadFile.Count)
                {
                    break;
                }

                yield return 0;
            }
            else
            {
                SPatchData SD = m_ListDownloadFile[m_nCurDownloadCnt];
                DownloadCache(SD.FilePath, SD.version, onUpdateDownloadProgressParticle, onCompleteDownloadFile);

                m_bStartDownload = true;
            }
        }

        CompleteDownload();

    }
    
    #region Download
    /// <summary>
    /// Adds the current file's partial share to the completed fraction. With 40 files, 10 done and
    /// the current one at 0.5, this is 0.25 + 0.025 × 0.5 = 0.2625, shown as 26.25 through patch
    /// text 10003.
    /// </summary>
    void onUpdateDownloadProgressParticle(float value)
    {
        float download = m_fProgressParticle * value;
        m_fProgress = m_fProgressCount + download;

        m_LoginWindow.m_DownloadBarText.text = string.Format(Global.DataMgr.GetPatchText(10003), (m_fProgress * 100f));
        m_LoginWindow.m_DownloadBar.value = m_fProgress;
	}
    
    public void DownloadCache(string assetName, int version, Action<float> onDownloadProgress, Action<bool, string> onCompleteDownLoad)
	{
		StartCoroutine(Co_DownloadCache(assetName, version, onDownloadProgress, onCompleteDownLoad));
    }

    void onCompleteDownloadFile(bool success, string errorMsg)
    {
        // On failure the web notice view is closed and the error is shown. Neither the index nor
        // the flag is touched, so no further file starts.
        if (!success)
        {			
			CWebNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);

			if (activeWindow != null && activeWindow.IsActive())
			{
                activeWindow.CloseWebView(false);
				activeWindow.SetActiveWindow(false);
			}			
			
			Global.WindowMgr.CreateMsgBox(errorMsg, EMSG_BOX_STYLE.OK, null, null);
			Debug.LogWarning("Restart And patch");
			return;
		}

        m_nCurDownloadCnt++;
        if (m_nCurDownloadCnt < m_ListDownloadFile.Count)
        {
            m_bStartDownload = false;
        }

        // With 10 of 40 files done, both fields become 0.25 and the text reads "10/40 25.00%".
        m_fProgress = m_fProgressCount = (float)m_nCurDownloadCnt / (float)m_ListDownloadFile.Count;
        m_LoginWindow.m_DownloadBarText.text = string.Format("[Patch Download: {0}/{1}] {2:0.00}%", m_nCurDownloadCnt, m_ListDownloadFile.Count, m_fProgress * 100f);
        m_LoginWindow.m_DownloadBar.value = m_fProgress;
    }
    #endregion


    /// <summary>
    /// Waits until Unity's cache is ready, then loads the URL at the given version. A cached copy
    /// of that version is used as is, and anything else is downloaded and stored.
    /// </summary>
    IEnumerator Co_DownloadCache(string assetName, int version, Action<float> onDownloadProgress, Action<bool, string> onCompleteDownLoad)
	{
        while (Caching.ready == false)
		{
			yield return null;
		}

        string url = string.Format("{0}/{1}", m_URLDownload, assetName);

        WWW www = WWW.LoadFromCacheOrDownload(url, version);

        while (www.isDone == false)
		{
            if (onDownloadProgress != null)
            {
                // Progress is reported only while the request is unfinished;
                // onCompleteDownloadFile then sets the exact completed fraction.
                onDownloadProgress(www.progress);
            }
			
			yield return true;
		}

		if (www.error != null)
		{
			Debug.Log(www.error);			

			onCompleteDownLoad(false, www.error);
		}
		else
		{
			// The callback runs before Unload, but Co_Download resumes only on a later frame, so
			// the bundle is unloaded before the next download starts. Unload(false) keeps any
			// assets already loaded from it.
			onCompleteDownLoad(true, null);
            www.assetBundle.Unload(false);
		}

        www.Dispose();
        www = null;
	}

    /// <summary>
    /// Hides the download bar, ends patch mode on the login window and opens the web notice GUI,
    /// the same end state reached when nothing needed downloading.
    /// </summary>
    void CompleteDownload()
    {
        m_LoginWindow.m_Down.gameObject.SetActive(false);
		m_LoginWindow.SetPatch(false);

        m_LoginWindow.EnableWebNoticeGUI(true);
    }
}
