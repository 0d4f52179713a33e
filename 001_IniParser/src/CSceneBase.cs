/*
 * Base for the per-scene scripts: Init re-finds shaders for loaded renderers, and
 * CompleteLoadLevel frees unused assets and clears effect scene data.
 */
using UnityEngine;

public abstract class CSceneBase
{
    #region 생성자/소멸자
    protected CSceneBase ()
    {

    }
    #endregion

    public virtual void Init()
    {
        CSceneManager.RecoverySceneShader();
    }

    public virtual void Destroy()
    {

    }

    public virtual void CompleteLoadLevel()
    {
        Resources.UnloadUnusedAssets();
        Global.EffectMgr.ClearSceneData();
    }
}
