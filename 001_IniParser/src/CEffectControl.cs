/*
 * Base for parts of an effect: Awake registers the component with its parent CEffect, which later
 * forwards Play, attack speed and End calls that subclasses override.
 */
using UnityEngine;

public class CEffectControl : MonoBehaviour 
{
	public CEffect m_ParentBase;

	[System.Reflection.Obfuscation(Exclude = true)]
	protected virtual void Awake()
	{
		if (m_ParentBase != null)
		{
			m_ParentBase.ConnectEffectControl(this);
		}
	}

    public virtual void SetAttackSpeed(float AttackSpeed)
    {
        Debug.LogWarning("override me");
    }

    public virtual void Play()
    {
    }

	public virtual void End(System.Action EndCallBack)
	{
        Debug.LogWarning("override me");
	}
}
