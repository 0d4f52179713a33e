/*
 * Shows a web page inside a window, and the window's type sets the page margins, whether the back
 * control appears, and what happens on close. Init records the type, title and URL, then activates
 * the window. Start then loads the stored URL through OpenURL. OpenURL adds a WebViewObject to
 * this GameObject on first use, sets margins scaled from a 1280x720 layout, loads the page and
 * makes it visible. The Escape key and the close button both call CloseWebView. CloseWebView
 * updates the active login window according to the type, hides the view, and when asked destroys
 * it together with the window. Messages sent from the page are passed to Application.OpenURL.
 */
using UnityEngine;
using System;

//웹의 기능들을 담당하고 있다.
public class CWebNoticeWindow : CWindow {
    WebViewObject   m_WebView;
    string m_URL;
    EWEB_TYPE m_Type;
    public GameObject m_Back;
    public UILabel	m_Label;    

    public void Init(EWEB_TYPE type, string Title, string url) {
        m_Type = type;
        
        m_Label.text = Title;

        // The four known types store the URL the same way, and only Patch hides m_Back. An unknown
        // type logs a warning and returns before activation, so any earlier URL is kept.
        switch (type)
        {
            case EWEB_TYPE.Patch:
                m_URL = url;
                m_Back.SetActive(false);
                break;
            case EWEB_TYPE.Start:
                m_URL = url;
                m_Back.SetActive(true);
                break;
            case EWEB_TYPE.Notice:
                m_URL = url;
                m_Back.SetActive(true);
                break;
            case EWEB_TYPE.URL:
                m_URL = url;
                m_Back.SetActive(true);
                break;
            default:
                Debug.LogWarning("Out of Range...");
                return;
        }

        // The URL is loaded in Start, which Unity runs only once per component. A second Init on a
        // window that has already started updates the fields but does not load the new URL.
        if(IsActive() == false)
        {
            SetActiveWindow(true);
        }
    }
	
	protected override void InitWindow(){
 	}

    [System.Reflection.Obfuscation(Exclude = true)]
	protected override void Start() {
        OpenURL(m_URL);
	}
    [System.Reflection.Obfuscation(Exclude = true)]
    void Update()
    {
        // Patch views ignore Escape. For every other type, Escape closes and destroys the view.
        if(Input.GetKey(KeyCode.Escape) && m_Type != EWEB_TYPE.Patch)
        {
            CloseWebView(true);
        }
    }
    
    public void CloseWebView(bool bDestroy) {
        
        // Start re-enables the login GUI and Notice restores the login camera depth. URL and Patch
        // leave the other windows untouched.
        switch (m_Type)
        {
            case EWEB_TYPE.Start:

                CLoginWindow loginWindow = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
                if (loginWindow != null)
                {
                    loginWindow.EnableLoginGUI();
                }
                break;
            case EWEB_TYPE.Notice:
                CLoginWindow loginWindow1 = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
                if (loginWindow1 != null)
                {
                    loginWindow1.SetMainCameraDepth(true);
                }
                break;
            case EWEB_TYPE.URL:
                break;
        }


        if (m_WebView != null)
            m_WebView.SetVisibility(false);

        if (bDestroy)
        {
            // m_WebView was added to this window's own GameObject, so destroying its gameObject
            // also destroys this window object.
            if (m_WebView != null)
                Destroy(m_WebView.gameObject);

            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WebNoticeWindow);
        }
    }

    public void ShowWebView()
    {
        if (m_WebView != null)
            m_WebView.SetVisibility(true);  
    }

    public void OpenURL(string URL)
    {
        //웹 오브젝트 생성 및 초기화
        if (m_WebView == null)
            m_WebView = gameObject.AddComponent<WebViewObject>();

        // If no "Game UI Root" object is found, every margin stays 0 and the page fills the
        // screen.
        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;
        GameObject GameRoot = GameObject.Find("Game UI Root");       
        if (GameRoot != null)
        {    

            // At 1920x1080 both factors are 1.5. Start, Notice and URL then get margins of 22, 90,
            // 22 and 22 px, and Patch keeps only a 192 px bottom margin.
            float fixedWidth = Screen.width / 1280f;
            float fixedHeight = Screen.height / 720f;
            switch (m_Type)
            {
                case EWEB_TYPE.Start:
                    left = (int)(fixedWidth * 15);
                    top = (int)(fixedHeight * 60);
                    right = (int)(fixedWidth * 15);
                    bottom = (int)(fixedHeight * 15);
                    break;
                case EWEB_TYPE.Notice:   //공지사항
                    left = (int)(fixedWidth * 15);
                    top = (int)(fixedHeight * 60);
                    right = (int)(fixedWidth * 15);
                    bottom = (int)(fixedHeight * 15);
                    break;
                case EWEB_TYPE.Patch:
                    left = (int)(fixedWidth * 00);
                    top = (int)(fixedHeight * 0);
                    right = (int)(fixedWidth * 00);
                    bottom = (int)(fixedHeight * 128);
                    break;
                case EWEB_TYPE.URL:
                    left = (int)(fixedWidth * 15);
                    top = (int)(fixedHeight * 60);
                    right = (int)(fixedWidth * 15);
                    bottom = (int)(fixedHeight * 15);
                    break;
            }
        }
   
        // Init runs again on every OpenURL call. Any message from the page is treated as a URL and
        // opened with Application.OpenURL.
        m_WebView.Init(cb: (string msg) =>
        {
            Application.OpenURL(msg);       
        });
        m_WebView.SetMargins(left, top, right, bottom);
        m_WebView.LoadURL(URL);

        m_WebView.SetVisibility(true);  //보여줌으로 해서 Texture 연결, Web상에 출력된다.
    }

    /// <summary>
    /// The close button always destroys the window, even for Patch, which Escape cannot close.
    /// </summary>
    public void OnBtnClose() {
        CloseWebView(true);
    }
}
