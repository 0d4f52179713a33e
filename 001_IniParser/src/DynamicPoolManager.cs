using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Dynamic Pool 관리
/// </summary>
public class DynamicPoolManager : MonoBehaviour
{
    public List<DynamicPrefabPool>          PrefabPoolCollection;
    public List<string>                     DynamicPrefabNames;

    private Dictionary<string, DynamicPrefabPool>
                                            Pools = new Dictionary<string, DynamicPrefabPool>();
    private Transform                       m_Transform;

    private int                             m_InitPoolCnt;

    private Dictionary<KeyValuePair<int, int>, List<Action>>
                                            m_DicInitPrefabPool = new Dictionary<KeyValuePair<int, int>, List<Action>>();


    // Properties

    public Transform BaseTransform { get { return m_Transform; } }

    //-----------

    // Events

    private void Awake()
    {
        if (Global.DynamicPoolMgr != null)
        {
            Destroy(this.gameObject);

#if _DEBUG
            Debug.LogWarning("DynamicPoolMgr 는 이미 존제 합니다.");
#endif
            return;
        }

        Global.DynamicPoolMgr = this;
        m_Transform = transform;

        DontDestroyOnLoad(this);

        StartUpdate();
    }

    private void Start()
    {
        InitFirstData();
    }

    private void OnLevelWasLoaded()
    {
        ClearDynamic();
    }

    //------

    /// <summary> Removing Unused Prefab - Update</summary>
    private void StartUpdate()
    {
        StopCoroutine("Co_Update");
        StartCoroutine("Co_Update");
    }

    IEnumerator Co_Update()
    {
        WaitForSeconds m_WaitForSeconds = new WaitForSeconds(1f);

        while (true)
        {
            yield return m_WaitForSeconds;

            var i = 0;
            while (i < PrefabPoolCollection.Count)
            {
                PrefabPoolCollection[i].Poll();

                i++;
            }
        }
    }

    //------
    private void InitFirstData()
    {
        int preAlloc = 10;
        int cullAbove = 10;
        switch (Global.GameMgr.m_Option.DevieMemoryLevel) {
        case EDEVICE_MEMORY_LEVEL.Low:    preAlloc = 10; cullAbove = 10; break;
        case EDEVICE_MEMORY_LEVEL.Normal: preAlloc = 10; cullAbove = 20; break;
        case EDEVICE_MEMORY_LEVEL.High:   preAlloc = 10; cullAbove = 20; break;
        }
        AddPool("BaseCha", false, EDYNAMIC_POOL_TYPE.ModelFile, 1, preAlloc, 4, false, 0, true, cullAbove, 30, 0);
    }

    // base 와 여러개의 몬스터 모델링 쉐이더가 바뀌지 않으므로
    // 메모리를 위해 201을 허용 할지 여부를 찾는다.
    // 새로 모델링하지 말고
    // 이펙트 는 파일들을 합쳐서 배칭 후 각 파일을 참조하는 부분을 변경하게 하면
    // 공유가 가능하니 모델링을 추가하지 말도록 한다.
    private bool IsHardLimit(int FileId)
    {
        if (FileId == 51 || FileId == 53 || FileId == 57)
        {
            return true;
        }
        if (FileId >= 100 && FileId < 400)
        {
            return true;
        }
        if (FileId >= 500 && FileId < 700)
        {
            return true;
        }
        if (FileId >= 1000 && FileId < 2000) // effect
        {
            return true;
        }

        return false;
    }

    //-----------

    /// <summary> 캐릭터 들어갈때 모든 것들을 이펙트를 걸게끔 셋팅</summary>
    public void SetHardLimitAll(bool HardLimit)
    {
        int type = (int)EDYNAMIC_POOL_TYPE.File;

        for (int i = 0; i < PrefabPoolCollection.Count; i++)
        {
            if (PrefabPoolCollection[i].PoolType != type) continue;

            if (IsHardLimit(PrefabPoolCollection[i].FileID))
            {
                if (PrefabPoolCollection[i].HardLimit != HardLimit)
                {
                    PrefabPoolCollection[i].HardLimit = HardLimit;

#if _DEBUG
                    if (HardLimit)
                    {
                        Debug.LogWarning("HardLimit FileID: " + PrefabPoolCollection[i].FileID);
                    }
#endif
                }
            }
        }
    }

