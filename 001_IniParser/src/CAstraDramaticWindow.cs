/*
 * Shows skill-icon popups that stack on screen. Each added skill first calls TweenDunch on every
 * popup still tracked, then spawns a new one from the prefab under the start position. Each popup
 * leaves the list when its alpha tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAstraDramaticWindow : CWindow
{
    public GameObject m_DramaticStartPos = null;
    public GameObject m_AstraDramatic_Prefab = null;

    List<CAstraDramatic> m_DramaticList = new List<CAstraDramatic>();

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        // Activation and deactivation both drop all tracking without destroying any popup objects.
        m_DramaticList.Clear();
    }

    public void AddDramatic(ushort Id)
    {
        // Unknown skill ids add nothing and leave existing popups unmoved.
        SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(Id);
        if (SkillDef != null)
        {
            for (int a = 0; a < m_DramaticList.Count; a++)
            {
                if (null != m_DramaticList[a])
                {
                    m_DramaticList[a].TweenDunch();
                }
            }

            CAstraDramatic Astra = CreateAstraDramatic();
            Astra.Init(SkillDef.Value.IconId);
            m_DramaticList.Add(Astra);
        }
    }

    public CAstraDramatic CreateAstraDramatic()
    {
        GameObject Obj = null;
        if (m_AstraDramatic_Prefab != null)
        {
            Obj = NGUITools.AddChild(m_DramaticStartPos, m_AstraDramatic_Prefab);
            NGUITools.SetChildLayer(m_DramaticStartPos.transform, m_DramaticStartPos.layer);

            CAstraDramatic AstraDramatic = Obj.GetComponent<CAstraDramatic>();


            // The delegate is bound to this new popup as its argument, so when its alpha tween
            // ends exactly that popup is removed from the list and its TweenAlphaFinished runs.
            EventDelegate Eventdelegate = new EventDelegate(this, "DramaticFinished");
            Eventdelegate.parameters[0].obj = AstraDramatic;
            Eventdelegate.parameters[0].expectedType = typeof(CAstraDramatic);
            AstraDramatic.m_DramaticAlpha.onFinished.Add(Eventdelegate);
            return AstraDramatic;
        }
        return null;
    }

    public void DramaticFinished(CAstraDramatic Obj)
    {
        m_DramaticList.Remove(Obj);
        Obj.TweenAlphaFinished();
    }
}
