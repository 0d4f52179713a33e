/*
 * Keeps a pet near the hero: about once a second it checks whether the pet is out of range and
 * sends it to a random point beside the hero's destination. Init and SetUpdate stop the named
 * coroutine before starting it, so only one loop runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPetAutoManager : MonoBehaviour
{
    public enum EAutoState
    {
        None,
        Move,
        FOLLOW,
    }

    //----------------------------------------------------------------------------------------------
    private CPet m_Pet;

	//----------------------------------------------------------------------------------------------
	public void Init(CPet Pet)
	{
		m_Pet = Pet;
		StopCoroutine("Coroutine_Update");
		StartCoroutine("Coroutine_Update");
	}

	//----------------------------------------------------------------------------------------------
	public void SetUpdate(bool bSet)
	{
		if(true == bSet)
		{
			StopCoroutine("Coroutine_Update");
			StartCoroutine("Coroutine_Update");
		}
		else
		{
			StopCoroutine("Coroutine_Update");
		}
	}

	//----------------------------------------------------------------------------------------------
	IEnumerator Coroutine_Update()
	{				
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f, 1f));

		while (true)
		{
            if (null != m_Pet.Unit && null != Global.HERO.Unit)
            {
                // The threshold is trace range plus both radii, so TraceRange 2, hero radius 1 and
                // pet radius 0.5 give 3.5. The pet moves only when both the current positions and
                // the two move targets are farther apart than that.
                float moveDisX = m_Pet.m_Def.Value.TraceRange + Global.HERO.ObjectRadius() + m_Pet.ObjectRadius();
                if (Vector3.Distance(Global.HERO.Unit.GetPathFinderPos(), m_Pet.Unit.GetPathFinderPos()) > moveDisX)
                {
                    Vector3 v3Des = Global.HERO.Unit.GetPathFinderMovePos();
                    if (Vector3.Distance(v3Des, m_Pet.Unit.GetPathFinderMovePos()) > moveDisX)
                    {
                        float fRadius = m_Pet.ObjectRadius();
                        // Each offset starts in [-r, r] for pet radius r and is pushed outward by
                        // the hero radius. With r 0.5 and hero radius 1, 0.2 becomes +1.2 and -0.3
                        // becomes -1.3, while exactly 0 takes the negative side.
                        float fxRange = UnityEngine.Random.Range(fRadius * (-1), fRadius);
                        float fzRange = UnityEngine.Random.Range(fRadius * (-1), fRadius);
                        v3Des[0] += fxRange > 0 ? (fxRange + Global.HERO.ObjectRadius()) : (fxRange - Global.HERO.ObjectRadius());
                        v3Des[2] += fzRange > 0 ? (fzRange + Global.HERO.ObjectRadius()) : (fzRange - Global.HERO.ObjectRadius());

                        m_Pet.MoveToPosition(v3Des, null);
                    }
                }
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f, 1f));
		}
	}
};
