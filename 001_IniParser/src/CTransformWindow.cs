/*
 * Lists transform booties in a reuse grid, rebuilt on every activation. Each defined transform
 * booty is paired with the player's owned copy when one exists. It is added only if
 * GetTransformDef(id, 0) finds a row and a matching extra row exists, first looked up with race
 * and class 0 and then with the hero's own race and class. UpdateResult stores an outcome and
 * plays the director's work effect, whose completion shows success or failure and redraws the
 * cells.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDataDef;

public class CTransformWindow : CWindow
{
	public UIReuseGrid m_Grid = null;

	// 도우미
	public TweenColor m_HelpBtn = null;
	public UIPanel m_HelpPanel = null;

	private bool m_bResult = false;

	protected override void InitWindow()
	{
		m_Grid.InitData();
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (bActive == true)
			UpdateTransformList();
	}

	private void UpdateTransformList()
	{
		m_Grid.ClearItem();

		List<SBootyDEF> BootyList;
		// A null definition list leaves the grid empty after the clear above.
		Global.DataMgr.GetBootyList(EBOOTY_TYPE.BOOTY_TYPE_TRANSFORM, out BootyList);
		if (BootyList == null)
			return;

		List<CBooty> EntireBooty;
		Global.BootyMgr.GetBootyList(EBOOTY_TYPE.BOOTY_TYPE_TRANSFORM, out EntireBooty);

		for (int i = 0; i < BootyList.Count; ++i)
		{
			var Data = new CTransformCellData();

			Data.m_BootyDef = BootyList[i];
			// Unowned booties keep m_Booty unset, so the grid can show definitions the player does
			// not own.
			if (EntireBooty != null)
			{
				for (int j = 0; j < EntireBooty.Count; ++j)
				{
					if (EntireBooty[j].Def.Value.Id == BootyList[i].Id)
					{
						Data.m_Booty = EntireBooty[j];
						break;
					}
				}
			}
			
			var TransformDef = Global.DataMgr.GetTransformDef(Data.m_BootyDef.Value.Id, 0);
			if (TransformDef.HasValue == true)
			{
				// The lookup with race and class 0 is tried first, and the hero's own race and
				// class only when that finds nothing.
				var TransformExDef = Global.DataMgr.GetTransformExDef(TransformDef.Value.ExId, 0, 0);
				if (TransformExDef.HasValue == false)
					TransformExDef = Global.DataMgr.GetTransformExDef(TransformDef.Value.ExId, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);
				if (TransformExDef.HasValue == true)
				{
					// AddItem with false defers drawing until UpdateAllCellData refreshes the grid
					// once.
					m_Grid.AddItem(Data, false);
				}
			}
		}

		m_Grid.UpdateAllCellData();
	}

	public void UpdateResult(bool bResult)
	{
		// Kept for ShowResult, which runs only when the director's work effect finishes.
		m_bResult = bResult;

		var DirectorWindow = Global.WindowMgr.GetDynamicWindow< CDirectorWindow >(EWINDOW_ID.DirectorWindow);
		DirectorWindow.ShowWorkEffect(ShowResult);
	}

	private void ShowResult()
	{
		var DirectorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);

		if (m_bResult == true)
			DirectorWindow.ShowSuccessEffect(null, 1.0f);
		else
			DirectorWindow.ShowFailEffect(null, 1.0f);

		// Redraws the cells so amounts changed by the transform are shown.
		m_Grid.UpdateAllCellData();
	}


	public void UIReset()
	{
		UpdateTransformList();
	}

	// Helper Button
	public void OnHelpButtonClick()
	{
		// Setting the target and the current value to the start colour freezes the help button's
		// colour tween.
		m_HelpBtn.to = m_HelpBtn.from;
		m_HelpBtn.value = m_HelpBtn.from;

		// Opening help marks the first-time advice for transforms as seen.
		if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_TRANSFORM) == true)
		{
			Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_TRANSFORM);
		}

		// The help panel toggles, and opening it also hides any item tooltip.
		if (m_HelpPanel.gameObject.activeSelf == true)
			m_HelpPanel.gameObject.SetActive(false);
		else
		{
			m_HelpPanel.gameObject.SetActive(true);
			Global.ItemMgr.HideToolTip();
		}
	}
}
