using UnityEngine;
/// <summary>
/// Lasting root of the interface that holds the layer roots, cameras and icon templates; only one
/// instance survives across scene loads.
/// </summary>
public class CWindowRoot : MonoBehaviour
{
    public UIRoot m_UiRoot;
    public UICamera m_UICamera;

    public Camera m_UICamera2D;
    //UI 타입에 따른 윈도우
    public GameObject m_MainUIRoot; //일반적인 메인 HUD창
    public GameObject m_BaseUIRoot; //최상위 HUD창
    public GameObject m_SystemUIRoot; //시스템 창(팝업, 툴팁 등등)
    public GameObject m_LoadingWindow; //로딩 창
    public GameObject m_CutSceneCamera;
    public GameObject    m_ModelViewCamera;
    public GameObject    m_Icon_Prefab;          //아이콘 만드는 UI
    public GameObject    m_IconEx_Prefab;        //아이콘 만드는 UI, 아이템 아이콘을 보유하고 있는 오브젝트와 계층 분리를 위한 추가
    public GameObject    m_ItemIcon_Prefab;      //아이콘에 아이템 등급을 부여하기 위한 UI
    public GameObject    m_BuffIcon_Prefab;
    public GameObject m_Icon2D_Prefab;//아이콘 만드는 UI
    public GameObject m_IconEx2D_Prefab;//아이콘 만드는 UI, 아이템 아이콘을 보유하고 있는 오브젝트와 계층 분리를 위한 추가
    public GameObject m_ItemIcon2D_Prefab;//아이콘에 아이템 등급을 부여하기 위한 UI
    public GameObject m_BuffIcon2D_Prefab;

    [System.Reflection.Obfuscation(Exclude = true)]
    void Awake()
    {
        // A root already registered means this is a second copy, so it removes itself before it
        // can replace the global reference.
        if (Global.WindowMgr.Win_Root) 
        {
            Destroy(gameObject);
            return;
        }

        Global.WindowMgr.Win_Root = this;
        // Keeps the root and everything under it alive when scenes change.
        DontDestroyOnLoad(this);
    }
}