    /// <summary> 캐릭터 뷰 일때 이펙트 퀄리티 높일지 여부</summary>
    public bool CalcPoolHardLimit(bool QuailtyUp)
    {
        bool done = false;
        bool ret = true;
        int type = (int)EDYNAMIC_POOL_TYPE.File;

        int maxLimit;
        int minLimit;

        for (int i = 0; i < PrefabPoolCollection.Count; i++)
        {
            if (PrefabPoolCollection[i].PoolType != type) continue;

            Global.EffectMgr.GetLimit (PrefabPoolCollection [i].FileID, out minLimit, out maxLimit);
            if(minLimit == 0 && maxLimit == 0) continue;
            
            if (PrefabPoolCollection[i].HardLimit) // limit on
            {
                ret = false;

                int calcLimit = Mathf.RoundToInt(maxLimit * 0.20f);

                if (QuailtyUp)
                {
                    PrefabPoolCollection[i].Limit += calcLimit;
                    if (PrefabPoolCollection[i].Limit >= maxLimit)
                    {
                        PrefabPoolCollection[i].Limit = maxLimit;
                        done = true;
                    }
                }
                else
                {
                    PrefabPoolCollection[i].Limit -= calcLimit;
                    if (PrefabPoolCollection[i].Limit <= minLimit)
                    {
                        PrefabPoolCollection[i].Limit = minLimit;
                        done = true;
                    }
                }

#if _DEBUG
                Debug.Log(name + " CalcPoolHardLimit: " + PrefabPoolCollection[i].Limit + " FileID: " + PrefabPoolCollection[i].FileID);
                if (PrefabPoolCollection[i].Limit == 0)
                {
                    Debug.LogError("Err limit is 0");
                }
#endif
            }
        }

        if (ret)
        {
            return true;
        }

        return done;
    }
    /// <summary> 캐릭트 뷰 일때 이펙트 퀄리티 높일지 여부</summary>
    public void ResetPoolCullAbove()
    {
        int type = (int)EDYNAMIC_POOL_TYPE.File;

        for (int i = 0; i < PrefabPoolCollection.Count; i++)
        {
            if (PrefabPoolCollection[i].PoolType != type) continue;

            if (Global.EffectMgr.IsCullAbove(PrefabPoolCollection[i].FileID))
            {
                int cnt = Global.EffectMgr.GetCalcEffectCullAboveCnt(PrefabPoolCollection[i].FileID);
                if (cnt == 0)
                {
                    PrefabPoolCollection[i].PoolReleaseTime = 30;
                }
                else
                {
                    if (PrefabPoolCollection[i].PoolReleaseTime != 0)
                    {
                        PrefabPoolCollection[i].PoolReleaseTime = 0;
                    }

                    PrefabPoolCollection[i].CullAbove = cnt;

#if _DEBUG
                    Debug.Log(gameObject.name + " ResetPoolCullAbove: " + cnt + " FileID: " + PrefabPoolCollection[i].FileID);
#endif
                }
            }
        }
    }

    /// <summary> Add PrefabPool </summary>
    public void AddPool(string PrefabName, bool isDestroyOnLoad, EDYNAMIC_POOL_TYPE PoolType, int FileID, int PreAlloc, int AllocBlock, bool HardLimit, int Limit, bool Cull, int CullAbove, float CullDelay, float PoolRelaseTime)
    {
        DynamicPrefabPool pool = new DynamicPrefabPool();

        if (PrefabPoolCollection == null)
        {
            PrefabPoolCollection = new List<DynamicPrefabPool>();
        }

        pool.isDestroyOnLoad = isDestroyOnLoad;
        pool.Prefab = null;
        pool.PrefabName = PrefabName;
        pool.PoolType = (int)PoolType;
        pool.FileID = FileID;
        pool.PreAlloc = PreAlloc;
        pool.AllocBlock = AllocBlock;
        pool.HardLimit = HardLimit;
        pool.Limit = Limit;
        pool.Cull = Cull;
        pool.CullAbove = CullAbove;
        pool.CullDelay = CullDelay;
        pool.PoolReleaseTime = PoolRelaseTime;

        PrefabPoolCollection.Add(pool);
    }

    public void AddNullPrefabPoolEvent(int PoolType, int FileID, Action CompleteInitialze)
    {
        var key = new KeyValuePair<int, int>(PoolType, FileID);
        if (m_DicInitPrefabPool.ContainsKey(key))
        {
            m_DicInitPrefabPool[key].Add(CompleteInitialze);
        }
        else
        {
            Debug.LogError("error.. FileID: " + FileID);
        }
    }

