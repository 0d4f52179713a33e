/*
 * Holds shared styling for name-card floating text and pools HUDText entries so their labels are
 * reused. AddHUDEntry parks an entry's label, hidden, under m_UnusedEntry. GetHUDEntry takes back
 * the most recently parked entry and reparents it to the requesting HUD. Start registers the first
 * instance as Global.WindowMgr.NameCard_Root, and later instances leave that reference unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class CNameCardRoot : MonoBehaviour
{
	public AnimationCurve m_DamageX, m_DamageY, m_DamageA, m_DamageS;
	public AnimationCurve m_SpecialX, m_SpecialY, m_SpecialA, m_SpecialS;
	public AnimationCurve m_InfluenceX, m_InfluenceY, m_InfluenceA, m_InfluenceS;
	public AnimationCurve m_RecoveryX, m_RecoveryY, m_RecoveryA, m_RecoveryS;
	public Color[] m_GradientTop;
	public Color[] m_GradientBottom;
	public UILabel.Effect[] m_Effect;
	public Color[] m_EffectColor;
	public Vector2[] m_EffectDistance;
	public Vector2[] m_Spacing;
	
	public GameObject m_UnusedEntry = null;
	List<HUDText.Entry> mUnusedEntryList = new List<HUDText.Entry>();
	int m_EntryTotalCount = 0;
	int m_EntryMaxLimtCount = 30; 
	
	public void AddHUDEntry(HUDText.Entry Ent)
	{
		Ent.label.transform.parent = m_UnusedEntry.transform;
		NGUITools.SetActive(Ent.label.gameObject, false);
		mUnusedEntryList.Add(Ent);
	}
	
	public HUDText.Entry GetHUDEntry(GameObject HUD)
	{
		HUDText.Entry Ent = null;
		if (mUnusedEntryList.Count > 0)
		{
			Ent = mUnusedEntryList[mUnusedEntryList.Count - 1];
			mUnusedEntryList.RemoveAt(mUnusedEntryList.Count - 1);
			Ent.time = Time.realtimeSinceStartup;
			Ent.label.transform.parent = HUD.transform;
			Ent.label.depth = NGUITools.CalculateNextDepth(HUD);
			NGUITools.SetActive(Ent.label.gameObject, true);
			// The offsets are zeroed because a pooled entry still holds values from its previous
			// use.
			Ent.offsetX = 0.0f;
			Ent.offsetY = 0.0f;
		}
		else
		{
			// Only newly created entries count toward the limit, and the check is greater-than.
			// Counts 0 through 30 pass, so 31 entries get created before null is returned, and
			// callers must handle null.
			if (m_EntryTotalCount > m_EntryMaxLimtCount)
			{ return null; }
			Ent = new HUDText.Entry();
			Ent.time = Time.realtimeSinceStartup;
			Ent.label = NGUITools.AddWidget<UILabel>(HUD);
			Ent.label.name = "Entry";
			m_EntryTotalCount++;
		}
		return Ent;
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	void Start()
	{
		if (Global.WindowMgr.NameCard_Root != null)
		{ return; }
		
		Global.WindowMgr.NameCard_Root = this;
	}
}
