using UnityEngine;

/// <summary>
/// Clickable spawn-area marker on the minimap: a circle of the regen group's size at its place.
/// Clicking it sends the hero to the middle of the area.
/// </summary>
public class CMinimapRegenGroup : MonoBehaviour
{
	public UISprite m_Sprite;

	ushort m_RegenID = 0;

	public void SetRegenGroup(ushort RegenID)
	{
		m_RegenID = RegenID;

		SRegenDEF? Def = Global.DataMgr.GetRegenDef(RegenID);
		if (Def == null)
			return;

		// Size is the area's radius in world units, which the minimap shows one to one.
		transform.localPosition = Global.MiniMap.ConvertUnitMapPos(new Vector3(Def.Value.PosX, 0f, Def.Value.PosZ));
		m_Sprite.width = m_Sprite.height = (int)(Def.Value.Size * 2f);
	}

	public void OnClickRegenGroup()
	{
		SRegenDEF? Def = Global.DataMgr.GetRegenDef(m_RegenID);
		if (Def == null || Global.HERO == null)
			return;

		Vector3 Pos = Global.HERO.Unit.ModelTransform.position;
		Pos.x = Def.Value.PosX;
		Pos.z = Def.Value.PosZ;
		Global.HERO.MoveToPosition(Pos, null);
	}
}
