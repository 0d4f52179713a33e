/*
 * Drives one overhead name card, made of a HUDFollowTarget that tracks a model, a name label, an
 * optional icon and a HUDText for floating damage text. Reset and SetTarget clear the label and
 * hide the icon, so a card can be reused for another target. Both DamageText overloads take their
 * styling from the shared CNameCardRoot stored in Global.WindowMgr. Each one picks every per-style
 * array entry by the same index.
 */
using UnityEngine;

public class CNameCard : MonoBehaviour
{
	public HUDText m_Hud;
	public HUDFollowTarget m_FollowTarget;
	public UILabel m_NameLabel;
	public UISprite m_Icon;
	
	public void Reset()
	{
		m_FollowTarget.Reset();
		// The text is written only when it is not already empty, so a blank label is not
		// reassigned.
		if(!string.IsNullOrEmpty(m_NameLabel.text) && m_NameLabel.text.Length != 0)
		{
			m_NameLabel.text = string.Empty;
		}
		
		m_Icon.gameObject.SetActive(false);
	}
	
	public void SetTarget(CBaseModelControl Target)
	{
		m_Icon.gameObject.SetActive(false);
		m_FollowTarget.SetTarget(Target);
		if(!string.IsNullOrEmpty(m_NameLabel.text) && m_NameLabel.text.Length != 0)
		{
			m_NameLabel.text = string.Empty;
		}
		
		m_Icon.gameObject.SetActive(false);
	}
	
	public void SetNameHeight(float Height)
	{
		m_FollowTarget.fHeight = Height;
	}
	
	public void SetName(string Name)
	{
		if(string.IsNullOrEmpty(Name))
		{
			// A null or empty name disables the label instead of showing it blank, and the text is
			// still assigned below either way.
			m_NameLabel.enabled = false;
		}
		else
		{
			if(!m_NameLabel.enabled) { m_NameLabel.enabled = true; }
		}
		m_NameLabel.text = Name;
	}
	
	public void SetIcon(uint AtlasId, bool bActive, Vector2 Size)
	{
		if (bActive)
		{
			Global.DataMgr.SetAtlasSprite(AtlasId, m_Icon);
			m_Icon.gameObject.SetActive(true);
			m_Icon.width = (int)Size.x;
			m_Icon.height = (int)Size.y;
		}
		else
		{
			m_Icon.gameObject.SetActive(false);
		}
	}
	
	public void DamageText(string Text, int GradientIndex)
	{
		CNameCardRoot NameCardRoot = Global.WindowMgr.NameCard_Root;
		// GradientIndex must be a valid index into every style array on the root. Motion always
		// uses the damage curves, whatever the index.
		m_Hud.Add(Text, NameCardRoot.m_GradientTop[GradientIndex], NameCardRoot.m_GradientBottom[GradientIndex], NameCardRoot.m_Effect[GradientIndex],
			NameCardRoot.m_EffectColor[GradientIndex], NameCardRoot.m_EffectDistance[GradientIndex], NameCardRoot.m_Spacing[GradientIndex],
			NameCardRoot.m_DamageX, NameCardRoot.m_DamageY, NameCardRoot.m_DamageA, NameCardRoot.m_DamageS, 0.0f);
	}
	
	public void DamageText(string Text, ENAME_CARD_COLOR_TYPE Type)
	{
		CNameCardRoot NameCardRoot = Global.WindowMgr.NameCard_Root;
		// The enum is cast to its integer value and used as the same array index as in the
		// overload above.
		m_Hud.Add(Text, NameCardRoot.m_GradientTop[(int)Type], NameCardRoot.m_GradientBottom[(int)Type], NameCardRoot.m_Effect[(int)Type],
			NameCardRoot.m_EffectColor[(int)Type], NameCardRoot.m_EffectDistance[(int)Type], NameCardRoot.m_Spacing[(int)Type],
			NameCardRoot.m_DamageX, NameCardRoot.m_DamageY, NameCardRoot.m_DamageA, NameCardRoot.m_DamageS, 0.0f);
	}
}
