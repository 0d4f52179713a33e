/*
 * Loads and caches Unity asset bundles, with all state held in static maps shared by every caller.
 * Start runs PreInit, which creates the maps, starts the JSON table downloads and registers
 * completion callbacks for the two drop-item models. AddAssetBundleTask attaches a WWW and task to
 * an entry already registered under a group key and a string key. Once ResourceLoadedMsg enables
 * Update, each frame AssetBundleTaskState moves finished bundles into mapBundleCaching and fires
 * model callbacks, then AssetBundleState acts on one pending request flag. LoadCache and
 * FindSetFromCaching read only from that cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;


public enum ERESOURCE_PATH
{
    ERESOURCE_PATH_NONE,

    ERESOURCE_PATH_WINDOWS = 10,

    ERESOURCE_PATH_PREFABS_EFFECT_POOL = 39,
    ERESOURCE_PATH_PREFABS_EFFECT,
    ERESOURCE_PATH_PREFABS,
    ERESOURCE_PATH_SOUNDS = 60,
    ERESOURCE_PATH_SOUNDS_BGM,
    ERESOURCE_PATH_SOUNDS_SFX,
    ERESOURCE_PATH_ALTAS = 70,
}

public enum ERESOURCE_LOAD_TYPE
{
    AssetBundleStreaming = 0,
    AssetBundleCache,
}

/// <summary>
/// Per-URL record in mapBundleSource; isLoadAsync is set once AddAssetBundleTask attaches a
/// download for the URL.
/// </summary>
public struct SAssetBundleRef
{
    public int              Version;
    public string           URL;
    public UnityEngine.Object Obj;
    public bool isLoadAsync;
}

/// <summary>
/// Cache entry for a loaded bundle, keyed by URL in mapBundleCaching; inAssets maps an in-asset
/// name to the main asset loaded for it, and entries made by AssetBundleTaskState get Version 0.
/// </summary>
public struct SAssetBundleSet
{
    public int              Version;
    public string           URL;
    public UnityEngine.AssetBundle assetBundle;
    public Dictionary<string, UnityEngine.Object> inAssets;
}

/// <summary>
/// Model id with the callback AssetBundleTaskState runs when that model's bundle finishes; the
/// callback is cleared afterwards so it fires once per load.
/// </summary>
public struct SAssetModelLoadInfo
{
    public uint ModelId;
    public System.Action<UnityEngine.Object> callbackAsyncLoadEnd;
}

public struct SAssetBundleSetAsync
{
    public string inAssetName;
    public System.Action<UnityEngine.Object> callback;
}

public struct SAssetBundleTaskCallback
{
    public Task task;
    public WWW  www;
    public List<System.Action<UnityEngine.Object>> callBacks;
}

/// <summary>
/// 리소스 타입 별로 로딩하는 함수가 다르기 때문에 동일한 로딩을 위해 클래스를 추가로 만들어놓는다.
/// 자원의 로드를 담당한다.
/// </summary>
public partial class ResourceManager : MonoBehaviour
{
    static Dictionary<string, SAssetBundleRef>/*시작 유니티 씬*/   mapBundleSource;
    /// <summary>
    /// Keyed by URL; ClearResources leaves it intact, and only a cancelled model removes its entry.
    /// </summary>
    static Dictionary<string, SAssetBundleSet>/*캐쉬*/            mapBundleCaching;
    static Dictionary<int, Dictionary<string, SAssetBundleSetAsync>>/*여러 씬*/            mapAsyncList;
    /// <summary>
    /// Outer key is a group key, inner key the string a task was registered under;
    /// AssetBundleTaskState parses that inner key as a model id.
    /// </summary>
    static Dictionary<int, Dictionary<string, SAssetBundleTaskCallback>>/*여러 씬*/         assetBundleTaskCallbacks;

    /// <summary>
    /// Model id to the callback run when its bundle finishes loading.
    /// </summary>
    static Dictionary<uint, SAssetModelLoadInfo> mapModeInfosAndLoadStart;
    static HashSet<uint>    updateCheckedModelIDs;
    /// <summary>
    /// Models whose bundle is unloaded together with its objects and dropped from the cache as soon
    /// as it has loaded.
    /// </summary>
    static HashSet<uint>    loadCancelModelIDs;

    /// <summary>
    /// Gate for Update: nothing per-frame runs until ResourceLoadedMsg sets it.
    /// </summary>
    static bool isAssetWindow = false;
    /// <summary>
    /// One-shot requests handled by AssetBundleState, at most one per frame.
    /// </summary>
    static bool isAssetStreaming = false;
    static bool isAssetMoveScene = false;
    static bool isAssetBundleScene = false;
    static bool isResourceLoaded = false;
    static int assetCount = 0;
    static int orderingResourcesCount = 0;

    /// <summary>
    /// Set in PreInit from model table rows 120 and 121; 0 until then.
    /// </summary>
    static uint DropItemModelId;
    static uint DropItemGoldModelId;
    static uint DropItemModelIndex;

    /// <summary>
    /// Returns a model table index, not a model id: DROP_ITEM and ITEM_PROP look up the index for
    /// a_uiID, ITEM_SHOP always gets the index PreInit read for the drop item whatever the id, and
    /// any other type gets 0.
    /// </summary>
    static public uint GetItemModelId( GAME_OBJECT_TYPE a_GameObjectType, uint a_uiID )

    {
        uint uiIndex = 0;
        switch (a_GameObjectType)
        {
        case GAME_OBJECT_TYPE.DROP_ITEM:
            uiIndex = TableData.GetModelIndex( GAME_OBJECT_TYPE.DROP_ITEM, a_uiID);
            break;
        case GAME_OBJECT_TYPE.ITEM_SHOP:
            uiIndex = DropItemModelIndex;
            break;
        case GAME_OBJECT_TYPE.ITEM_PROP:
            uiIndex = TableData.GetModelIndex(GAME_OBJECT_TYPE.ITEM_PROP, a_uiID);
            break;
        }

        return uiIndex;
    }


    static public SAssetBundleSet FindSetFromCaching(uint _uIndex)
    {
        // The two table error codes short-circuit to an empty set whose assetBundle and inAssets
        // are null.
        switch (_uIndex)
        {
            case (uint)DATA_TABLE_ERROR.NOT_DEFINED:
                return new SAssetBundleSet();

            case (uint)DATA_TABLE_ERROR.NULL_STRING:
                return new SAssetBundleSet();
        }

        // An index missing from TableIndex falls back to a default SModelDEF instead of calling
        // Get.
        SModelDEF def = TableData.gModelData.TableIndex.ContainsKey(_uIndex) == true ?  TableData.gModelData.Get((ushort)_uIndex) : new SModelDEF();
        return FindSetFromCaching(def.szModel);
    }

    static public SAssetBundleSet FindSetFromCaching(string _strURL)
    {//if not cached then return null
        // A miss returns a default SAssetBundleSet whose assetBundle is null, so callers must
        // check that field before use.
        if ( mapBundleCaching.ContainsKey( _strURL) == true)
        {
            return mapBundleCaching[_strURL];
        }
        else
        {
            return new SAssetBundleSet();
        }
    }
    // Use this for initialization
    void Start()
    {
        // The static maps are created here in Start, so static calls made before this object's
        // first frame find them null.
        PreInit();
    }
    // Update is called once per frame
    void Update()
    {
        if ( isAssetWindow == false )
        {
            return;
        }

        // Finished downloads are moved into the cache before the scene and bundle flags are acted
        // on; the game-wide update and then late update run after both.
        AssetBundleTaskState();

        AssetBundleState();


        // Base
        Global.OnUpdate();
        UIWindowMgr.Instance.OnUpdate();

        Global.OnLateUpdate();
        UIWindowMgr.Instance.OnLateUpdate();
    }

    void PreInit()
    {
        // Every static map is replaced with a new one here, so anything cached before this point
        // is discarded.
        mapBundleCaching = new Dictionary<string, SAssetBundleSet>();
        mapAsyncList = new Dictionary<int, Dictionary<string, SAssetBundleSetAsync>>();
        mapBundleSource = new Dictionary<string, SAssetBundleRef>(32);
        assetBundleTaskCallbacks = new Dictionary<int, Dictionary<string, SAssetBundleTaskCallback>>();

        mapModeInfosAndLoadStart = new Dictionary<uint, SAssetModelLoadInfo>();
        updateCheckedModelIDs = new HashSet<uint>();
        loadCancelModelIDs = new HashSet<uint>();

        LibMainAwake();

        CUIOpacity.Initialize();

        // Each JSON file is fetched in its own coroutine with a version value, and these keep
        // running after PreInit returns.
        StartCoroutine(LoadJsonFile(EDataPath.ServerListPath, EDataPath.ServerListCachePath, Config.ProtocolVer));

        StartCoroutine(LoadJsonFile(EDataPath.CashShopCategory, EDataPath.CashShopCategoryCaching, Config.TableVer[(int)TABLE.TABLE_CASHSHOPCATEOGRY]));
        StartCoroutine(LoadJsonFile(EDataPath.CashShop, EDataPath.CashShopCaching, Config.TableVer[(int)TABLE.TABLE_CASHSHOP]));
        StartCoroutine(LoadJsonFile(EDataPath.CashShopStash, EDataPath.CashShopStashCaching, Config.TableVer[(int)TABLE.TABLE_CASHSHOPSTASH]));

        GameObject obj;

        SAssetModelLoadInfo info;

        // Model row 120: its ModelId and Idx are kept for GetItemModelId and GetDropItemModelId,
        // and the instance from LoadCache is reassigned later.
        obj = LoadCache(TableData.gModelData.Get(120).szModel);
        DropItemModelId = TableData.gModelData.Get(120).ModelId;
        DropItemGoldModelId = TableData.gModelData.Get(121).ModelId;
        DropItemModelIndex = TableData.gModelData.Get(120).Idx;

        // The model is registered once; if an entry already exists, += below adds this callback to
        // the one it holds.
        if (mapModeInfosAndLoadStart.ContainsKey(DropItemModelId) == false)
        {
            mapModeInfosAndLoadStart.Add(DropItemModelId, new SAssetModelLoadInfo { ModelId = TableData.gModelData.Get(120).ModelId });
        }

        info = mapModeInfosAndLoadStart[DropItemModelId];
        // When the bundle arrives, the prefab loses its behaviour, physics and collider components
        // and one copy named DropItem is placed at the origin; DestroyImmediate with true may
        // remove components from the loaded asset itself, so the Instantiate copy lacks the
        // Rigidbody and SphereCollider.
        info.callbackAsyncLoadEnd += (UnityEngine.Object o) =>
        {

            GameObject go = o as GameObject;
            if (go != null)
            {
                DestroyObject(go.GetComponent<CShadow>());
                DestroyObject(go.GetComponent<CEffect>());
                DestroyObject(go.GetComponent<CInterface>());
                DestroyObject(go.GetComponent<SplineInterpolator>());
                DestroyImmediate(go.GetComponent<Rigidbody>(), true);
                DestroyImmediate(go.GetComponent<SphereCollider>(), true);
              

                obj = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
                obj.name = "DropItem";
            }
        };
        // SAssetModelLoadInfo is a struct, so the modified copy must be written back or the added
        // callback is lost.
        mapModeInfosAndLoadStart[DropItemModelId] = info;

        // Same registration for row 121, named DropItemGold.
        obj = LoadCache(TableData.gModelData.Get(121).szModel);
        if (mapModeInfosAndLoadStart.ContainsKey(DropItemGoldModelId) == false)
        {
            mapModeInfosAndLoadStart.Add(DropItemGoldModelId, new SAssetModelLoadInfo { ModelId = TableData.gModelData.Get(121).ModelId });
        }

        info = mapModeInfosAndLoadStart[DropItemGoldModelId];
        info.callbackAsyncLoadEnd += (UnityEngine.Object o) =>
        {

            GameObject go = o as GameObject;
            if (go != null)
            {
                DestroyObject(go.GetComponent<CShadow>());
                DestroyObject(go.GetComponent<CEffect>());
                DestroyObject(go.GetComponent<CInterface>());
                DestroyObject(go.GetComponent<SplineInterpolator>());

                DestroyImmediate(go.GetComponent<Rigidbody>(), true);
                DestroyImmediate(go.GetComponent<SphereCollider>(), true);
                obj = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
                obj.name = "DropItemGold";
            }
        };
        mapModeInfosAndLoadStart[DropItemGoldModelId] = info;
    }
    /// <summary>
    /// Convenience overload that drops the enumerator, which the other overload always sets to
    /// null.
    /// </summary>
    static public GameObject LoadCache(string url, bool Streaming = false)
    {
        IEnumerator enumer;
        return LoadCache(url, out enumer, Streaming);
    }
    static public GameObject LoadCache(string url, out IEnumerator enumer , bool Streaming = false)
    {

        enumer = null;
        SAssetBundleSet set = new SAssetBundleSet();

        // Only a cached URL yields an object, and each call instantiates a new GameObject from the
        // main asset; a non-GameObject main asset or an uncached URL logs and returns null.
        if (mapBundleCaching.ContainsKey(url))
        {
            set = mapBundleCaching[url];

            if (set.assetBundle.mainAsset is GameObject)
            {
                return GameObject.Instantiate(set.assetBundle.mainAsset as GameObject) as GameObject;

            }
            else
            {
                Debug.LogError("this Asset is NOT GameObject Asset: " + url);
            }
        }
        else
        {
            Debug.LogWarning("not loaded url: " + url + " use editor mode assets");
        }

        return null;
    }
    
    /// <summary>
    /// Only fills an entry already registered under iKey and a_strURL; unknown keys are ignored.
    /// The existing callBacks list is carried over while the task and WWW are swapped in.
    /// </summary>
    static public void AddAssetBundleTask(int iKey, string a_strURL, Task a_task, UnityEngine.WWW a_www)
    {
        if ( false == assetBundleTaskCallbacks.ContainsKey( iKey ) )
            return;

        if ( false == assetBundleTaskCallbacks[iKey].ContainsKey(a_strURL))
            return;

        assetBundleTaskCallbacks[iKey][a_strURL] = new SAssetBundleTaskCallback {
            www  = a_www
          , task = a_task
          , callBacks = assetBundleTaskCallbacks[iKey][a_strURL].callBacks
        };

        // SAssetBundleRef is a struct, so the flag is set on a copy and written back.
        if(mapBundleSource.ContainsKey(a_strURL) == true)
        {
            SAssetBundleRef bundleRef = mapBundleSource[a_strURL];

            bundleRef.isLoadAsync = true;

            mapBundleSource[a_strURL] = bundleRef;
        }
    }
    /// <summary>
    /// Averages WWW progress over every pending task in every group: two tasks at 0.5 and 1.0 give
    /// (50 + 100) / 2 = 75. Groups that exist but hold no tasks also yield -1.
    /// </summary>
    static public float GetAssetBundleTaskPersent() // return 0 ~ 100 persent, -1 when nothing is loading
    {
        if(0 == assetBundleTaskCallbacks.Count)
        {
            return -1f;
        }

        uint uiCount = 0;
        float fTotal = 0f;

        foreach(KeyValuePair<int ,Dictionary<string, SAssetBundleTaskCallback>> kv in assetBundleTaskCallbacks)
        {
            foreach(KeyValuePair<string, SAssetBundleTaskCallback> task in kv.Value)
            {
                fTotal += task.Value.www.progress*100;
                uiCount += 1;
            }
        }

        if (0 == uiCount)
            return -1f;

        return fTotal / uiCount;
    }

    static public bool IsActiveWindow( EGAME_WINDOW eGameWindow )
    {
        return false;
    }

    /// <summary>
    /// Turns on the per-frame work in Update, drops any pending scene, streaming or bundle-scene
    /// request and resets both counters.
    /// </summary>
    static public void ResourceLoadedMsg()
    {
        {
            isAssetMoveScene = false;
            isAssetStreaming = false;
            isAssetBundleScene = false;
            isAssetWindow = true;

            orderingResourcesCount = 0;
            assetCount = 0;
        }
 
    }

    /// <summary>
    /// The counters are reset only when no ordered resources are outstanding, that is the count is
    /// zero or below.
    /// </summary>
    static public void AffterResourceLoadedMsg(int iScene)
    {
        if (0 >= orderingResourcesCount)
        {
            orderingResourcesCount = 0;
            assetCount = 0;
        }
    }
    uint updateAssetsCount = 0;
    static bool isUpdateCheck = false;
    /// <summary>
    /// The request is handled by AssetBundleState on a later frame in which no higher-priority flag
    /// is set.
    /// </summary>
    static public void AssetUpdateCheck()
    {
        isUpdateCheck = true;
    }

    static Dictionary<uint, List<SFileAssetInfo>> useBundleRoad;
    /// <summary>
    /// Needs useBundleRoad, which exists only after AssetBundleState has handled an update check; a
    /// missing key returns false with a null list.
    /// </summary>
    static public bool GetBundleInAssetName( uint key, out List<SFileAssetInfo> _fileAssetInfoList )
    {
        return useBundleRoad.TryGetValue(key, out _fileAssetInfoList);
    }

    /// <summary>
    /// Handles at most one request per call, in the order scene move, streaming, bundle scene,
    /// update check; each flag is cleared before its work so that work runs once, and lower flags
    /// wait for later frames.
    /// </summary>
    void AssetBundleState()
    {
        if ( true == isAssetMoveScene )
        {
            isAssetMoveScene = false;
            
			StartCoroutine( AsyncSceneLoadCoroutine() );
        }
		else if ( true == isAssetStreaming )
        {
            isAssetStreaming = false;

            ResourceLoadedMsg();
        }
        else if ( true == isAssetBundleScene )
        {
            isAssetBundleScene = false;

            StartCoroutine( AsyncAssetBundleLoadCoroutine() );
        }
        else if ( true == isUpdateCheck )
        {
            // A new, empty map replaces any previous one on every update check.
            useBundleRoad = new Dictionary<uint, List<SFileAssetInfo>>();

            isUpdateCheck = false;
            updateAssetsCount = 0;
        }
    }

    /// <summary>
    /// Works in passes: keys are collected while enumerating and removed afterwards, because
    /// removing from a Dictionary during foreach throws InvalidOperationException.
    /// </summary>
    void AssetBundleTaskState()
    {
        Dictionary<int, List<string>>              LoadCompleteTask    = new Dictionary<int, List<string>>();
        Dictionary<int, List<string>>              DeleteTask          = new Dictionary<int, List<string>>();

        foreach (KeyValuePair<int, Dictionary<string, SAssetBundleTaskCallback>> kv in assetBundleTaskCallbacks)
        {
            foreach (KeyValuePair<string, SAssetBundleTaskCallback> task in kv.Value)
            {
                // A task counts as finished only when both the download and the task report done;
                // otherwise an entry whose AssetCache is not done is queued for removal and is
                // never cached.
                if (    task.Value.www.isDone
                    &&  task.Value.task.isDone
                   )
                {
                    // 이제 다되었다.
                    if ( false == LoadCompleteTask.ContainsKey( kv.Key ) )
                        LoadCompleteTask[kv.Key] = new List<string>();

                    LoadCompleteTask[kv.Key].Add( task.Key );
                }
                else if ( false == task.Value.task.AssetCache.isDone )
                {
                    // 문제 있다.
                    if (false == DeleteTask.ContainsKey(kv.Key))
                        DeleteTask[kv.Key] = new List<string>();

                    // Loads the asset synchronously on the main thread.
                    task.Value.www.assetBundle.LoadAsset(task.Value.task.Path, typeof(GameObject));

                    DeleteTask[kv.Key].Add(task.Key);
                }
            }
        }


        foreach(KeyValuePair<int,List<string>> kv in LoadCompleteTask)
        {
            foreach(string _key in kv.Value)
            {
                // The entry is removed before it is used, so each finished task is handled once.
                SAssetBundleTaskCallback taskCallBack = assetBundleTaskCallbacks[kv.Key][_key];
                assetBundleTaskCallbacks[kv.Key].Remove(_key);

                Debug.LogWarning("def key: " + _key);

                // With no main asset nothing is cached and the model's callback is cleared; the
                // key must parse as a ushort and be registered in mapModeInfosAndLoadStart, or the
                // indexer throws KeyNotFoundException.
                if (null == taskCallBack.task.AssetCache.mainAsset)
                {
                    for (int i = 0; i < taskCallBack.callBacks.Count; i++)
                    {
                        SAssetModelLoadInfo modelLoadInfo = mapModeInfosAndLoadStart[ushort.Parse( _key )];

                        if ( !modelLoadInfo.Equals(default(SAssetModelLoadInfo)))
                        {
                            modelLoadInfo.callbackAsyncLoadEnd = null;
                            mapModeInfosAndLoadStart[ushort.Parse(_key)] = modelLoadInfo;
                        }
                    }
                    continue;
                }
                else
                {
                    // The pending request of this group is looked up by the download URL.
                    SAssetBundleSetAsync mapAsset = mapAsyncList[kv.Key][taskCallBack.www.url];

                    // A URL is cached once with Version 0; later loads from the same URL only add
                    // to its inAssets.
                    if (!mapBundleCaching.ContainsKey(taskCallBack.www.url))
                        mapBundleCaching[taskCallBack.www.url] = new SAssetBundleSet
                        {
                            Version = 0,
                            URL = taskCallBack.www.url,
                            assetBundle = taskCallBack.task.AssetCache,
                            inAssets = new Dictionary<string, UnityEngine.Object>()
                        };


                    mapBundleCaching[taskCallBack.www.url].inAssets[mapAsset.inAssetName] = taskCallBack.task.AssetCache.mainAsset;
                    if (mapAsyncList.ContainsKey(kv.Key))
                        mapAsyncList[kv.Key].Remove(mapAsset.inAssetName);

                    // The task key doubles as the model id, and id 0 never runs a callback.
                    UInt32 hash = uint.Parse(_key);
                    SAssetModelLoadInfo modelLoadInfo;
                    if (hash != 0 && mapModeInfosAndLoadStart.TryGetValue(hash, out modelLoadInfo))
                    {

                        // The callback receives the main asset cast to GameObject.
                        if (modelLoadInfo.callbackAsyncLoadEnd != null)
                            modelLoadInfo.callbackAsyncLoadEnd((GameObject)taskCallBack.task.AssetCache.mainAsset);

                    }
                    // The callback is then cleared, so a later load of the same model does not
                    // fire it again.
                    for (int i = 0; i < taskCallBack.callBacks.Count; i++)
                    {
                        SAssetModelLoadInfo modelLoadInfo2 = mapModeInfosAndLoadStart[hash];

                        if (!modelLoadInfo2.Equals(default(SAssetModelLoadInfo)))
                        {
                            modelLoadInfo2.callbackAsyncLoadEnd = null;
                            mapModeInfosAndLoadStart[hash] = modelLoadInfo2;
                        }
                    }

                    // Unload(false) frees the bundle data but keeps objects already loaded from
                    // it, such as the main asset stored in inAssets.
                    taskCallBack.www.assetBundle.Unload(false);
                    taskCallBack.www.Dispose();
                    // A cancelled model is dropped at once: every CEffect is stripped from each
                    // GameObject in the cached bundle, Unload(true) also destroys objects loaded
                    // from it, and both the cache entry and the cancel mark are removed.
                    if (loadCancelModelIDs.Contains((UInt32)hash))
                    {                       
                        foreach (UnityEngine.Object o in mapBundleCaching[taskCallBack.www.url].assetBundle.LoadAllAssets())
                        {
                            if (o as GameObject == null)
                            {
                                Debug.LogWarning(o.name + " is not have CEffect");
                                continue;
                            }

                            Component comp = (o as GameObject).GetComponent<CEffect>();

                            // GetComponent returns only the first match, so the loop repeats until
                            // no CEffect is left.
                            while (null != comp)
                            {
                                DestroyImmediate(comp, true);
                                comp = (o as GameObject).GetComponent<CEffect>();
                            }
                        }
                        mapBundleCaching[taskCallBack.www.url].assetBundle.Unload(true);
                        mapBundleCaching.Remove(taskCallBack.www.url);

                        loadCancelModelIDs.Remove((UInt32)hash);
                    }

                    
                }
            }
        }
        
        // Queued entries are removed only now, after enumeration has ended.
        foreach (KeyValuePair<int,List<string>> kv in DeleteTask)
        {
            foreach (string _key in kv.Value)
            {
                assetBundleTaskCallbacks[kv.Key].Remove(_key);
            }
        }
    }

    /// <summary>
    /// The null checks let this run before PreInit; the bundle cache and the model callbacks are
    /// kept.
    /// </summary>
    public static void ClearResources()
    {
        if (null != mapAsyncList)
            mapAsyncList.Clear();
        if (null != assetBundleTaskCallbacks)
            assetBundleTaskCallbacks.Clear();

        if ( null != mapBundleSource )
            mapBundleSource.Clear();

    }

	/// <summary>
	/// 0 until PreInit has read model row 120.
	/// </summary>
	public static uint GetDropItemModelId()
	{
		return DropItemModelId;
	}

}
