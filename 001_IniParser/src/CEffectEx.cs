/*
 * Effect that, after the base Awake setup, looks up a file-list entry by AddFileID and loads its
 * asset asynchronously, instantiating the result as a named child of this effect. Depending on the
 * asset bundle manager's mode, the load goes through a set cache keyed by the effect set name and
 * file path, or a plain cache keyed by asset name. A zero ID or a missing entry is only logged,
 * and nothing is loaded.
 */
using System;
using UnityEngine;

public class CEffectEx : CEffect
{
    public int AddFileID;

    protected override void Awake()
    {
        base.Awake();
        SFileList? FL;
        if (this.AddFileID == 0)
        {
            Debug.LogError("AddFileID == 0");
        }
        else
        {
            FL = Global.DataMgr.GetFileList((uint)this.AddFileID);
            if (FL.HasValue)
            {
                // The lambdas below capture this copy.
                SFileList? fileList = FL;
                if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
                {
                    Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, fileList.Value.FilePath, delegate(UnityEngine.Object res) {
                        GameObject gameObject;
                        if (res == null)
                        {
                            Debug.Log("GO == null");
                        }
                        else
                        {
                            gameObject = UnityEngine.Object.Instantiate(res) as GameObject;
                            gameObject.name = fileList.Value.FileName;
                            // Parenting to this effect makes the loaded object follow the effect's
                            // transform.
                            gameObject.transform.parent = base.transform;
                        }
                    });
                }
                else
                {
                    Global.AssetBundleMgr.LoadCache(fileList.Value.AssetName, delegate(UnityEngine.Object res) {
                        GameObject gameObject;
                        if (res == null)
                        {
                            Debug.Log("GO == null");
                        }
                        else
                        {
                            gameObject = UnityEngine.Object.Instantiate(res) as GameObject;
                            gameObject.name = fileList.Value.FileName;
                            gameObject.transform.parent = base.transform;
                        }
                    });
                }
            }
            else
            {
                Debug.LogError("FL == null");
            }
        }
    }
}
