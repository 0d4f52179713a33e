/*
 * Scene scripts for game fields, the login scene and the character-select scene, created by
 * CSceneManager.CreateSceneBase from a field ID. CSceneManager calls Init once the level has
 * loaded. It calls CompleteLoadLevel only after moving LoadingFieldID into CurrentFieldID, so
 * CompleteLoadLevel here sees the new field. The game scene rebuilds the navigation map, spawns
 * the main camera, starts the field BGM and hands off to CSceneManager.CompleteMapInformation. The
 * select scene hands off to Complete_Select, and the login scene opens the login window.
 */
using UnityEngine;

public class CSceneGame : CSceneBase
{
    public CSceneGame()
    {

    }

    public override void Init()
    {
        base.Init();

        // The triangulation comes from the NavMesh of the scene just loaded, and NaviMap is
        // cleared first so data from the previous field is dropped.
        NavMeshTriangulation Navi = NavMesh.CalculateTriangulation();
        Global.NaviMap.Clear();
        Global.NaviMap.Load(ref Navi);
    }

    public override void CompleteLoadLevel()
    {
        base.CompleteLoadLevel();

        UnityEngine.Object MainCameraObject = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_PREFAB_MAPS] + "Main Camera");
        if (MainCameraObject == null)
        {
            Debug.LogError("Load...MainCamera");
            return;
        }

        UnityEngine.Object.Instantiate(MainCameraObject);

        if (Global.HERO != null)
        {
            Global.HERO.ObjectState.IsMapchange = true;
        }

        SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Global.SceneMgr.CurrentFieldID);

        if (FieldDef != null)
        {
            string Path = Global.DataMgr.GetFileListPath(FieldDef.Value.SoundFileId);
            if (!string.IsNullOrEmpty(Path))
            {
                Global.SoundAction.PlayBGMFromAssetBundle(Path);
            }
        }

        Global.WindowMgr.WaitingWindow.Play(true, true);

        InitPreloadDynamicPoolMgr();

        Global.AssetBundleMgr.StartMarkTexture();
    }

    void InitPreloadDynamicPoolMgr()
    {
        // A field ID below 1000 logs an error and skips CompletePreload, so on that path
        // CompleteMapInformation and the map-entry request it leads to do not start.
        if (Global.SceneMgr.CurrentFieldID < 1000)
        {
            Debug.LogError("Check... map");
            return;
        }

        CompletePreload();
    }

    void CompletePreload()
    {
        Global.SceneMgr.CompleteMapInformation();
    }
}

public class CSceneLogin : CSceneBase
{
    public CSceneLogin()
    {

    }

    /// <summary>
    /// This does not call base.Init, so the login scene skips the shader refresh the other scenes
    /// run.
    /// </summary>
    public override void Init()
    {
        Global.SoundAction.PlayBGM(Global.ResMgr[ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_BGM] + "login");
    }

    public override void CompleteLoadLevel()
    {
        base.CompleteLoadLevel();

        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        Global.WindowMgr.ShowWindow(EWINDOW_ID.LoginWindow, true);

        Global.WindowMgr.OpenLoadingWindow(false);
    }
}

public class CSceneSelect : CSceneBase
{
    public CSceneSelect()
    {

    }

    public override void Init()
    {
        base.Init();

        Global.NaviMap.Clear();
    }

    public override void CompleteLoadLevel()
    {
        base.CompleteLoadLevel();

        CLoadingWindow Win = Global.WindowMgr.OpenLoadingWindow(true);
        if (Win != null)
        {
            Win.UpdateLoading(string.Format(Global.DataMgr.GetPatchText(20002)), 1.0f);
        }

        Global.SceneMgr.Complete_Select();
    }
}
