/*
 * Turns file-table ids into effect and bullet instances in a Unity scene, either by spawning from
 * the dynamic pool or by loading an asset and instantiating it. Each create method looks up the
 * SFileList row through GetEffectFileList and then branches on PathType. Type 39 goes through
 * CheckEffectDynamicPool, which creates, waits on or reuses a pool before spawning. Other types go
 * to AssetBundleMgr, loading FilePath from the shared effect set when m_EffectAssetBunldeSetMode
 * is on and loading by AssetName otherwise. Results reach the caller only through the Complete
 * callback, with null on the failures each method checks, and instances are parented to a caller's
 * Target or to a lazily built "Effects" root. Pool sizing comes from GetCalcEffectCullAboveCnt,
 * which maps id ranges, device memory level and user effect options to counts; IsCullAbove and
 * GetLimit use the same id ranges.
 */
using System.Collections.Generic;
using UnityEngine;


///<summary>
///特效管理器         
///提供特效、子弹外部接口方法
///</summary>
public class CEffectManager
{
    /// <summary>
    /// Root transform for effects and bullets that have no owner. It is read only through Parents
    /// and dropped by ClearSceneData.
    /// </summary>
    Transform m_EffParent;

    /// <summary>
    /// No work at construction; the root object is made on first use.
    /// </summary>
    public CEffectManager()
    {
    }

    private Transform Parents
    {
        get
        {
            // The null test uses Unity's overloaded equality, so a root that was destroyed along
            // with its scene also reads as null and is rebuilt on the next access.
            if (null == m_EffParent)
            {
                GameObject root = new GameObject("Effects");
                m_EffParent = root.transform;
            }
            return m_EffParent;
        }
    }

    public void ClearSceneData()
    {
        // Only the reference is cleared, so the next Parents access creates a fresh "Effects"
        // object. The old root, if it still exists, is not destroyed here and keeps its children.
        m_EffParent = null;
    }

    /// <summary>
    /// 预加载
    /// </summary>
    /// <param name="LinkSkillID"></param>
    public void PreloadSkill(ushort LinkSkillID)
    {
        // Warms the cache for every effect a linked skill can show. Each SLinkSkill entry names a
        // skill, the skill names an action, and each action may link to a further action.
        List<SLinkSkill> LinkSkillList = Global.DataMgr.GetLinkSkillList(LinkSkillID);
        for (int i = 0; i < LinkSkillList.Count; i++)
        {
            SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(LinkSkillList[i].SkillId);
            if (null == SkillDef)
                continue;
            // An ActionId of 0 means the skill has no action, so there is nothing to preload for
            // it.
            if (0 == SkillDef.Value.ActionId)
                continue;
            SSkillAction? SkillAction = Global.DataMgr.GetSkillAction(SkillDef.Value.ActionId);
            if (null == SkillAction)
                continue;
            // Each pass preloads up to five effect ids of the current action, treating 0 as an
            // empty slot, and then moves to the action named by LinkId. The loop stops only at
            // LinkId 0 or an id with no action row, so the data must not link actions in a cycle.
            // For example, action A linking to B, with B's LinkId 0, preloads A's effects and B's
            // effects and then stops.
            while (true)
            {
                if (0 != SkillAction.Value.StartEffectId)
                    Preload(SkillAction.Value.StartEffectId);
                if (0 != SkillAction.Value.RunEffectId)
                    Preload(SkillAction.Value.RunEffectId);
                if (0 != SkillAction.Value.TargetStartEffectId)
                    Preload(SkillAction.Value.TargetStartEffectId);
                if (0 != SkillAction.Value.TargetRunEffectId)
                    Preload(SkillAction.Value.TargetRunEffectId);
                if (0 != SkillAction.Value.TargetHitEffectId)
                    Preload(SkillAction.Value.TargetHitEffectId);

                if (0 == SkillAction.Value.LinkId)
                    break;
                SkillAction = Global.DataMgr.GetSkillAction(SkillAction.Value.LinkId);
                if (null == SkillAction)
                    break;
            }
        }
    }

