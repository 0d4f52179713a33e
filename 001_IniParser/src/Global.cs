/*
 * Holds one shared instance of each game manager in static fields, reached through static
 * properties. Most properties build their manager on first read and keep it for the rest of the
 * run, so callers never get null from them. A second group only wraps a field that other code must
 * assign first, and these return null until then. The account manager and the load counter can be
 * dropped and rebuilt, and IsAccountManager lets callers test for the account manager without
 * creating one.
 */
using UnityEngine;

public class Global
{
    /// <summary>
    /// The backing fields are private and Global is not partial, so only the members below assign
    /// them. Among the lazily built managers, only the account manager and the load counter are
    /// ever set back to null.
    /// </summary>
    private static CInputManager    g_InputManager          = null;

    private static CHero            g_Hero                  = null;
    
	private static CSceneManager	g_SceneManager			= null;
    /// <summary>
    /// Plain slot with no creation: it returns null until other code assigns the hero, so readers
    /// must allow for null.
    /// </summary>
    public static CHero HERO
    {
        get { return g_Hero; }
        set { g_Hero = value; }
    }
    
    /// <summary>
    /// Same kind of slot as HERO; nothing in this class fills it.
    /// </summary>
    public static CSceneManager SceneMgr
    {
        get { return g_SceneManager; }
        set { g_SceneManager = value; }
    }
    
    private static CCameraFollow    g_Camera                = null;
    public static CCameraFollow CurrentCamera
    {
        get { return g_Camera; }
        set { g_Camera = value; }
    }

    private static CSoundAction     g_SoundAction           = null;
    public static CSoundAction SoundAction
    {
        get { return g_SoundAction; }
        set { g_SoundAction = value; }
    }

    
    private static CCameraAction    g_CameraAction          = null;
    public static CCameraAction CameraAction
    {
        get { return g_CameraAction; }
        set { g_CameraAction = value; }
    }

    /// <summary>
    /// Filled lazily by IAPManager. g_AutoQuality, declared next to it, is instead a plain slot set
    /// through autoQuality.
    /// </summary>
    private static CIAPManager      g_IAPManager            = null;
    private static AutoQuality      g_AutoQuality           = null;

    private static CResourceManager g_ResourceManager       = null;
    private static CItemManager     g_ItmeManager           = null;
    private static CBootyManager    g_BootyManager          = null;
    private static CEffectManager   g_EffectManager         = null;
    private static CDataManager     g_DataManager           = null;

    private static CGameManager     g_GameManager           = null;
    /// <summary>
    /// Plain slot. CIAPManager and CIAPGoogle read m_StoreType through it, so it must be assigned
    /// before any purchase call, or those reads throw NullReferenceException.
    /// </summary>
    public static CGameManager GameMgr
    {
        get { return g_GameManager; }
        set { g_GameManager = value; }
    }

    private static CObjectManager   g_ObjectManager         = null;
    public static CObjectManager ObjectMgr
    {
        get { return g_ObjectManager; }
        set { g_ObjectManager = value; }
    }
    
    private static CSkillManager    g_SkillManager          = null;
    private static CSlotManager     g_SlotManager           = null;
    private static CWindowManager   g_WindowManager         = null;

    private static CInfluenceManager    g_InfluenceManager  = null;

    private static CNetworkManager     g_NetworkManager     = null;
    private static CRecvParser     g_RecvParser     = null;

    /// <summary>
    /// NaviMap builds a Navigation.CNaviMap on first read, like the other lazy managers.
    /// </summary>
    private static Navigation.CNaviMap   g_NaviMap             = null;
    private static PoolManager   g_PoolManager             = null;
    private static DynamicPoolManager g_DynamicPoolManager = null;
    private static CMinimap        g_Minimap = null;
    public static CMinimap MiniMap
    {
        get { return g_Minimap; }
        set { g_Minimap = value; }
    }
    private static CAssetBundleManager g_AssetBundleMgr = null;
    /// <summary>
    /// Plain slot like MiniMap: a read before assignment gives null.
    /// </summary>
    public static CAssetBundleManager AssetBundleMgr
    {
        get { return g_AssetBundleMgr; }
        set { g_AssetBundleMgr = value; }
    }

    /// <summary>
    /// PoolMgr and DynamicPoolMgr are plain slots too, even though their fields are declared among
    /// the lazily built managers.
    /// </summary>
    public static PoolManager PoolMgr
    {
        get { return g_PoolManager; }
        set { g_PoolManager = value; }
    }

    public static DynamicPoolManager DynamicPoolMgr
    {
        get { return g_DynamicPoolManager; }
        set { g_DynamicPoolManager = value; }
    }

