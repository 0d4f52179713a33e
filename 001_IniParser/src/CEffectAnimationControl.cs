using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the animation hidden at zero scale for the delay, then restores its scale and plays.
/// </summary>
public class CEffectAnimationControl : CEffectControl
{
	public float m_AnimationDelayTime;
	private Vector3 m_SavedScale;
	private bool m_Delaying;

	IEnumerator Co_UpdateDelayTimer(Vector3 localScale)
	{
		// Delay shrinks with attack speed: 0.5s at speed 2 waits 0.25s.
		if (m_ParentBase.AttackSpeed == 1f)
		{
			yield return new WaitForSeconds(m_AnimationDelayTime);
		}
		else
		{
			yield return new WaitForSeconds(m_AnimationDelayTime / m_ParentBase.AttackSpeed);
		}
		transform.localScale = localScale;
		m_Delaying = false;
		animation.Play();
	}
	
    public override void SetAttackSpeed(float AttackSpeed)
    {
        if (animation[animation.clip.name].speed != AttackSpeed)
		{
            animation[animation.clip.name].speed = AttackSpeed;
		}
    }

    public override void Play()
    {
        if (m_AnimationDelayTime != 0f)
        {
            animation.playAutomatically = false; 
            // The real scale is saved before it is zeroed, so the coroutine restores the
            // real size even when a pending delay is restarted or was cut short.
            if (m_Delaying)
            {
                StopCoroutine("Co_UpdateDelayTimer");
            }
            else
            {
                m_SavedScale = transform.localScale;
            }
            m_Delaying = true;
            StartCoroutine("Co_UpdateDelayTimer", m_SavedScale );
            transform.localScale = Vector3.zero;
        }
    }

}