    /// <summary>
    /// 预加载
    /// </summary>
    /// <param name="FileID"></param>
    public void Preload(uint FileID)
    {
        // Loads an effect without handing an instance to anyone. An id with no file row is only
        // logged.
        SFileList? FL = Global.DataMgr.GetFileList(FileID);
        if (null == FL)
        {
            Debug.LogWarning("error FileID:" + FileID);
            return;
        }

        // With PathType 39 the asset goes through the dynamic pool instead of the bundle cache.
        // Once CheckEffectDynamicPool reports the pool ready, the callback calls PreloadPoolTime
        // with the file path and spawns nothing.
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
                        {
                            Global.DynamicPoolMgr.PreloadPoolTime(FL.Value.FilePath);
                        }
            );
            return;
        }

        // The loaded object is not kept here; this callback exists only to log a failed load
        // together with its file path.
        System.Action<Object> ResLoaded = delegate
        (Object obj)
        {
            if (null == obj)
            {
                Debug.LogError("obj == null assetName:" + FL.Value.FilePath);
                return;
            }
        };


        // The set-mode flag picks the loader. In set mode FilePath is loaded from the set named by
        // GlobalValue.g_EffectName; otherwise the asset is loaded by AssetName. Every create
        // method uses the same switch, so an id must resolve under whichever mode is active.
        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }
    /// <summary>
    /// The file row of an effect or bullet. An unknown id is logged and Complete gets null.
    /// </summary>
    SFileList? GetEffectFileList<T>(uint FileID, System.Action<T> Complete) where T : class
    {
        // T is the callback's element type, CEffect or CBullet, and the class constraint is what
        // lets null be passed to Complete. Only the callback is told about a missing row, so
        // callers must still return when the result is null.
        SFileList? FL = Global.DataMgr.GetFileList(FileID);
        if (null == FL)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (null != Complete)
            {
                Complete(null);
            }
        }
        return FL;
    }
    /// <summary>
    /// 创建一个指定特效
    /// </summary>
    /// <param name="FileID"></param>
    public void CreateEffect(uint FileID, System.Action<CEffect> Complete)
    {
        // Creates an effect under the shared root. No position is set, so the instance keeps the
        // world pose it was spawned or instantiated with. Unlike the other overloads, the CEffect
        // lookup is passed to Complete unchecked, so a prefab without that component yields null
        // while the instance stays under the root.
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        // Spawning happens inside the callback, which CheckEffectDynamicPool runs either at once
        // or after the pool has finished loading.
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                // Unity's parent setter keeps world position, so moving the object under the root
                // does not move it on screen.
                obj2.transform.parent = Parents;
                if (null != Complete)
                {
                    Complete(obj2.GetComponent<CEffect>());
                }
            }
            );
            return;
        }
        // Each successful load makes a new instance with Object.Instantiate. A null asset ends in
        // Complete(null), and no instance is created.
        System.Action<Object> ResLoaded = delegate
                    (Object obj)
                    {
                        if (null == obj)
                        {
                            if (null != Complete)
                            {
                                Complete(null);
                            }
                            return;
                        }
                        GameObject obj2 = Object.Instantiate(obj) as GameObject;
                        obj2.transform.parent = Parents;
                        if (null != Complete)
                        {
                            Complete(obj2.GetComponent<CEffect>());
                        }
                    };


        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }


    /// <summary>
    /// 创建一个绘定对象特效
    /// </summary>
    /// <param name="FileID"></param>
    /// <param name="Target"></param>
    public void CreateEffect(uint FileID, Transform Target, System.Action<CEffect> Complete)
    {
        // Creates an effect attached to Target and placed at Target's position. A missing row, a
        // null Target, a failed spawn or load, and a missing CEffect each reach Complete as null.
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                // Target is tested when the callback runs rather than up front, and Unity's null
                // check also catches a destroyed Target. The test comes before Spawn, so a missing
                // target takes nothing from the pool.
                if (null == Target)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                // Position is set in world space before parenting. Because the parent setter keeps
                // world position, the effect starts exactly at Target.position and then follows
                // Target. Rotation and scale keep their prefab values in world terms.
                e.transform.position = Target.position;
                e.transform.parent = Target;
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
        (Object obj)
        {
            if (null == obj)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            // In the load branch Target is checked before Instantiate, so a missing target creates
            // no instance.
            if (null == Target)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            GameObject obj2 = Object.Instantiate(obj) as GameObject;
            CEffect e = obj2.GetComponent<CEffect>();
            if (null == e)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            e.transform.position = Target.position;
            e.transform.parent = Target;
            if (null != Complete)
            {
                Complete(e);
            }
        };


        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }


    /// <summary>
    /// Same as the Target overload, plus a uniform scale factor applied to localScale before
    /// parenting, so the larger world size carries over under Target. For example, a prefab with
    /// localScale (1,1,1) and EffectScale 2 becomes (2,2,2) before it joins Target. After
    /// parenting, particle-only effects also get UpdateParticleScale(EffectScale), and every scaled
    /// effect calls SetSacleFormAttachControl.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, float EffectScale, System.Action<CEffect> Complete)
    {
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                if (null == Target)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                e.transform.position = Target.position;
                // The comparison is exact, so only 1.0 itself skips the scaling; a value such as
                // 0.999 still multiplies.
                if (EffectScale != 1.0f)
                {
                    e.transform.localScale = e.transform.localScale * EffectScale;
                }
                e.transform.parent = Target;
                if (EffectScale != 1.0f)
                {
                    // m_OnlyParticle decides whether the particle systems are rescaled with the
                    // factor; other effects skip this call but still go through
                    // SetSacleFormAttachControl.
                    if (e.m_OnlyParticle)
                    {
                        e.UpdateParticleScale(EffectScale);
                    }

                    e.SetSacleFormAttachControl(EffectScale);
                }
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
                (Object obj)
                {
                    if (null == obj)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    if (null == Target)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    GameObject obj2 = Object.Instantiate(obj) as GameObject;
                    CEffect e = obj2.GetComponent<CEffect>();
                    if (null == e)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    e.transform.position = Target.position;
                    if (EffectScale != 1.0f)
                    {
                        e.transform.localScale = e.transform.localScale * EffectScale;
                    }
                    e.transform.parent = Target;
                    if (EffectScale != 1.0f)
                    {
                        if (e.m_OnlyParticle)
                        {
                            e.UpdateParticleScale(EffectScale);
                        }

                        e.SetSacleFormAttachControl(EffectScale);
                    }
                    if (null != Complete)
                    {
                        Complete(e);
                    }
                };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// Like the Target overload, but the effect starts at the world point StartPos rather than at
    /// Target's position and then follows Target. This overload also logs the file id and path when
    /// the spawn or the CEffect lookup fails.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, Vector3 StartPos, System.Action<CEffect> Complete)
    {
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                if (null == Target)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    Debug.LogWarning(string.Format("DynamicPool Init? FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                // Setting the world position before parenting fixes the offset from Target at
                // creation time. An effect created at a StartPos 2 units above Target stays 2
                // units above it as Target moves.
                e.transform.position = StartPos;
                e.transform.parent = Target;
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
        (Object obj)
        {
            if (null == obj)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            if (null == Target)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            GameObject go = Object.Instantiate(obj) as GameObject;
            CEffect e = go.GetComponent<CEffect>();
            if (null == e)
            {
                Debug.LogWarning("Effect==null " + FL.Value.FilePath);
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            e.transform.position = StartPos;
            e.transform.parent = Target;
            if (null != Complete)
            {
                Complete(e);
            }
        };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// When EffectOriginalTransform is true, the effect's own position, scale and rotation are
    /// reapplied as local values under Target, so they act as offsets from Target instead of being
    /// preserved in world space. When it is false, the world pose is kept, as in the plain Target
    /// overload.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, bool EffectOriginalTransform, System.Action<CEffect> Complete)
    {
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                if (null == Target)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (EffectOriginalTransform)
                {
                    // These values are captured before parenting: position in world space, scale
                    // and rotation in local space. After the parent change all three are written
                    // back as local values. For example, a prefab at (0,1,0) ends one unit along
                    // Target's up axis from Target's origin, scaled by Target's scale.
                    Vector3 pos = e.transform.position;
                    Vector3 scale = e.transform.localScale;
                    Vector3 rot = e.transform.localEulerAngles;
                    e.transform.parent = Target;
                    e.transform.localScale = scale;
                    e.transform.localEulerAngles = rot;
                    e.transform.localPosition = pos;
                }
                else
                {
                    e.transform.parent = Target;
                }
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
                (Object obj)
                {
                    if (null == obj)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    if (null == Target)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    GameObject obj2 = Object.Instantiate(obj) as GameObject;
                    CEffect e = obj2.GetComponent<CEffect>();
                    if (null == e)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    if (EffectOriginalTransform)
                    {
                        Vector3 pos = e.transform.position;
                        Vector3 scale = e.transform.localScale;
                        Vector3 rot = e.transform.localEulerAngles;
                        e.transform.parent = Target;
                        e.transform.localScale = scale;
                        e.transform.localEulerAngles = rot;
                        e.transform.localPosition = pos;
                    }
                    else
                    {
                        e.transform.parent = Target;
                    }
                    if (null != Complete)
                    {
                        Complete(e);
                    }
                };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// Combines a world StartPos with a scale factor. Unlike the Target-position overload with
    /// scale, this one calls the parameterless UpdateParticleScale for effects that are not
    /// particle-only, and it does not call SetSacleFormAttachControl.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, Vector3 StartPos, float EffectScale, System.Action<CEffect> Complete)
    {
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                if (null == Target)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                // As in the other scaled overloads, position and scale are set before parenting so
                // that both survive the parent change in world terms.
                e.transform.position = StartPos;
                if (EffectScale != 1.0f)
                {
                    e.transform.localScale = e.transform.localScale * EffectScale;
                }
                e.transform.parent = Target;
                if (EffectScale != 1.0f)
                {
                    if (e.m_OnlyParticle)
                    {
                        e.UpdateParticleScale(EffectScale);
                    }
                    else
                    {
                        // Effects that are not particle-only keep the scale applied before
                        // parenting. UpdateParticleScale then reads the result.
                        e.UpdateParticleScale();
                    }
                }
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
                (Object obj)
                {
                    if (null == obj)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    if (null == Target)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    GameObject obj2 = Object.Instantiate(obj) as GameObject;
                    CEffect e = obj2.GetComponent<CEffect>();
                    if (null == e)
                    {
                        if (null != Complete)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    e.transform.position = StartPos;
                    if (EffectScale != 1.0f)
                    {
                        e.transform.localScale = e.transform.localScale * EffectScale;
                    }
                    e.transform.parent = Target;
                    if (EffectScale != 1.0f)
                    {
                        if (e.m_OnlyParticle)
                        {
                            e.UpdateParticleScale(EffectScale);
                        }
                        else
                        {
                            e.UpdateParticleScale();
                        }
                    }
                    if (null != Complete)
                    {
                        Complete(e);
                    }
                };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// 创建一个世界点特效
    /// </summary>
    /// <param name="FileID"></param>
    /// <param name="WorldPosition"></param>
    public void CreateEffect(uint FileID, Vector3 WorldPosition, System.Action<CEffect> Complete)
    {
        // Creates an unattached effect under the shared root. The position is set before parenting
        // and Unity keeps world position when the parent changes, so the effect ends at
        // WorldPosition whatever the root's own transform is.
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                e.transform.position = WorldPosition;
                e.transform.parent = Parents;
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
        (Object obj)
        {
            if (null == obj)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            GameObject obj2 = Object.Instantiate(obj) as GameObject;
            CEffect e = obj2.GetComponent<CEffect>();
            if (null == e)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            e.transform.position = WorldPosition;
            e.transform.parent = Parents;
            if (null != Complete)
            {
                Complete(e);
            }
        };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// The position is written to localPosition while the instance still has the parent it was
    /// spawned or instantiated with, and parenting to the shared root afterwards keeps the
    /// resulting world position. For a fresh Instantiate, which has no parent, localPosition equals
    /// world position.
    /// </summary>
    public void CreateEffect(uint FileID, Vector3 localPosition, float EffectScale, System.Action<CEffect> Complete)
    {
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                GameObject obj2 = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj2)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                CEffect e = obj2.GetComponent<CEffect>();
                if (null == e)
                {
                    Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                e.transform.localPosition = localPosition;
                // Scaling happens before parenting. In the pooled branch particle-only effects
                // pass the factor to UpdateParticleScale and the others call it with no argument;
                // the load branch always uses the parameterless form. Both branches then call
                // SetSacleFormAttachControl.
                if (EffectScale != 1.0f)
                {
                    if (e.m_OnlyParticle)
                    {
                        e.transform.localScale = e.transform.localScale * EffectScale;
                        e.UpdateParticleScale(EffectScale);
                    }
                    else
                    {
                        // Multiplying with *= gives the same result as the explicit multiply in
                        // the particle-only branch.
                        e.transform.localScale *= EffectScale;
                        e.UpdateParticleScale();
                    }

                    e.SetSacleFormAttachControl(EffectScale);
                }

                e.transform.parent = Parents;
                if (null != Complete)
                {
                    Complete(e);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
        (Object obj)
        {
            if (null == obj)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            GameObject obj2 = Object.Instantiate(obj) as GameObject;
            CEffect e = obj2.GetComponent<CEffect>();
            if (null == e)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            e.transform.localPosition = localPosition;
            if (EffectScale != 1.0f)
            {
                e.transform.localScale *= EffectScale;

                e.UpdateParticleScale();
                e.SetSacleFormAttachControl(EffectScale);
            }
            e.transform.parent = Parents;
            if (null != Complete)
            {
                Complete(e);
            }
        };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// 创建一个子弹
    /// </summary>
    public void CreateBullet(uint FileID, System.Action<CBullet> Complete)
    {
        // Creates a bullet under the shared root. The object is parented before its CBullet
        // lookup, so when the prefab lacks CBullet, Complete gets null and the instance stays
        // under the root.
        SFileList? FL = GetEffectFileList(FileID, Complete);
        if (null == FL)
            return;

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID, delegate
            {
                GameObject obj = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                if (null == obj)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                obj.transform.parent = Parents;
                CBullet b = obj.GetComponent<CBullet>();
                if (null == b)
                {
                    if (null != Complete)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (null != Complete)
                {
                    Complete(b);
                }
            }
            );
            return;
        }
        System.Action<Object> ResLoaded = delegate
        (Object obj)
        {
            if (null == obj)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            GameObject obj2 = Object.Instantiate(obj) as GameObject;
            obj2.transform.parent = Parents;
            CBullet b = obj2.GetComponent<CBullet>();
            if (null == b)
            {
                if (null != Complete)
                {
                    Complete(null);
                }
                return;
            }
            if (null != Complete)
            {
                Complete(b);
            }
        };

        if (Global.AssetBundleMgr.m_EffectAssetBunldeSetMode)
        {
            Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_EffectName, FL.Value.FilePath, ResLoaded);
        }
        else
        {
            Global.AssetBundleMgr.LoadCache(FL.Value.AssetName, ResLoaded);
        }
    }

    /// <summary>
    /// 释放一个特效
    /// </summary>
    /// <param name="EffectID"></param>
    public void ReleaseEffect(uint EffectID)
    {
        // Resolves the id to its stored path and asks AssetBundleMgr to unload that bundle. The
        // dynamic pool is not called here.
        Global.AssetBundleMgr.UnloadBundle(Global.DataMgr.GetFileListPath(EffectID));
    }

    /// <summary>
    /// Runs PoolComplete once the pool for fileName can spawn, handling three states: an empty pool
    /// is created and initialised, a pool that is still loading gets PoolComplete queued, and a
    /// completed pool runs it at once. Any other state leaves PoolComplete uncalled, so the create
    /// methods' Complete callback is not reached either.
    /// </summary>
    private void CheckEffectDynamicPool(string fileName, int FileId, System.Action PoolComplete)
    {
        EDYNAMIC_POOL_STATE ret = Global.DynamicPoolMgr.GetPoolState(fileName);
        switch (ret)
        {
            case EDYNAMIC_POOL_STATE.EmptyPool:
                {
                    // siacsac is the count from GetCalcEffectCullAboveCnt, so it reflects memory
                    // level and effect options at the moment the pool is first made; this method
                    // does not resize an existing pool when options change. siacsac1 is 600 for
                    // FileId 100–399 and 300 for every other id, 500–699 included. For example,
                    // FileId 250 gives 600, while 550 and 42 give 300.
                    int siacsac = GetCalcEffectCullAboveCnt(FileId);
                    float siacsac1 = 300;
                    if (FileId >= 100 && FileId < 400) { siacsac1 = 600; }
                    else if (FileId >= 500 && FileId < 700) { siacsac1 = 300; }
                    Global.DynamicPoolMgr.AddPool(fileName, false
                , EDYNAMIC_POOL_TYPE.File, FileId, 1, 1, false
                , 0, true, siacsac, 300, siacsac1);
                    
                    // Called after AddPool so that initialisation runs on the pool just
                    // registered. PoolComplete is passed on here rather than called.
                    Global.DynamicPoolMgr.InitNullPrefabPool(1, FileId, false, PoolComplete);
                }
                break;
            case EDYNAMIC_POOL_STATE.LoadAsset:
                // The pool exists but is still loading, so PoolComplete is registered with the
                // pool instead of being run now.
                Global.DynamicPoolMgr.AddNullPrefabPoolEvent(1, FileId, PoolComplete);
                break;
            case EDYNAMIC_POOL_STATE.Complete:
                // For a ready pool the callback runs synchronously, so Complete can fire before
                // the create method returns.
                PoolComplete();
                break;
        }
    }

    /// <summary>
    /// Returns true for ids 51, 53 and 57 and for the ranges 100–399, 500–699 and 1000–1999; every
    /// other id gives false. For example, 399 and 1999 are true, while 400, 450 and 2000 are false.
    /// These are exactly the ids that have their own branch in GetLimit.
    /// </summary>
    public bool IsCullAbove(int FileId)
    {
        if (FileId == 51)
        {
            return true;
        }
        else if (FileId == 53)
        {
            return true;
        }
        else if (FileId == 57)
        {
            return true;
        }
        else if (FileId >= 100 && FileId < 400)
        {
            return true;
        }
        else if (FileId >= 500 && FileId < 700)
        {
            return true;
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            return true;
        }
        return  false;
    }

    /// <summary>
    /// Gives a Min/Max pair per id, with Max (and for some ids Min) higher on devices with more
    /// memory. The values set before each switch stand if the memory level matches none of the
    /// three cases, and ids outside the IsCullAbove set get Min = Max = 1.
    /// </summary>
    public void GetLimit(int FileId, out int Min, out int Max)
    {
        if (FileId == 51)
        {
            Min = 10;
            Max = 20;
            // For id 51, Min stays 10 and Max is 20 on Low, 30 on Normal and 35 on High.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    Max = 20;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    Max = 30;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    Max = 35;
                    break;
            }
        }
        else if (FileId == 53)
        {//气血光
            Min = 5;
            Max = 10;
            // For id 53, Min/Max is 5/10 on Low and 10/15 on Normal and High.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    Min = 5;
                    Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    Min = 10;
                    Max = 15;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    Min = 10;
                    Max = 15;
                    break;
            }
        }
        else if (FileId == 57)
        {
            Min = 5;
            Max = 5;
            // For id 57, Min stays 5 and Max is 5 on Low and 10 on Normal and High.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    Min = 5; Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    Min = 5; Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    Min = 5; Max = 10;
                    break;
            }
        }
        else if (FileId >= 100 && FileId < 400)
        {
            Min = 3;
            Max = 5;
            // For ids 100–399, Min stays 3 and Max is 5, 10 or 15 for Low, Normal or High. For
            // example, FileId 150 on a Normal device gives Min 3 and Max 10.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    Max = 15;
                    break;
            }
        }
        else if (FileId >= 500 && FileId < 700)
        {
            Min = 5; Max = 5;
            // For ids 500–699, Min stays 5 and Max is 5, 10 or 15 by memory level.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    Max = 15;
                    break;
            }
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            // For ids 1000–1999 the pair does not depend on memory level.
            Min = 1;
            Max = 3;
        }
        else
        {
            Min = Max = 1;
        }
    }

    /// <summary>
    /// Count passed to AddPool when CheckEffectDynamicPool creates a pool. It reads
    /// DevieMemoryLevel and the Effect, EffectOtherUser and EffectMonster options, and it returns 0
    /// for some ranges when the relevant option is off. The default set before each switch applies
    /// if the level matches no case. Ids outside every branch get 5: those below 51, 52, 54–56,
    /// 58–60, 62–69, 75–79, 800–999, and 2000 and up.
    /// </summary>
    public int GetCalcEffectCullAboveCnt(int FileId)
    {
        int cnt;

        if (FileId == 51)
        {
            cnt = 10;
            // For id 51 with EffectOtherUser on, the count is 20, 30 or 35 for Low, Normal or
            // High; with it off, the count is 10 at every level.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 20; }
                    else { cnt = 10; }
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 30; }
                    else { cnt = 10; }
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 35; }
                    else { cnt = 10; }
                    break;
            }
        }
        else if (FileId == 53)
        {//气血光
            cnt = 5;
            // For id 53, Low gives 10 with EffectOtherUser on and 5 with it off; Normal and High
            // share one case and give 15 or 10.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 10; }
                    else { cnt = 5; }
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                case EDEVICE_MEMORY_LEVEL.High:
                    if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 15; }
                    else { cnt = 10; }
                    break;
            }
        }
        else if (FileId == 57)
        {
            cnt = 5;
            // For id 57 the count is 5 on Low and 10 on Normal and High.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    cnt = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    cnt = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    cnt = 10;
                    break;
            }
        }
        else if (FileId == 61)
        {
            cnt = 3;
        }
        else if (FileId > 69 && FileId < 75)
        {
            // The outer test covers ids 70–74, and the inner one splits them so that 70–73 get 1
            // and 74 gets 5.
            if (FileId > 69 && FileId < 74)
            { cnt = 1; }
            else
            { cnt = 5; }
        }
        else if (FileId >= 80 && FileId < 100)
        {
            // For ids 80–99 the count is 5 on Low and 10 on Normal and High.
            cnt = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    cnt = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    cnt = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    cnt = 10;
                    break;
            }
        }
        else if (FileId >= 100 && FileId < 400)
        {
            // Eight listed ids in 100–399 get the larger counts, with a base of 8 that becomes 16
            // on Normal and High. The rest of the range uses 5 and 10.
            if (FileId == 101 || FileId == 312 || FileId == 313 || FileId == 201 || FileId == 322 || FileId == 301 || FileId == 318 || FileId == 319)
            {
                cnt = 8;
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.Low:
                        // The chain reduces to this: EffectOtherUser on gives 8; otherwise the
                        // count is 1 if Effect is on and 0 if it is off. For example, Effect on
                        // and EffectOtherUser off on a Low device gives 1.
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        { cnt = 0; }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 8; }
                            else { cnt = 1; }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 8; }
                        else { cnt = 0; }
                        break;
                    case EDEVICE_MEMORY_LEVEL.Normal:
                    case EDEVICE_MEMORY_LEVEL.High:
                        // The same rule applies, with 16 in place of 8.
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        { cnt = 0; }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 16; }
                            else { cnt = 1; }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 16; }
                        else { cnt = 0; }
                        break;
                }
            }
            else
            {
                cnt = 5;
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.Low:
                        // The same rule as for the listed ids, with 5 in place of 8 on Low. For
                        // example, FileId 200 on Low with both options on gives 5, and with both
                        // off gives 0.
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        { cnt = 0; }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 5; }
                            else { cnt = 1; }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 5; }
                        else { cnt = 0; }
                        break;
                    case EDEVICE_MEMORY_LEVEL.Normal:
                    case EDEVICE_MEMORY_LEVEL.High:
                        // Normal and High use 10 in place of 5, so FileId 200 on High with only
                        // Effect on still gives 1.
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        { cnt = 0; }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 10; }
                            else { cnt = 1; }
                        }
                        else if (Global.GameMgr.m_Option.EffectOtherUser) { cnt = 10; }
                        else { cnt = 0; }
                        break;
                }
            }
        }
        else if (FileId >= 400 && FileId < 500)
        {
            // For ids 400–499 the count is 5 on Low and 10 on Normal and High.
            cnt = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    cnt = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    cnt = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    cnt = 10;
                    break;
            }
        }
        else if (FileId >= 500 && FileId < 700)
        {
            // Ids 500–699 follow EffectMonster: with it off the count is 0 at every level, and
            // with it on the count is 5, 10 or 15 for Low, Normal or High.
            cnt = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    if (Global.GameMgr.m_Option.EffectMonster) { cnt = 5; }
                    else { cnt = 0; }
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    if (Global.GameMgr.m_Option.EffectMonster) { cnt = 10; }
                    else { cnt = 0; }
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    if (Global.GameMgr.m_Option.EffectMonster) { cnt = 15; }
                    else { cnt = 0; }
                    break;
            }
        }
        else if (FileId >= 700 && FileId < 800)
        {
            // For ids 700–799 the count is 5 on Low and 10 on Normal and High.
            cnt = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.Low:
                    cnt = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.Normal:
                    cnt = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    cnt = 10;
                    break;
            }
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            // Ids 1000–1999 ignore memory level and give 3 with EffectMonster on and 0 with it
            // off.
            cnt = 3;
            if (Global.GameMgr.m_Option.EffectMonster) { cnt = 3; }
            else { cnt = 0; }
        }
        else
        {
            cnt = 5;
        }

        return cnt;
        
    }
}
