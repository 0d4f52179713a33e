/*
 * Animates the hero's score breakdown: a total counter counts from 0 to the sum of six category
 * scores, and the per-category sliders and counters animate toward each score and its ratio
 * against level targets. InitWindow rewinds and hides the panels and markers. OnActive(true) calls
 * UpdateUI, which fills the per-category detail only while m_Click is true. Close clears m_Click
 * and plays the panels back, after which OnTweenPositionFinished hides them.
 */
using UnityEngine;

public class CGearscoreWindow : CWindow
{
	public TweenPosition[]	m_TweenPosition = null;
	/// <summary>
	/// Markers indexed in step with m_TweenSlider, so this array must not be longer than the slider
	/// array.
	/// </summary>
	public UISprite[]		m_Sprite		= null;
	/// <summary>
	/// m_TweenSlider and m_TweenCount are parallel. Index 0 to 5 holds level, skill, item, Astra,
	/// Taro and wing score, so each array needs at least six entries.
	/// </summary>
	public TweenSlider[]	m_TweenSlider	= null;
	public TweenCount[]		m_TweenCount	= null;
	public TweenCount		m_ValueTotal	= null;

	/// <summary>
	/// Gates SetData in UpdateUI and keeps the panels visible in OnTweenPositionFinished.
	/// </summary>
	private bool			m_Click			= false;
	#region COMMON	
	protected override void InitWindow()
	{
		for (int i = 0; i < m_TweenPosition.Length; ++i)
		{
			m_TweenPosition[i].ResetToBeginning();
			m_TweenPosition[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < m_Sprite.Length; ++i)
		{
			m_Sprite[i].gameObject.SetActive(false);
		}
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if(bActive)
		{
			UpdateUI();
		}
	}
	#endregion
	#region MSG
	public void Close()
	{
		m_Click = false;
		for (int i = 0; i < m_TweenPosition.Length; ++i)
		{
			m_TweenPosition[i].PlayReverse();
		}
	}
	#endregion
	#region FUNC
	public void UpdateUI()
	{	
		// Sums six uint scores. In the default unchecked context, a total past uint.MaxValue wraps
		// instead of throwing.
		uint allscore = Global.HERO.ObjectStatus.LevScore + Global.HERO.ObjectStatus.SkillScore +
						Global.HERO.ObjectStatus.ItemScore + Global.HERO.ObjectStatus.AstraScore +
						Global.HERO.ObjectStatus.TaroScore + Global.HERO.ObjectStatus.WingScore;
		// Sets from and rewinds the tween before changing to, so each activation counts up from 0
		// again.
		m_ValueTotal.from = 0;
		m_ValueTotal.ResetToBeginning();
		m_ValueTotal.to = allscore;
		m_ValueTotal.PlayForward();

		if(m_Click)
		{
			SetData();
		}
	}

	private void SetData()
	{
		SCharacterLevDEF? characterLevDef = Global.DataMgr.GetCharacterLevDEF((ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Lev);
		SCharacterLevDEF? characterClassLevDef = Global.DataMgr.GetCharacterClassLevDEF((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class, Global.HERO.ObjectInfo.m_Lev);
		// Both the race table and the class table need a row for the current level; otherwise the
		// sliders and counters keep their old values.
		if (!characterLevDef.HasValue || !characterClassLevDef.HasValue)
		{
			return;
		}

		for (int i = 0; i < m_TweenSlider.Length; ++i)
		{
			m_TweenSlider[i].from = 0;
			m_TweenSlider[i].ResetToBeginning();

			m_TweenCount[i].from = 0;
			m_TweenCount[i].ResetToBeginning();
		}
		// Each ratio is the score divided by the race target plus the class target, e.g. LevScore
		// 300 against 400 and 200 gives 0.5. A zero sum gives Infinity or NaN rather than an
		// exception.
		m_TweenSlider[0].to = (float)Global.HERO.ObjectStatus.LevScore		/ (float)(characterLevDef.Value.LevScore + characterClassLevDef.Value.LevScore);
		m_TweenSlider[1].to = (float)Global.HERO.ObjectStatus.SkillScore	/ (float)(characterLevDef.Value.SkillScore + characterClassLevDef.Value.SkillScore);
		m_TweenSlider[2].to = (float)Global.HERO.ObjectStatus.ItemScore		/ (float)(characterLevDef.Value.ItemScore + characterClassLevDef.Value.ItemScore);
		m_TweenSlider[3].to = (float)Global.HERO.ObjectStatus.AstraScore	/ (float)(characterLevDef.Value.AstraScore + characterClassLevDef.Value.AstraScore);
		m_TweenSlider[4].to = (float)Global.HERO.ObjectStatus.TaroScore		/ (float)(characterLevDef.Value.TaroScore + characterClassLevDef.Value.TaroScore);
		m_TweenSlider[5].to = (float)Global.HERO.ObjectStatus.WingScore		/ (float)(characterLevDef.Value.WingScore + characterClassLevDef.Value.WingScore);

		// A nonzero LightCubeType adds formula 27's value for that type and grade to the item
		// category, both in the slider ratio and in the counter.
		if(Global.HERO.ObjectStatus.LightCubeType != 0)
			m_TweenSlider[2].to += (float)Global.DataMgr.GetFormulaValue(27,Global.HERO.ObjectStatus.LightCubeType,Global.HERO.ObjectStatus.Grade) / (float)(characterLevDef.Value.ItemScore + characterClassLevDef.Value.ItemScore);

		m_TweenCount[0].to = Global.HERO.ObjectStatus.LevScore;
		m_TweenCount[1].to = Global.HERO.ObjectStatus.SkillScore;
		m_TweenCount[2].to = Global.HERO.ObjectStatus.ItemScore;

		if(Global.HERO.ObjectStatus.LightCubeType != 0)
			m_TweenCount[2].to += (float)Global.DataMgr.GetFormulaValue(27,Global.HERO.ObjectStatus.LightCubeType,Global.HERO.ObjectStatus.Grade);
		m_TweenCount[3].to = Global.HERO.ObjectStatus.AstraScore;
		m_TweenCount[4].to = Global.HERO.ObjectStatus.TaroScore;
		m_TweenCount[5].to = Global.HERO.ObjectStatus.WingScore;

		for(int i = 0; i < m_TweenSlider.Length; ++i)
		{
			m_TweenSlider[i].PlayForward();
			m_TweenCount[i].PlayForward();
		}

		for(int i = 0; i < m_Sprite.Length; ++i)
		{
			m_Sprite[i].gameObject.SetActive(false);
			// The marker stays shown while the ratio is below 1. Infinity and NaN fail this test,
			// so they keep it hidden.
			if(m_TweenSlider[i].to < 1)
			{
				m_Sprite[i].gameObject.SetActive(true);
			}
		}
	}
	#endregion
	#region UI_EVENT
	public void OnClick()
	{
	}

	/// <summary>
	/// While m_Click is false, as it is after Close, this hides every panel.
	/// </summary>
	public void OnTweenPositionFinished()
	{
		if(!m_Click)
		{
			for (int i = 0; i < m_TweenPosition.Length; ++i)
			{
				m_TweenPosition[i].gameObject.SetActive(false);
			}
		}
	}

	void OpenClear()
	{
		CMapWindow wndMap = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
		if (wndMap != null && true == wndMap.IsActiveMiniMap())
			return;

		CNpcWindow mapWnd = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
		if (mapWnd != null && true == mapWnd.IsActive())
		{
			return;
		}
	}
	public void OnClickBar0()
	{
	}

	public void OnClickBar1()
	{
	}

	public void OnClickBar2()
    {

    }

	public void OnClickBar3()
	{
	}

	public void OnClickBar4()
	{
	}

	public void OnClickBar5()
	{
	}
	#endregion
}
