/*
 * Drives field changes through one persistent component registered as Global.SceneMgr.
 * LoadLevel_Scene(ushort) looks up the field definition and records it as the loading field. A
 * coroutine then switches to the Loading scene, fetches the target scene bundle through
 * AssetBundleMgr and runs Co_LoadScene. Co_LoadScene destroys the old scene script, loads the
 * scene, creates the new script, promotes the loading field to current and calls
 * CompleteLoadLevel. The scene scripts call back into CompleteMapInformation or Complete_Select,
 * whose coroutines wait for the camera and terrain, apply terrain options and request map entry or
 * the character list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections;

public class CSceneManager : MonoBehaviour
{
    //맵 아이디.
    private ushort m_CurrentFieldID;
    /// <summary>
    /// This is the field being loaded: it is set before a load coroutine starts and reset to 0 once
    /// Co_LoadScene promotes it to the current field.
    /// </summary>
    private ushort m_LoadingFieldID;

    /// <summary>
    /// These definitions match the two IDs; each is null when its lookup failed, and m_LoadingDef
    /// is null when no load is pending.
    /// </summary>
    private SFieldDEF? m_CurrentDef;
    private SFieldDEF? m_LoadingDef;

    //Scene - Script.
    private CSceneBase m_CurSceneBase;
    public CSceneBase CurSceneBase
    {
        get { return m_CurSceneBase; }
        set { m_CurSceneBase = value; }
    }
    public ushort CurrentFieldID 
    {
        get { return m_CurrentFieldID; }
        set { m_CurrentFieldID = value; }
    }

    public ushort LoadingFieldID
    {
        get { return m_LoadingFieldID; }
        set { m_LoadingFieldID = value; }
    }

    public SFieldDEF? CurrentDef
    {
        get { return m_CurrentDef; }
        set { m_CurrentDef = value; }
    }

    public SFieldDEF? LoadingDef
    {
        get { return m_LoadingDef; }
        set { m_LoadingDef = value; }
    }

    //=================================================================================
	[Obfuscation(Exclude = true)]
    private void Awake()
    {
        // Only the first instance becomes Global.SceneMgr; a later one returns here and leaves the
        // shared state untouched.
        if (Global.SceneMgr != null)
        {
            return;
        }

        Global.SceneMgr = this;

        //초기 Field
        m_CurrentFieldID = (ushort)EMAP.Login;

        //현재 Def
        m_CurrentDef = Global.DataMgr.GetFieldDef(m_CurrentFieldID);

        //현재 SceneBase
        m_CurSceneBase = CreateSceneBase(m_CurrentFieldID);
        // CompleteLoadLevel is not called for this first scene; only Co_LoadScene calls it.
        m_CurSceneBase.Init();
    }

	[Obfuscation(Exclude = true)]
    private void Start()
    {
        // This keeps the manager alive across the LoadLevelAsync calls below, which replace the
        // whole scene.
        DontDestroyOnLoad(this);
    }

    public bool IsGameScene()
    {
        // Any field ID greater than EMAP.Select counts as a game scene; only the current field is
        // checked, not the loading one.
        if(CurrentFieldID > (ushort)EMAP.Select)
        {
            return true;
        }

        return false;
    }
    public bool IsSelectScene()
    {
        // This is true while the select scene is current or is being loaded, since LoadingFieldID
        // holds the target until Co_LoadScene finishes.
        if (CurrentFieldID == (ushort)EMAP.Select)
        {
            return true;
        }

        if (LoadingFieldID == (ushort)EMAP.Select)
        {
            return true;
        }

        return false;
    }
	
	public bool IsPvpMap()
	{
		// With no current definition the map reads as non-PvP; any nonzero PvpType counts as PvP.
		if(m_CurrentDef!=null)
		{
			if(m_CurrentDef.Value.PvpType!=0)
			{
				return true;	
			}
		}
		
		return false;
	}

    //=================================================================================
    public virtual void LoadLevel_Scene(ushort FieldID)
    {
        // BGM is cleared, and auto quality may be paused, before the definition lookup, so both
        // happen even when the lookup fails and no load starts.
        Global.SoundAction.ClearBGM();

        if (FieldID != (ushort)EMAP.Login && Global.GameMgr.m_Option.autoQuality)
        {
            Global.autoQuality.SetPause();
        }

        Global.AssetBundleMgr.ClearPreloadFromDungeonOrField(FieldID);

        SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(FieldID);

        if (FieldDef!=null)
        {
            // The loading state is set before the load begins; Co_LoadScene later reads
            // LoadingFieldID to choose the new scene script.
            LoadingFieldID = FieldID;
            LoadingDef = FieldDef;

            LoadLevel_Scene(FieldDef.Value.SceneName);
        }
        else
        {
            Debug.Log("LoadLevel_Scene err");
        }
    }

    public void LoadLevel_Scene(string SceneName)
    {
        Global.WindowMgr.OpenLoadingWindow(true);
        Global.ObjectMgr.LoadLevelClear();

        // Stopping by name first makes a repeated request restart this step instead of running
        // twice; a name-based stop only affects coroutines that were started by name.
        this.StopCoroutine("Coroutine_LoadLevel_Scene");
        this.StartCoroutine("Coroutine_LoadLevel_Scene", SceneName);
    }

    IEnumerator Coroutine_LoadLevel_Scene(string SceneName)
    {
        // Global.IsLoading stays true from here until Co_LoadScene has promoted the field, just
        // before CompleteLoadLevel.
        Global.IsLoading = true;
        Global.GameMgr.StartLoadLevel();
        Global.WindowMgr.StartLoadLevel();
        Global.SoundAction.Enable(false);

        // The Loading scene is entered first, so the old scene's objects are gone before the
        // target bundle is fetched.
        yield return Application.LoadLevelAsync("Loading");
        // The bundle is requested as the scene name plus ".unity3d", for example "Field01" becomes
        // "Field01.unity3d". On failure the message box offers only OK, and its callback quits the
        // application.
        Global.AssetBundleMgr.LoadCacheScene(SceneName + ".unity3d", OnLoadProgress, (bool success) =>
        {
            if (success)
            {
                StartCoroutine("Co_LoadScene", SceneName);
            }
            else
            {
                Debug.LogWarning("LoadCacheScene false");

                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(258), EMSG_BOX_STYLE.OK, null, (bool bResult) =>
                {
                    Global.GameMgr.AppliactionQuit();
                });
            }
        });
    }

    [Obfuscation(Exclude = true)]
    void OnLoadProgress(float Progress)
    {

    }

    IEnumerator Co_LoadScene(string SceneName)
    {
        // The previous scene script, created by Awake or by an earlier pass through this
        // coroutine, is torn down before the new scene loads.
        CurSceneBase.Destroy();
        CurSceneBase = null;

        Global.ObjectMgr.ClearAndCheckErrorData();

        CLoadingWindow LoadingWin = Global.WindowMgr.OpenLoadingWindow(true);

        AsyncOperation async = Application.LoadLevelAsync(SceneName);

        // This polls once per frame; progress runs from 0 to 1 and is shown as a percent, so 0.45
        // is formatted as 45.
        while (!async.isDone)
        {
            if (LoadingWin != null)
            {
                LoadingWin.UpdateLoading(string.Format(Global.DataMgr.GetPatchText(20001), async.progress * 100.0f), async.progress);
            }
            Debug.Log("Loading " + async.progress);
            yield return 0;
        }

        if (LoadingWin != null)
        {
            // Once isDone is reached the bar is forced to 100 and full, because the last polled
            // progress may be below 1.
            LoadingWin.SetLoading(string.Format(Global.DataMgr.GetPatchText(20001), 100), 1.0f);
        }

        Global.SoundAction.Enable(true);

        // The order matters: Init runs while CurrentFieldID still holds the old field, the IDs and
        // definitions are promoted next, and CompleteLoadLevel runs last so it sees the new field
        // with IsLoading false.
        CurSceneBase = CreateSceneBase(LoadingFieldID);
        CurSceneBase.Init();

        CurrentFieldID = LoadingFieldID;
        LoadingFieldID = 0;

        m_CurrentDef = m_LoadingDef;
        m_LoadingDef = null;

        Global.IsLoading = false;

        CurSceneBase.CompleteLoadLevel();
    }

    /// <summary>
    /// Login and Select get their own scripts; every other ID, including an unknown one, gets
    /// CSceneGame.
    /// </summary>
    CSceneBase CreateSceneBase(ushort FieldID)
    {
        switch (FieldID)
        {
            case (ushort)EMAP.Login:
                return new CSceneLogin();

            case (ushort)EMAP.Select:
                return new CSceneSelect();

            default:
                return new CSceneGame();
        }
    }

    /// <summary>
    /// Static so that CSceneBase.Init can call it. It gathers the shared materials of every
    /// renderer, keyed by material name so the first material found per name is the only one kept.
    /// It then reassigns each kept material's shader from Shader.Find using the shader's own name.
    /// </summary>
    public static void RecoverySceneShader()
    {
        Dictionary<string, Material> materialCache = new Dictionary<string, Material>();
        Renderer[] renderers = (UnityEngine.Object.FindObjectsOfType(typeof(Renderer)) as Renderer[]);

        for (int rendererIndex=0; rendererIndex < renderers.Length; ++rendererIndex)
        {
            Material[] materials = renderers[rendererIndex].sharedMaterials;

            for (int materialIndex=0; materialIndex < materials.Length; ++materialIndex)
            {
                // Null slots in sharedMaterials are skipped.
                if (materials[materialIndex] != null)
                {
                    string name = materials[materialIndex].name;

                    if (!materialCache.ContainsKey(name))
                    {
                        materialCache.Add(name, materials[materialIndex]);
                    }
                }
            }
        }

        Dictionary<string, Material>.Enumerator materialEnumerator =
            materialCache.GetEnumerator();

        while (materialEnumerator.MoveNext())
        {
            string shadername = materialEnumerator.Current.Value.shader.name;

            // A shader not found by name is logged, and the material keeps its current shader.
            Shader shader = Shader.Find(shadername);

            if (shader != null)
            {
                materialEnumerator.Current.Value.shader = shader;
            }
            else
            {
                Debug.LogWarning("unable to refresh shader:" + shadername + " in material " + materialEnumerator.Current.Value.name);
            }
        }
    }

    public void CompleteMapInformation()
    {
        // Restarting by name keeps only one option coroutine running.
        this.StopCoroutine("Co_UpdateGameOption");
        this.StartCoroutine("Co_UpdateGameOption");
    }

    IEnumerator Co_UpdateGameOption()
    {
        Boolean bReLoding = false;
        // One WaitForEndOfFrame instance is reused for every wait in this coroutine.
        WaitForEndOfFrame Wait = new WaitForEndOfFrame();

        while (true)
        {
            // Waits a frame and retries until a camera exists; this loop has no retry limit.
            if (Camera.main == null)
            {
                yield return Wait;
                continue;
            }

            // A camera without CCameraFollow keeps the loop waiting. In an arena the zoom option
            // is skipped, but the loop still exits.
            CCameraFollow CF = Camera.main.GetComponent<CCameraFollow>();
            if (CF != null)
            {
				if( !Global.ArenaMgr.IsArena )
				{
	                CF.SetZoomOption();
				}
                break;
            }

            yield return Wait;
        }

        SGameOption GO = Global.GameMgr.m_Option;
        int LoopCnt = 0;
        // This waits up to 100 frames for an active terrain. LoopCnt only advances on frames where
        // the terrain is missing, because a found terrain breaks out first. After the 100th miss,
        // ReloadMap restarts the field load.
        while (true)
        {
            if (Terrain.activeTerrain == null)
            {
                yield return Wait;
            }
            else
            {
                Terrain ter = Terrain.activeTerrain;

                ter.detailObjectDistance = GO.m_TerrainDetailDistance;
                ter.detailObjectDensity = GO.m_TerrainDetailDensity;
                ter.basemapDistance = GO.m_TerrainBaseMapDist;
                // Inside a dungeon the scene's own heightmap pixel error is kept, whereas
                // ChangeTerrian sets it in every case.
                if (!Global.InDungeonMgr.IsInDun)
                {
                    ter.heightmapPixelError = GO.m_TerrainPixelError;
                }

                // The current grass-waving values are saved into Global.GameMgr.m_Option itself,
                // not into GO, before the zeroing below can change them.
                Global.GameMgr.m_Option.BackupWavingGrassSpeed = ter.terrainData.wavingGrassSpeed;
                Global.GameMgr.m_Option.BackupWavingGrassStrength = ter.terrainData.wavingGrassStrength;
                Global.GameMgr.m_Option.BackupWavingGrassAmount = ter.terrainData.wavingGrassAmount;

                // Any view level other than 2 turns grass waving off.
                if (GO.TerrainViewLevel != 2)
                {
                    ter.terrainData.wavingGrassSpeed = 0.0f;
                    ter.terrainData.wavingGrassStrength = 0.0f;
                    ter.terrainData.wavingGrassAmount = 0.0f;
                }

                if (ter.collectDetailPatches)
                {
                    ter.collectDetailPatches = false;
                }

                break;
            }

            if (++LoopCnt >= 100)
            {
                Debug.Log("Terrain == null ReloadMap");

                // ReloadMap reloads the hero's current field; bReLoding then skips the preload and
                // the map-entry request below.
                ReloadMap();
                
                bReLoding = true;
                break;
            }
        }

        if (!bReLoding)
        { 
            // After the bundle preload finishes, map entry is requested. Inside a dungeon it uses
            // the dungeon's server token and field ID, and otherwise it sends zeros.
            Global.AssetBundleMgr.PreloadAssetBundleSetFromDungeonOrField(delegate()
            {
                CLoadingWindow Win = Global.WindowMgr.OpenLoadingWindow(true);
                if (Win != null)
                {
                    Win.UpdateLoading(string.Format(Global.DataMgr.GetPatchText(20002)), 1.0f);
                }

                if( Global.InDungeonMgr.IsInDun )
                {
                    Global.NetworkMgr.ReqEnterMap(Global.InDungeonMgr.m_InDunServerToken, Global.InDungeonMgr.InDunFieldId);
                }
                else
                {
                    Global.NetworkMgr.ReqEnterMap(0, 0);
                }
            });
        }
        else
        {
            bReLoding = false;
        }
    }

    public void ReloadMap()
    {
        StopCoroutine("Co_UpdateGameOption");

        // This reads the hero's field ID, so Global.HERO must be set; m_FieldId is cast to ushort.
        LoadLevel_Scene((ushort)Global.HERO.ObjectInfo.m_FieldId);
    }

    /// <summary>
    /// Reapplies the four terrain quality options to the active terrain, including pixel error
    /// inside dungeons, and does nothing when there is no terrain.
    /// </summary>
    public void ChangeTerrian()
    {
        if (Terrain.activeTerrain == null)
        {
            return;
        }

        Terrain.activeTerrain.detailObjectDistance = Global.GameMgr.m_Option.m_TerrainDetailDistance;
        Terrain.activeTerrain.detailObjectDensity = Global.GameMgr.m_Option.m_TerrainDetailDensity;
        Terrain.activeTerrain.basemapDistance = Global.GameMgr.m_Option.m_TerrainBaseMapDist;
        Terrain.activeTerrain.heightmapPixelError = Global.GameMgr.m_Option.m_TerrainPixelError;
    }

    /// <summary>
    /// Sets the same loading state as LoadLevel_Scene(ushort). It does not clear BGM, pause auto
    /// quality, clear preload data, open the loading window or clear objects, and it loads the
    /// login scene by name without a bundle fetch.
    /// </summary>
    public void LoadLoginScene()
    {
        ushort FieldID = (ushort)EMAP.Login;

        SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(FieldID);

        if (FieldDef != null)
        {
            LoadingFieldID = FieldID;
            LoadingDef = FieldDef;

            this.StopCoroutine("Coroutine_LoadLoginScene");
            this.StartCoroutine("Coroutine_LoadLoginScene", FieldDef.Value.SceneName);
        }
        else
        {
            Debug.Log("LoadLevel_Scene err");
        }
    }

    IEnumerator Coroutine_LoadLoginScene(string SceneName)
    {
        Global.IsLoading = true;
        Global.GameMgr.StartLoadLevel();
        Global.WindowMgr.StartLoadLevel();
        Global.SoundAction.Enable(false);

        yield return Application.LoadLevelAsync("Loading");

        // Co_LoadScene starts straight after the Loading scene, with no asset bundle step.
        StartCoroutine("Co_LoadScene", SceneName);
    }

    //캐릭터 선택 씬 로드 완료 후 
    public void Complete_Select()
    {
        this.StopCoroutine("Co_SelectMap");
        this.StartCoroutine("Co_SelectMap");
    }

    //캐릭터준비
    IEnumerator Co_SelectMap()
    {
        // bReqCharacterList guards the pool callback, so ReqCharacterList is sent at most once
        // even if that callback fires more than once.
        Boolean bReLoding = false;
        Boolean bReqCharacterList = false;

        WaitForEndOfFrame Wait = new WaitForEndOfFrame();

        int LoopCnt = 0;
        // This is the same 100-frame terrain wait as Co_UpdateGameOption; on timeout the select
        // scene is reloaded.
        while (true)
        {
            if (Terrain.activeTerrain == null)
            {
                yield return Wait;
            }
            else
            {
                break;
            }

            if (++LoopCnt >= 100)
            {
                Debug.Log("Terrain == null ReloadSelectMap");

                ReloadSelectMap();
                bReLoding = true;
                break;
            }
        }

        if (!bReLoding)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);

            // When IsExitSelect is set, the character list is requested at once. Otherwise the
            // prefab pools are initialized first and the list is requested from their callback.
            // With no DynamicPoolMgr, this branch neither closes the loading window nor requests
            // the list.
            if (Global.SelectMgr.IsExitSelect)
            {
                Global.SelectMgr.IsExitSelect = false;
                Global.WindowMgr.OpenLoadingWindow(false);

                Global.NetworkMgr.ReqCharacterList(1);
            }
            else
            {
                if (Global.DynamicPoolMgr != null)
                {
                    Global.DynamicPoolMgr.InitializePrefabPools(delegate()
                    {
                        Global.WindowMgr.OpenLoadingWindow(false);

                        if (!bReqCharacterList)
                        {
                            bReqCharacterList = true;
                            Global.NetworkMgr.ReqCharacterList(1);
                        }
                    });
                }
            }

            // Bloom is added with these settings only when the camera lacks it; CFXAA is added on
            // every pass.
            CFastBloom FB = Camera.main.gameObject.GetComponent<CFastBloom>();
            if (FB == null)
            {
                FB = Camera.main.gameObject.AddComponent<CFastBloom>();

                FB.fastBloomShader = Shader.Find("Hidden/FastBloom");
                FB.threshhold = 0.1f;
                FB.intensity = 0.20f;
                FB.blurSize = 2.4f;
                FB.blurIterations = 1;
            }


            Camera.main.gameObject.AddComponent<CFXAA>();

            Transform T = Camera.main.transform;
            T.localPosition = new Vector3(32.9f, 2.02f, 21.5f);
            T.localEulerAngles = new Vector3(4.2f, 0.0f, 0.0f);
        }
    }

    public void ReloadSelectMap()
    {
        // Stops the select coroutine, then reloads through the full LoadLevel_Scene path.
        StopCoroutine("Co_SelectMap");

        LoadLevel_Scene((ushort)EMAP.Select);
    }
}