    private static CQuestManager   g_QuestManager  = null;
    private static CChatManager   g_ChatManager  = null;
    /// <summary>
    /// Wraps g_IsLoading, which is declared at the end of the class. It starts false and changes
    /// only through this setter.
    /// </summary>
    public static bool IsLoading
    {
        get { return g_IsLoading; }
        set { g_IsLoading = value; }
    }

    private static CInDungeonManager    g_InDungeonManager   = null;
    
    private static CSelectManager    g_SelectManager        = null;

    private static CGuildManager    g_GuildManager        = null;
    private static CAchieveManager  g_AchieveManager     = null;
    private static CCutSceneManager g_CutSceneManager = null;
    private static CGCM g_GCM = null;
    /// <summary>
    /// CGCM.Start assigns itself here only while this is null, so the first CGCM to start is kept
    /// and later ones return early.
    /// </summary>
    public static CGCM GCM
    {
        get { return g_GCM; }
        set { g_GCM = value; }
    }
    
    private static CTerritoryManager g_TerritoryManager = null;
    private static CAttenanceManager g_AttendanceManager = null;
    private static CPostManager     g_PostManager = null;
    private static CFieldManager    g_FieldManager = null;
    private static CPartyManager    g_PartyManager = null;
    
    private static CViewCharacter   g_ViewCharacter = null;
    
    private static CFriendManager   g_FriendManager = null;

    private static CNoticeManager g_NoticeManager = null;

    private static CArenaManager    g_ArenaManager = null;

    private static CBillingManager  g_BillingManager = null;

    private static CContentsManager g_ContentsManager = null;

    private static CObjectParts g_ObjectParts = null;

    private static CLoadCounter g_LoadCounter = null;

    private static CAccountManager g_AccountManager = null;

    public static AutoQuality autoQuality
    {
        get { return g_AutoQuality; }
        set { g_AutoQuality = value; }
    }

    /// <summary>
    /// The lazy pattern used by every manager below: check the field, construct on the first read,
    /// then return the same instance. With three reads, only the first one constructs.
    /// </summary>
    public static CInputManager InputMgr
    {
    	get
    	{
    	    if( g_InputManager == null )
    	        g_InputManager = new CInputManager( );
    	    return g_InputManager;
    	}
    }
    
    /// <summary>
    /// Unlike the other lazy getters, this one calls Init once, right after construction and before
    /// returning, so every caller gets an initialised manager. Later reads skip Init.
    /// </summary>
    public static CResourceManager ResMgr
    {
        get
        {
            if( g_ResourceManager == null )
            {
                g_ResourceManager = new CResourceManager( );
                g_ResourceManager.Init( );
            }

            return g_ResourceManager;
        }
    }

    public static CItemManager ItemMgr
    {
        get
        {
            if( g_ItmeManager == null )
                g_ItmeManager = new CItemManager( );

            return g_ItmeManager;
        }
    }

    public static CBootyManager BootyMgr
    {
        get
        {
            if( g_BootyManager == null )
                g_BootyManager = new CBootyManager( );

            return g_BootyManager;
        }
    }

    /// <summary>
    /// CIAPGoogle gets message box texts by number through this, for example 12060 after a
    /// completed purchase.
    /// </summary>
    public static CDataManager DataMgr
    {
        get
        {
            if( g_DataManager == null )
                g_DataManager = new CDataManager( );

            return g_DataManager;
        }
    }

    public static CEffectManager EffectMgr
    {
        get
        {
            if( g_EffectManager == null )
                g_EffectManager = new CEffectManager( );

            return g_EffectManager;
        }
    }
    
    public static CSkillManager SkillMgr
    {
    	get
    	{
    	    if( g_SkillManager == null )
    	        g_SkillManager = new CSkillManager( );
    	    
    	    return g_SkillManager;
    	}
    }
    
    public static CSlotManager SlotMgr
    {
        get
        {
            if( g_SlotManager == null )
                g_SlotManager = new CSlotManager( );
            
            return g_SlotManager;
        }
    }
    
    /// <summary>
    /// The purchase flow uses this for the waiting window and message boxes. Reading it never
    /// returns null, so those calls need no check.
    /// </summary>
    public static CWindowManager WindowMgr
    {
        get
        {
            if( g_WindowManager == null )
                g_WindowManager = new CWindowManager( );
            
            return g_WindowManager;
        }
    }

    public static CInfluenceManager InfluenceMgr
    {
        get
        {
            if( g_InfluenceManager == null )
                g_InfluenceManager = new CInfluenceManager( );

            return g_InfluenceManager;
        }
    }
    
    public static CTerritoryManager TerritoryMgr
    {
        get
        {
            if( g_TerritoryManager == null )
                g_TerritoryManager = new CTerritoryManager( );

            return g_TerritoryManager;
        }
    }
    
