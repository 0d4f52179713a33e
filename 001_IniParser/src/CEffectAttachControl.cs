/*
 * Spawns a timed sequence of child effects while enabled. Awake preloads the effect ID, and
 * OnEnable first ends, without callback, any CEffect left among its children, then runs a
 * coroutine over the attach data. For each entry the coroutine waits, creates the effect under the
 * indexed parent at the current scale, places it and plays it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CEffectAttachData
{
    public int m_AttachIdx;
    public int m_AttachValueIdx; // -1 is Settting Value!!!
    public float m_Time;
}

public class CEffectAttachControl : MonoBehaviour 
{
    public Transform[] m_ParentAttach;
    public Vector3 m_AttachSetPos; // AttachValueIdx == -1 일때만 

    public int EffectID;
    public CEffectAttachData[] m_AttachDatas;
    float m_Scale = 1f;

    void Awake()
    {
        Global.EffectMgr.Preload((uint)EffectID);
    }

    void OnEnable()
    {
        StartCoroutine("Co_Update");

        if (transform.childCount != 0)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                CEffect eff = transform.GetChild(i).GetComponent<CEffect>();
                if (eff != null)
                {
                    eff.EffectEnd(false);
                }
            }
        }
    }
    void OnDisable()
    {
        // Stopping by name matches the name-based start in OnEnable.
        StopCoroutine("Co_Update");
    }

    public void SetScale(float scale)
    {
        m_Scale = scale;
    }
    IEnumerator Co_Update()
    {
        for (int i = 0; i < m_AttachDatas.Length; ++i)
        {
            // A copy for the creation callback, which may run after the loop has moved on.
            int curIndx = i;
            // Waits are sequential, so times of 0.5 and 0.5 spawn at 0.5 s and 1 s after enabling.
            yield return new WaitForSeconds(m_AttachDatas[curIndx].m_Time);
            Global.EffectMgr.CreateEffect((uint)EffectID, m_ParentAttach[m_AttachDatas[curIndx].m_AttachIdx], m_Scale,
                (CEffect eff) => 
                {
                    if (eff == null)
                    {
                        return;
                    }
                    if (m_AttachDatas[curIndx].m_AttachValueIdx == -1)
                    {
                        eff.transform.localPosition = m_AttachSetPos;
                        // With the fixed offset, the effect's rotation is reset relative to its
                        // parent.
                        eff.transform.localEulerAngles = Vector3.zero;
                    }
                    else
                    {
                        eff.transform.position = m_ParentAttach[m_AttachDatas[curIndx].m_AttachValueIdx].position;
                        eff.transform.eulerAngles = m_ParentAttach[m_AttachDatas[curIndx].m_AttachValueIdx].eulerAngles;
                    }
                    eff.Play();
                }
            );
        }
    }
}