    public void InitNullPrefabPool(int PoolType, int FileID, bool Async, Action CompleteInitialze)
    {
        if (PrefabPoolCollection == null)
        {
#if _DEBUG
            Debug.LogWarning("PrefabPoolCollection is null");
#endif
            return;
        }

        Transform curTrans = transform;

        var idx = PrefabPoolCollection.FindIndex((pool) => { return pool.FileID == FileID && pool.PoolType == PoolType; });

        if (idx == -1)
        {
            Debug.LogError("Error FileID: " + FileID);
            return;
        }

        DynamicPrefabPool pp = PrefabPoolCollection[idx];

        if (pp.Prefab == null)
        {
            switch ((EDYNAMIC_POOL_TYPE)pp.PoolType)
            {
            case EDYNAMIC_POOL_TYPE.ModelFile:
                
                string BundleName = Global.DataMgr.GetModelBundleName((uint)pp.FileID);
                if (string.IsNullOrEmpty(BundleName))
                {
                    string AssetName = Global.DataMgr.GetModelFileName((uint)pp.FileID, true);

                    List<Action> List = new List<Action>();
                    List.Add(CompleteInitialze);
                    m_DicInitPrefabPool.Add(new KeyValuePair<int, int>(pp.PoolType, pp.FileID), List);

                    if (Async)
                    {
                        Global.AssetBundleMgr.LoadCacheAsync(AssetName, delegate(UnityEngine.Object res) 
                        {
                            if (res == null)
                            {
                                return;
                            }

                            GameObject go = (GameObject)res;
                            var po = go.GetComponent<DynamicPoolObject>();

                            if (po == null)
                            {
                                Debug.LogError(string.Format("PO == null AssetName: {0}", AssetName));
                            }
                            else
                            {
                                if (!Pools.ContainsKey(po.PrefabName))
                                {
                                    pp.Prefab = po;
                                    pp.Awake(curTrans);

                                    Pools.Add(pp.Prefab.PrefabName, pp);
                                }
                            }

                            var key = new KeyValuePair<int, int>(pp.PoolType, pp.FileID);
                            if (m_DicInitPrefabPool.ContainsKey(key))
                            {
                                var actionList = m_DicInitPrefabPool[key];
                                for (int i = 0; i < actionList.Count; i++)
                                {
                                    actionList[i].Invoke();
                                }

                                m_DicInitPrefabPool.Remove(key);
                            }
                        });
                    }
                    else
                    {
                        Global.AssetBundleMgr.LoadCache(AssetName, delegate(UnityEngine.Object res) 
                        {
                            if (res == null)
                            {
                                return;
                            }

                            GameObject go = (GameObject)res;
                            var po = go.GetComponent<DynamicPoolObject>();

                            if (po == null)
                            {
                                Debug.LogError(string.Format("PO == null AssetName: {0}", AssetName));
                            }
                            else
                            {
                                if (!Pools.ContainsKey(po.PrefabName))
                                {
                                    pp.Prefab = po;
                                    pp.Awake(curTrans);

                                    Pools.Add(pp.Prefab.PrefabName, pp);
                                }
                            }

                            var key = new KeyValuePair<int, int>(pp.PoolType, pp.FileID);
                            if (m_DicInitPrefabPool.ContainsKey(key))
                            {
                                var actionList = m_DicInitPrefabPool[key];
                                for (int i = 0; i < actionList.Count; i++)
                                {
                                    actionList[i].Invoke();
                                }

                                m_DicInitPrefabPool.Remove(key);
                            }
                        });
                    }
                }
                else
                {
                    string InAssetName = Global.DataMgr.GetModelFileName((uint)pp.FileID, false);

                    Global.AssetBundleMgr.LoadSetCache(BundleName, InAssetName, delegate(UnityEngine.Object res) 
                    {
                        if (res == null)
                        {
                            return;
                        }

                        GameObject go = (GameObject)res;
                        //----------- Shader Replacement
                  
                        Global.AssetBundleMgr.RecoverShader(go);
                        //-----------

                        var po = go.GetComponent<DynamicPoolObject>();

                        if (po == null)
                        {
                            Debug.LogError(string.Format("PO == null bundleName:{0} inAssetName:{1}", BundleName, InAssetName));
                        }
                        else
                        {
                            pp.Prefab = po;
                            pp.Awake(curTrans);

                            Pools.Add(pp.Prefab.PrefabName, pp);
                        }

                        if (CompleteInitialze != null)
                        {
                            CompleteInitialze();
                        }
                    }); 
                }
                break;
            case EDYNAMIC_POOL_TYPE.File:
                SFileList? FileList = Global.DataMgr.GetFileList((uint)pp.FileID);
                if (!FileList.HasValue)
                {
                    Debug.LogError(string.Format("FileList == null FileID:{0}", pp.FileID));
                    return;
                }


                var aList = new List<Action>();
                aList.Add(CompleteInitialze);
                m_DicInitPrefabPool.Add(new KeyValuePair<int, int>(pp.PoolType, pp.FileID), aList);

                Action<UnityEngine.Object> cb = delegate(UnityEngine.Object res) 
                {
                    if (res == null)
                    {
                        return;
                    }

                    GameObject go = (GameObject)res;
                    var po = go.GetComponent<DynamicPoolObject>();

                    if (po == null)
                    {
                        Debug.LogError("PO == null");
                        if (CompleteInitialze != null)
                        {
                            CompleteInitialze();
                        }
                        return;
                    }

                    pp.Prefab = po;
                    pp.Awake(curTrans);

                    Pools.Add(pp.Prefab.PrefabName, pp);

                    // 추가 이펙트 로딩이 끝난것 처리
                    var key = new KeyValuePair<int, int>(pp.PoolType, pp.FileID);
                    if (m_DicInitPrefabPool.ContainsKey(key))
                    {
                        var actionList = m_DicInitPrefabPool[key];
                        for (int i = 0; i < actionList.Count; i++)
                        {
                            actionList[i].Invoke();
                        }

                        m_DicInitPrefabPool.Remove(key);
                    }
                };

                switch ((ERESOURCE_PATH)FileList.Value.PathType)
                {
                    // File 번들 로딩로직들은 DynamicPoolManager(DPM)에 모아 뒀음. 따로 사용할 경우는 DPM로직을 참고하세요.
                case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT:
                case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT_POOL:
                    if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
                    {
                        Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FileList.Value.FilePath, cb);
                    }
                    else
                    {
                        Global.AssetBundleMgr.LoadCache(FileList.Value.AssetName, cb);
                    }
                    break;
                default:
                    Global.AssetBundleMgr.LoadCacheAsync(FileList.Value.AssetName, cb);
                    break;
                }
                break;
            default:

                Debug.LogError("Out of Range...EDYNAMIC_POOL_TYPE: " + pp.PoolType);

                return;
            }
        }
        else
        {
            Debug.LogError("pp.Prefab != null fileID: " + pp.FileID);
        }
    }

    // 모델링 lod 을 로드하기 위함
    public void InitNullPrefabPools(int PoolType, int FileID, Action CompleteInitialze)
    {
        if (PrefabPoolCollection == null)
        {
            return;
        }

        Transform curTrans = transform;
        int idx = PrefabPoolCollection.FindIndex((pool) => { return pool.FileID == FileID && pool.PoolType == PoolType; });

        if (idx == -1)
        {
            Debug.LogError("Error FileID: " + FileID);
            return;
        }


        DynamicPrefabPool pp = PrefabPoolCollection[idx];

        if (pp.Prefab == null)
        {
            if (pp == null)
            {
#if _DEBUG
                Debug.LogWarning("pp == null");
#endif
                return;
            }

            if (pp.Prefab == null)
            {
                switch ((EDYNAMIC_POOL_TYPE)pp.PoolType)
                {
                case EDYNAMIC_POOL_TYPE.ModelFile:
                    string BundleName = Global.DataMgr.GetModelBundleName((uint)pp.FileID);
                    if (string.IsNullOrEmpty(BundleName))
                    {
                        string AssetName = Global.DataMgr.GetModelFileName((uint)pp.FileID, true);

                        var List = new List<Action>();
                        List.Add(CompleteInitialze);
                        m_DicInitPrefabPool.Add(new KeyValuePair<int, int>(pp.PoolType, pp.FileID), List);
                        
                        Action<UnityEngine.Object> cb = delegate ( UnityEngine.Object res ) 
                        {
                            if (res == null)
                            {
                                return;
                            }

                            GameObject go = (GameObject)res;
                            var po = go.GetComponent<DynamicPoolObject>();

                            if (po == null)
                            {
                                Debug.LogError(string.Format("PO == null AssetName: {0}", AssetName));
                            }
                            else
                            {
                                if (!Pools.ContainsKey(po.PrefabName))
                                {
                                    pp.Prefab = po;
                                    pp.Awake(curTrans);

                                    Pools.Add(pp.Prefab.PrefabName, pp);
                                }
                            }

                            var key = new KeyValuePair<int, int>(pp.PoolType, pp.FileID);
                            if (m_DicInitPrefabPool.ContainsKey(key))
                            {
                                var actionList = m_DicInitPrefabPool[key];
                                m_DicInitPrefabPool.Remove(key);
                                for (int i = 0; i < actionList.Count; i++)
                                {
                                    if (actionList[i] != null)
                                    {
                                        actionList[i].Invoke();
                                    }
                                }
                            }
                        };

                        // skill file처리
                        Global.AssetBundleMgr.LoadCache(AssetName, cb );
                    }
                    else
                    {
                        var InAssetName = Global.DataMgr.GetModelFileName((uint)pp.FileID, false);

                        Global.AssetBundleMgr.LoadSetCache(BundleName, InAssetName, delegate(UnityEngine.Object res) 
                        {
                            if (res == null)
                            {
                                return;
                            }

                            GameObject go = (GameObject)res;

                            Global.AssetBundleMgr.RecoverShader(go);
 
                            var po = go.GetComponent<DynamicPoolObject>();

                            if (po == null)
                            {
                                Debug.LogError(string.Format("PO == null bundleName:{0} inAssetName:{1}", BundleName, InAssetName));
                            }
                            else
                            {
                                pp.Prefab = po;
                                pp.Awake(curTrans);

                                Pools.Add(pp.Prefab.PrefabName, pp);
                            }

                            if (CompleteInitialze != null)
                            {
                                CompleteInitialze();
                            }
                        }); 
                    }
                    break;
                case EDYNAMIC_POOL_TYPE.File:
                    SFileList? FileList = Global.DataMgr.GetFileList((uint)pp.FileID);
                    if (!FileList.HasValue)
                    {
                        Debug.LogError("FileList == null");
                        return;
                    }

                    Global.AssetBundleMgr.LoadCache(FileList.Value.AssetName, delegate(UnityEngine.Object res) 
                    {
                        if (res == null)
                        {
                            return;
                        }

                        GameObject go = (GameObject)res;
                        var po = go.GetComponent<DynamicPoolObject>();

                        if (po == null)
                        {
                            Debug.LogError("PO == null");
                        }
                        else
                        {
                            pp.Prefab = po;
                            pp.Awake(curTrans);

                            Pools.Add(pp.Prefab.PrefabName, pp);
                        }

                        if (CompleteInitialze != null)
                        {
                            CompleteInitialze();
                        }
                    }); 
                    break;
                default:

                    Debug.LogError("Out of Range...EDYNAMIC_POOL_TYPE: " + pp.PoolType);

                    return;
                }
            }
        }
    }

    public void RemovePool(int PoolType, int FileID)
    {
        switch ((EDYNAMIC_POOL_TYPE)PoolType)
        {
        case EDYNAMIC_POOL_TYPE.ModelFile:
            {
                var FileList = Global.DataMgr.GetModelFileList((uint)FileID);
                DynamicPrefabPool DPP = null;

                // modelfile 은 base / normal 두개가 있음
                if (Pools.TryGetValue(FileList.Value.FilePath01, out DPP))
                {
                    var fileName = string.Format("{0}.unity3d", Path.GetFileName(FileList.Value.FilePath01));
                    Global.AssetBundleMgr.ReleaseCallbackAsync(fileName);
                    DPP.DestroyAll();

                    var idx = PrefabPoolCollection.FindIndex
                        (
                            (r) =>
                            {
                                return r.FileID == DPP.FileID && r.PoolType == PoolType;
                            }
                        );

                    PrefabPoolCollection.RemoveAt(idx);
                    Pools.Remove(FileList.Value.FilePath01);
                }
            }
            break;
        case EDYNAMIC_POOL_TYPE.File:
            {
                var FileList = Global.DataMgr.GetFileList((uint)FileID);
                DynamicPrefabPool DPP = null;

                if (Pools.TryGetValue(FileList.Value.FilePath, out DPP))
                {
                    if (FileList.Value.PathType == (int)ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT)
                    {
                        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
                        {
                            Global.AssetBundleMgr.ReleaseBundleSet(GlobalValue.g_EffectName, FileList.Value.AssetName);
                        }
                        else
                        {
                            Global.AssetBundleMgr.ReleaseCallbackAsync(FileList.Value.AssetName);
                        }
                    }
                    else
                    {
                        Global.AssetBundleMgr.ReleaseCallbackAsync(FileList.Value.AssetName);
                    }

                    DPP.DestroyAll();

                    var idx = PrefabPoolCollection.FindIndex
                    (
                        (r) =>
                        {
                            return r.FileID == DPP.FileID && r.PoolType == PoolType;
                        }
                    );

                    PrefabPoolCollection.RemoveAt(idx);
                    Pools.Remove(FileList.Value.FilePath);
                }
            }
            break;
        default:
            Debug.LogError("Out of Range");
            return;
        }

    }

    public void ClearDynamic()
    {
        // clear Dictionary
        List<string> Keys = new List<string>();

        Dictionary<string, DynamicPrefabPool>.Enumerator IE = Pools.GetEnumerator();

        while (IE.MoveNext())
        {
            if (IE.Current.Value.isDestroyOnLoad)
            {
                IE.Current.Value.DestroyAll();

                var idx = PrefabPoolCollection.FindIndex
                    (
                        (r) =>
                        {
                            return r.FileID == IE.Current.Value.FileID && r.PoolType == IE.Current.Value.PoolType;
                        }
                    );

                PrefabPoolCollection.RemoveAt(idx);

                Keys.Add(IE.Current.Key);
            }
        }

        if (Keys.Count > 0)
        {
            for (int i = 0; i < Keys.Count; i++)
            {
                Pools.Remove(Keys[i]);

            }
            Resources.UnloadUnusedAssets();
        }
    }

    // newbie code 설치전 호출하는 경우
    public void InitializePrefabPools(Action CompleteInitialze)
    {
        if (PrefabPoolCollection == null)
        {
#if _DEBUG
            Debug.LogWarning("PrefabPoolCollection is null");
#endif
            return;
        }

        Transform curTrans = transform;

        m_InitPoolCnt = 1; // 루프가 끝날 때까지 완료 콜백 보류

        for (int i = 0; i < PrefabPoolCollection.Count; i++)
        {
            DynamicPrefabPool pp = PrefabPoolCollection[i];

            if (pp == null)
            {
                Debug.LogWarning("pp == null");
                continue;
            }

            if (pp.Prefab == null)
            {
                m_InitPoolCnt++;

                switch ((EDYNAMIC_POOL_TYPE)pp.PoolType)
                {
                case EDYNAMIC_POOL_TYPE.ModelFile:
                    string BundleName = Global.DataMgr.GetModelBundleName((uint)pp.FileID);
                    if (string.IsNullOrEmpty(BundleName)) // base 번들 이름이 없음
                    {
                        string AssetName = Global.DataMgr.GetModelFileName((uint)pp.FileID, true);
                        Global.AssetBundleMgr.LoadCacheAsync(AssetName, delegate(UnityEngine.Object res) 
                        {
                            if (res == null)
                            {
                                return;
                            }

                            GameObject go = (GameObject)res;
                            var po = go.GetComponent<DynamicPoolObject>();

                            if (po == null)
                            {
                                Debug.LogError("PO == null");
                            }
                            else
                            {
                                pp.Prefab = po;
                                pp.Awake(curTrans);

                                Pools.Add(pp.Prefab.PrefabName, pp);
                            }

                            if (--m_InitPoolCnt == 0 && CompleteInitialze != null)
                            {
                                CompleteInitialze();
                            }
                        });
                    }
                    else
                    {
                        var InAssetName = Global.DataMgr.GetModelFileName((uint)pp.FileID, true); // 다른 Bundle 을 참조

                        Global.AssetBundleMgr.LoadSetCache(BundleName, InAssetName, delegate(UnityEngine.Object res) 
                        {
                            if (res == null)
                            {
                                return;
                            }

                            GameObject go = (GameObject)res;
                            var po = go.GetComponent<DynamicPoolObject>();

                            if (po == null)
                            {
                                Debug.LogError("PO == null");
                            }
                            else
                            {
                                pp.Prefab = po;
                                pp.Awake(curTrans);

                                Pools.Add(pp.Prefab.PrefabName, pp);
                            }

                            if (--m_InitPoolCnt == 0 && CompleteInitialze != null)
                            {
                                CompleteInitialze();
                            }
                        }); 
                    }
                    break;
                case EDYNAMIC_POOL_TYPE.File:
                    SFileList? FileList = Global.DataMgr.GetFileList((uint)pp.FileID);
                    if (!FileList.HasValue)
                    {
                        Debug.LogError("FileList == null");
                        return;
                    }

                    Global.AssetBundleMgr.LoadCacheAsync(FileList.Value.AssetName, delegate(UnityEngine.Object res) 
                    {
                        if (res == null)
                        {
                            return;
                        }

                        GameObject go = (GameObject)res;
                        var po = go.GetComponent<DynamicPoolObject>();

                        if (po == null)
                        {
                            Debug.LogError("PO == null");
                        }
                        else
                        {
                            pp.Prefab = po;
                            pp.Awake(curTrans);

                            Pools.Add(pp.Prefab.PrefabName, pp);
                        }

                        if (--m_InitPoolCnt == 0 && CompleteInitialze != null)
                        {
                            CompleteInitialze();
                        }
                    }); 
                    break;
                default:

                    Debug.LogError("Out of Range...EDYNAMIC_POOL_TYPE: " + pp.PoolType);

                    return;
                }
            }
            else if (!Pools.ContainsKey(pp.Prefab.PrefabName))
            {
                pp.Awake(curTrans);
                Pools.Add(pp.Prefab.PrefabName, pp); // Pool의 주인은 본인임
            }
        }

        if (--m_InitPoolCnt == 0 && CompleteInitialze != null)
        {
            CompleteInitialze();
        }
    }

    public bool PoolExists(string name)
    {
        return Pools.ContainsKey(name);
    }

    public EDYNAMIC_POOL_STATE GetPoolState(string name)
    {
        DynamicPrefabPool Prefab;
        var bFind = Pools.TryGetValue(name, out Prefab);
        
        if (bFind == true)
        {
            if (Prefab.Prefab == null)
            {
                return EDYNAMIC_POOL_STATE.LoadAsset;
            }
                
            return EDYNAMIC_POOL_STATE.Complete;
        }

        var idx = PrefabPoolCollection.FindIndex((pp) => { return pp.PrefabName == name; });

        if (idx == -1)
        {
            return EDYNAMIC_POOL_STATE.EmptyPool;
        }

        return EDYNAMIC_POOL_STATE.LoadAsset;
    }

    public bool PoolExists(GameObject go)
    {
        var po = go.GetComponent<DynamicPoolObject>();

        return (po != null) && Pools.ContainsKey(po.PrefabName);
    }

    // Spawn from the collection of pool
    public GameObject Spawn(string name)
    {
        DynamicPrefabPool pool;

        if (Pools.TryGetValue(name, out pool))
        {
            return pool.Spawn();
        }

        return null;
    }

    public void PreloadPoolTime(string name)
    {
        DynamicPrefabPool pool;

        if (Pools.TryGetValue(name, out pool))
        {
            pool.PreloadPoolTime();
        }
    }

    // Spawn from the Pool collection, if not found, then Instantiate from go.
    public GameObject Spawn(GameObject go)
    {
        var po = go.GetComponent<DynamicPoolObject>();

        if (po != null && PoolExists(po.PrefabName))
        {
            return Pools[po.PrefabName].Spawn();
        }

        // assume it wasn't a pooled object or the pool wasn't found
        GameObject instantiate = UnityEngine.Object.Instantiate(go) as GameObject;

        if (transform != null)
        {
            instantiate.transform.parent = transform;
        }

        return instantiate;
    }

    // Despawn gameObject
    public void Despawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        var po = go.GetComponent<DynamicPoolObject>();
        
        if (po == null || !PoolExists(po.PrefabName))
        {
            UnityEngine.Object.Destroy(go);
        }
        else
        {
            Pools[po.PrefabName].Despawn(go);
        }
    }


    public delegate void AsyncCallback(GameObject PoolGO);

    public void SpawnAsync(string name, uint ObjectID, AsyncCallback callback)
    {
        DynamicPrefabPool pool;
        if (Pools.TryGetValue(name, out pool))
        {
            pool.AsyncSpawn(callback);
        }
        else
        {
            callback(null);

            Debug.LogWarning("serach not found DPP");
        }
    }
}