    public static CAttenanceManager AttendanceMgr
    {
        get
        {
            if( g_AttendanceManager == null )
                g_AttendanceManager = new CAttenanceManager( );
            
            return g_AttendanceManager;
        }
    }

    public static CPostManager PostMgr
    {
        get
        {
            if( g_PostManager == null )
                g_PostManager = new CPostManager( );
            
            return g_PostManager;
        }
    }
    
    public static CFieldManager FieldMgr
    {
        get
        {
            if( g_FieldManager == null )
                g_FieldManager = new CFieldManager( );
            
            return g_FieldManager;
        }
    }
    
    public static CPartyManager PartyMgr
    {
    	get
    	{
    	    if( g_PartyManager == null )
    	        g_PartyManager = new CPartyManager( );
    	    return g_PartyManager;
    	}
    }
    
    public static CViewCharacter ViewCharacter
    {
        get
        {
            if( g_ViewCharacter == null )
                g_ViewCharacter = new CViewCharacter( );
            
            return g_ViewCharacter;
        }
    }
    
    public static CFriendManager FriendMgr
    {
        get
        {
            if( g_FriendManager == null )
                g_FriendManager = new CFriendManager( );
            
            return g_FriendManager;
        }
    }

    /// <summary>
    /// The purchase flow checks IsNetLock(ENET_LOCK.CASH) here at the start of ReqPaymentPayload,
    /// AnsPaymentPayload and CIAPGoogle.PaymentRestore, and sends its payload, purchase and cancel
    /// requests through it.
    /// </summary>
    public static CNetworkManager NetworkMgr
    {
        get
        {
            if( g_NetworkManager == null )
                g_NetworkManager = new CNetworkManager( );

            return g_NetworkManager;
        }
    }
    
    public static CRecvParser RecvParser
    {
        get
        {
            if( g_RecvParser == null )
                g_RecvParser = new CRecvParser( );

            return g_RecvParser;
        }
    }

    public static Navigation.CNaviMap NaviMap
    {
        get
        {
            if( g_NaviMap == null )
                g_NaviMap = new Navigation.CNaviMap( );

            return g_NaviMap;
        }
    }

    public static CObjectParts ObjectParts
    {
        get
        {           
            if( g_ObjectParts == null )
                g_ObjectParts = new CObjectParts();

            return g_ObjectParts;
        }
    }

    private static CSharedManager g_SharedManager = null;
    public static CSharedManager SharedManager
    {
        get
        {
            if (g_SharedManager == null)
                g_SharedManager = new CSharedManager();

            return g_SharedManager;
        }
    }

    /// <summary>
    /// Reading this builds only an empty CIAPManager. Its store handlers exist only after Create,
    /// so ReqPaymentPayload, AnsPaymentPurchaseProduct and PaymentRestore log a warning instead of
    /// acting until then.
    /// </summary>
    public static CIAPManager IAPManager
    {
        get
        {
            if (g_IAPManager == null)
                g_IAPManager = new CIAPManager();

            return g_IAPManager;
        }
    }

    /// <summary>
    /// Reading this always gives an instance and creates one if needed. Use IsAccountManager to
    /// test without that side effect.
    /// </summary>
    public static CAccountManager AccountManager
    {
        get
        { 
            if (g_AccountManager == null)
                g_AccountManager = new CAccountManager();

            return g_AccountManager;
        }
    }

    /// <summary>
    /// Reports whether an account manager exists without building one. For example, it is false
    /// after DestoryAccountManager until the next AccountManager read.
    /// </summary>
    public static bool IsAccountManager
    {
        get 
        {
            if (g_AccountManager == null)
                return false;

            return true; 
        }
    }

    /// <summary>
    /// Calls DestoryAll on the instance before dropping it, so its own cleanup runs once. When no
    /// instance exists this does nothing, and the next AccountManager read builds a fresh one.
    /// </summary>
    public static void DestoryAccountManager()
    {
        if (g_AccountManager != null)
        {
            g_AccountManager.DestoryAll();
            g_AccountManager = null;
        }
    }

    /// <summary>
    /// Forwards to NGUIDebug.Log rather than Unity's Debug.Log.
    /// </summary>
    public static void DebugLog(object Message)
    {
   		NGUIDebug.Log( Message );
    }

    public static void NetLog(object Message)
    {
    }

    public static CQuestManager QuestMgr
    {
        get 
        {
            if (g_QuestManager == null)
                g_QuestManager = new CQuestManager();

            return g_QuestManager; 
        }
    }
    
    public static CChatManager ChatMgr
    {
        get 
        {
            if (g_ChatManager == null)
                g_ChatManager = new CChatManager();
            
            return g_ChatManager; 
        }
    }

