/*
 * Controls a monster model. It loops Idle after init and switches between Run and Idle as movement
 * starts and ends. The first SetShadow call creates a ground shadow; its size comes from
 * m_ShadowSize and the optional Z overrides. The shadow is parented to a footsteps bone or the
 * model base according to m_ShadowAttachType, and ChangeAttachShadow can move it between the two
 * later. LoadModelComplete always reads true and ignores writes.
 */
using System;
using UnityEngine;

public class CMonsterModelControl : CBaseModelControl
{
    /// <summary>
    /// Zero means the shadow's second scale axis reuses m_ShadowSize. Example: size 2 with SizeZ 0
    /// gives scale (2, 2, 1); SizeZ 3 gives (2, 3, 1).
    /// </summary>
    public float m_ShadowSizeZ = 0.0f;
    /// <summary>
    /// Zero puts the shadow at its parent's origin; any other value gives (0, 0, m_ShadowPosZ).
    /// </summary>
    public float m_ShadowPosZ = 0.0f;
    public EMONSTER_SHADOW_ATTACH_TYPE m_ShadowAttachType;

    public CMonsterModelControl() { }

    public override void Init(ref CreateModelData ModelData, bool IgnoreModelLoadCnt)
    {
        base.Init(ref ModelData, IgnoreModelLoadCnt);

        if(!m_bMovement)
            m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

        if (m_BaseObject != null)
        {
            m_BaseObject.CreateModelComplete();
        }
    }

    public override void MoveStartCallBack()
    {
        base.MoveStartCallBack();
        m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
    }

    public override void MoveEndCallBack()
    {
        base.MoveEndCallBack();
        m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    /// <summary>
    /// Once the shadow exists, later calls only toggle its active state.
    /// </summary>
    public override void SetShadow(bool Active)
    {
        //Shadow Attach
        if (m_Shadow != null)
        {
            if (m_Shadow.activeSelf != Active)
                m_Shadow.SetActive(Active);

            return;
        }

        // Looks for the footsteps bone under two possible hierarchies and caches the first match.
        if (m_TransFootSteps == null)
        {
            m_TransFootSteps = m_AniContorl.transform.FindChild("Bip01/Bip01 Footsteps");

            if (m_TransFootSteps == null)
                m_TransFootSteps = m_AniContorl.transform.FindChild("foot_dummy/Bip01/Bip01 Footsteps");
        }

        UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[41] + "Shadow");
        if (Obj == null)
        {
            Debug.LogError("Load...Shadow");
            return;
        }
        m_Shadow = Instantiate(Obj) as GameObject;

        if (m_Shadow != null)
        {
            m_Shadow.transform.parent = m_ModelTransform;
            if (m_ShadowPosZ == 0.0f)
                m_Shadow.transform.localPosition = Vector3.zero;
            else
                m_Shadow.transform.localPosition = new Vector3(0, 0, m_ShadowPosZ);

            if (m_ShadowSizeZ == 0.0f)
                m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSize, 1.0f);
            else
                m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSizeZ, 1.0f);

            // Without a footsteps bone, the shadow goes under this transform, rotated 90 degrees
            // on X, and m_ShadowAttachType is ignored.
            if (m_TransFootSteps == null)
            {
                m_Shadow.transform.parent = this.transform;
                m_Shadow.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
            }
            else
            {
                switch (m_ShadowAttachType)
                {
                    case EMONSTER_SHADOW_ATTACH_TYPE.FootStep:
                        m_Shadow.transform.parent = m_TransFootSteps;
                        m_Shadow.transform.localEulerAngles = Vector3.zero;
                        break;
                    case EMONSTER_SHADOW_ATTACH_TYPE.Base:
                        m_Shadow.transform.parent = m_ModelTransform;
                        m_Shadow.transform.localEulerAngles = new Vector3(90, 0.0f, 0.0f);
                        break;
                    default:
                        Debug.LogError("Out of Range");
                        break;
                }
            }

            // Copies this object's layer onto the shadow.
            m_Shadow.layer = this.gameObject.layer;

            if (m_Shadow.activeSelf != Active)
                m_Shadow.SetActive(Active);
		}
	}

	/// <summary>
	/// Does nothing without a footsteps bone, and reparents only when the parent differs. Base
	/// resets both rotation and position; Footsteps resets only rotation.
	/// </summary>
	public override void ChangeAttachShadow(ESHADOW_ATTACH_TYPE eAttachType)
	{
		if(m_TransFootSteps == null)
			return;
	
		switch(eAttachType)
		{
			case ESHADOW_ATTACH_TYPE.Base:
				if(m_Shadow.transform.parent != transform)
				{
					m_Shadow.transform.parent = transform;
					m_Shadow.transform.localEulerAngles = new Vector3(90, 0.0f, 0.0f);

					if(m_ShadowPosZ == 0.0f)
						m_Shadow.transform.localPosition = Vector3.zero;
					else
						m_Shadow.transform.localPosition = new Vector3(0, 0, m_ShadowPosZ);
				}
				break;
			case ESHADOW_ATTACH_TYPE.Footsteps:
				if(m_Shadow.transform.parent != m_TransFootSteps)
				{
					m_Shadow.transform.parent = m_TransFootSteps;
					m_Shadow.transform.localEulerAngles = Vector3.zero;
				}
				break;
			default:
				Debug.LogError("Out ot Range");
				return;
		}
	}

    public override bool LoadModelComplete
    {
        get { return true; }
        set { }
    }

    public override float ShadowPosZ
    {
        get { return m_ShadowPosZ; }
    }
}