    public static CInDungeonManager InDungeonMgr
    {
        get
        {
            if (g_InDungeonManager == null)
                g_InDungeonManager = new CInDungeonManager();

            return g_InDungeonManager;
        }
    }

    public static CSelectManager SelectMgr
    {
        get 
        {
            if (g_SelectManager == null)
                g_SelectManager = new CSelectManager();

            return g_SelectManager; 
        }
    }
    
    public static CGuildManager GuildMgr
    {
        get
        {
            if (g_GuildManager == null)
                g_GuildManager = new CGuildManager();
            
            return g_GuildManager;
        }
    }

    public static CAchieveManager AchieveMgr
    {
        get
        {
            if (g_AchieveManager == null)
                g_AchieveManager = new CAchieveManager();

            return g_AchieveManager;
        }
    }

    public static CCutSceneManager CutSceneManager
    {
        get 
        { 
            if (g_CutSceneManager == null)
                g_CutSceneManager = new CCutSceneManager();

            return g_CutSceneManager; 
        }
    }

    public static CNoticeManager NoticeMgr
    {
        get
        {
            if (g_NoticeManager == null)
                g_NoticeManager = new CNoticeManager();

            return g_NoticeManager;
        }
    }
    
    public static CArenaManager ArenaMgr
    {
        get
        {
            if (g_ArenaManager == null)
                g_ArenaManager = new CArenaManager();
            
            return g_ArenaManager;
        }
    }
    
    public static CBillingManager BillingMgr
    {
        get
        {
            if (g_BillingManager == null)
                g_BillingManager = new CBillingManager();

            return g_BillingManager;
        }
    }

    public static CContentsManager ContentsMgr
    {
        get
        {
            if (g_ContentsManager == null)
                g_ContentsManager = new CContentsManager();

            return g_ContentsManager;
        }
    }

    /// <summary>
    /// A fresh counter starts with CurLoadCnt and LoadCntMax at 0 and no Complete action.
    /// </summary>
    public static CLoadCounter LoadCounter
    {
        get 
        {
            if (g_LoadCounter == null)
                g_LoadCounter = new CLoadCounter();

            return g_LoadCounter; 
        }
    }
    /// <summary>
    /// Drops the shared counter so the next LoadCounter read starts from zero. Any reference a
    /// caller kept still points at the old object and its counts.
    /// </summary>
    public static void DestroyLoadCounter()
    {
        g_LoadCounter = null;
    }

    private static CLinkSystemManager g_LinkSystemManager = null;
    public static CLinkSystemManager LinkMgr
    {
        get
        {
            if (g_LinkSystemManager == null)
                g_LinkSystemManager = new CLinkSystemManager();

            return g_LinkSystemManager;
        }
    }

    private static CPvpManager g_PvpManager = null;
    public static CPvpManager PvpMgr
    {
        get
        {
            if (g_PvpManager == null)
                g_PvpManager = new CPvpManager();
            
            return g_PvpManager;
        }
    }

    private static CVipManager g_VipManager = null;
    public static CVipManager VipMgr
    {
        get
        {
            if (g_VipManager == null)
                g_VipManager = new CVipManager();

            return g_VipManager;
        }
    }

    private static CEventManager g_EventManager = null;
    public static CEventManager EventMgr
    {
        get
        {
            if (g_EventManager == null)
                g_EventManager = new CEventManager();

            return g_EventManager;
        }
    }

    private static CCashShopManager g_CashShopManager = null;
    public static CCashShopManager CashShopMgr
    {
        get
        {
            if (g_CashShopManager == null)
                g_CashShopManager = new CCashShopManager();

            return g_CashShopManager;
        }
    }

    /// <summary>
    /// RestExpMgr, IgawMgr and TnkAdMgr use the same lazy build, written on one line each, and are
    /// never reset.
    /// </summary>
    private static CRestExpManager            g_RestExpManager = null;
    public static  CRestExpManager            RestExpMgr      
    { get { if( g_RestExpManager == null ) g_RestExpManager = new CRestExpManager(); return g_RestExpManager; } }
    
    private static CIgawokrsManager           g_IgaworkManager = null;
    public static  CIgawokrsManager           IgawMgr         
    { get { if( g_IgaworkManager == null ) g_IgaworkManager = new CIgawokrsManager(); return g_IgaworkManager; } }

    private static CTnkAdManager              g_TnkAdManageer = null;
    public static  CTnkAdManager              TnkAdMgr         
    { get { if( g_TnkAdManageer == null ) g_TnkAdManageer = new CTnkAdManager(); return g_TnkAdManageer; } }
    

    /// <summary>
    /// Backs IsLoading. Being static, it keeps its value across scene loads.
    /// </summary>
    private static bool g_IsLoading = false;
}
