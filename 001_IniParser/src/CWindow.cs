/*
 * Abstract base for UI windows, giving each one one-time initialization, an optional open
 * animation, a list of child box windows closed along with it, and hooks that subclasses override.
 * Awake calls Initialization, and the flag makes InitWindow run at most once even if
 * Initialization was already called directly. Enabling the GameObject fires OnActive(true), which
 * adds tween components that OnActiveAnmationEnd removes when they finish. Disabling fires
 * OnActive(false), which first destroys every registered box.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CWindow : MonoBehaviour
{
	/// <summary>
	/// Created on the first AddBox call. It stays null until then, and RemoveBox and CloseBox both
	/// tolerate that.
	/// </summary>
	private List<CWindow> m_BoxWindows;
	
	protected bool m_bActive = false;
	private bool m_bInit = false;
	public EWINOW_ACTIVE_ANIMATION_TYPE m_eActiveAnimationType = EWINOW_ACTIVE_ANIMATION_TYPE.None;
	
	protected abstract void InitWindow();
	
	public void Initialization()
	{
		if(!m_bInit)
		{
			m_bInit = true;
			InitWindow();
		}
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	protected virtual void Awake()
	{
		Initialization();
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	protected virtual void Start()
	{
		
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	void OnEnable()
	{
		OnActive(true);
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	void OnDisable()
	{
		OnActive(false);
	}
	
	/// <summary>
	/// 窗口Active/UnActive的事件响应
	/// </summary>
	/// <param name="bActive"></param>
	public virtual void OnActive(bool bActive)
	{
		if(bActive == false)
		{
			CloseBox();
		}
		
		// On closing, the method ends here once the boxes are gone. On opening with None, no tween
		// is added.
		if (m_eActiveAnimationType == EWINOW_ACTIVE_ANIMATION_TYPE.None || !bActive)
		{ return; }
		
		float Duration = 0.2f;  //动画持续时间	目前不可更改
		switch (m_eActiveAnimationType)
		{
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHV:  //X轴、Y轴方向拉伸
				// Each activation adds new tween components, which OnActiveAnmationEnd destroys
				// when they finish. This switch and that one must therefore cover the same types.
				TweenScale TS_HV = gameObject.AddComponent<TweenScale>();
				if (TS_HV != null)
				{
					TS_HV.from = new Vector3(0.1f, 0.1f, 1f);
					TS_HV.to = Vector3.one;
					TS_HV.duration = Duration;
					TS_HV.eventReceiver = gameObject;
					TS_HV.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHorizontal:  //X轴方向拉伸
				TweenScale TS_H = gameObject.AddComponent<TweenScale>();
				if (TS_H != null)
				{
					TS_H.from = new Vector3(0.1f, 1f, 1f);
					TS_H.to = Vector3.one;
					TS_H.duration = Duration;
					TS_H.eventReceiver = gameObject;
					TS_H.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleVertical:  //Y轴方向拉伸
				TweenScale TS_V = gameObject.AddComponent<TweenScale>();
				if (TS_V != null)
				{
					TS_V.from = new Vector3(1f, 0.1f, 1f);
					TS_V.to = Vector3.one;
					TS_V.duration = Duration;
					TS_V.eventReceiver = gameObject;
					TS_V.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.FadeIn:   //淡出/淡入
				TweenAlpha TA_FI = gameObject.AddComponent<TweenAlpha>();
				if (TA_FI != null)
				{
					TA_FI.from = 0f;
					TA_FI.to = 1f;
					TA_FI.duration = Duration;
					TA_FI.eventReceiver = gameObject;
					TA_FI.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.FadeOut:   //淡出/淡入
				TweenAlpha TA_FO = gameObject.AddComponent<TweenAlpha>();
				if (TA_FO != null)
				{
					TA_FO.from = 1f;
					TA_FO.to = 0f;
					TA_FO.duration = Duration;
					TA_FO.eventReceiver = gameObject;
					TA_FO.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			// In the combined cases only the alpha tween gets the finish callback. Since both
			// tweens share the same duration, OnActiveAnmationEnd removes both when the fade ends.
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHV_FadeIn:
				TweenScale TS_HV_FI = gameObject.AddComponent<TweenScale>();
				if (TS_HV_FI != null)
				{
					TS_HV_FI.from = new Vector3(0.1f, 0.1f, 1f);
					TS_HV_FI.to = Vector3.one;
					TS_HV_FI.duration = Duration;
				}
				TweenAlpha TA_HV_FI = gameObject.AddComponent<TweenAlpha>();
				if (TA_HV_FI != null)
				{
					TA_HV_FI.from = 0f;
					TA_HV_FI.to = 1f;
					TA_HV_FI.duration = Duration;
					TA_HV_FI.eventReceiver = gameObject;
					TA_HV_FI.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHorizontal_FadeIn:
				TweenScale TS_H_FI = gameObject.AddComponent<TweenScale>();
				if (TS_H_FI != null)
				{
					TS_H_FI.from = new Vector3(0.1f, 1f, 1f);
					TS_H_FI.to = Vector3.one;
					TS_H_FI.duration = Duration;
				}
				TweenAlpha TA_H_FI = gameObject.AddComponent<TweenAlpha>();
				if (TA_H_FI != null)
				{
					TA_H_FI.from = 0f;
					TA_H_FI.to = 1f;
					TA_H_FI.duration = Duration;
					TA_H_FI.eventReceiver = gameObject;
					TA_H_FI.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleVertical_FadeIn:
				TweenScale TS_V_FI = gameObject.AddComponent<TweenScale>();
				if (TS_V_FI != null)
				{
					TS_V_FI.from = new Vector3(1f, 0.1f, 1f);
					TS_V_FI.to = Vector3.one;
					TS_V_FI.duration = Duration;
				}
				TweenAlpha TA_V_FI = gameObject.AddComponent<TweenAlpha>();
				if (TA_V_FI != null)
				{
					TA_V_FI.from = 0f;
					TA_V_FI.to = 1f;
					TA_V_FI.duration = Duration;
					TA_V_FI.eventReceiver = gameObject;
					TA_V_FI.callWhenFinished = "OnActiveAnmationEnd";
				}
				break;
			default:
				Debug.LogError("Out of Range");
				break;
		}
	}
	
	public virtual void OnIconClick(CBaseIcon Icon) { }
	public virtual void OnDragChild(GameObject Child, Vector2 Delta) { }
	
	/// <summary>
	/// Returns an active hero menu to the sub-view recorded in BeforType, falling back to the main
	/// view for any other type, then pops that entry from its history. An inactive menu is left
	/// untouched.
	/// </summary>
	public virtual void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, CHeroMenuWindow.EWIN_TYPE BeforType)
	{
		if (HeroMenuWindow.IsActive() == false)
		{ return; }
		
		switch (BeforType)
		{
			case CHeroMenuWindow.EWIN_TYPE.Enhanced:
				HeroMenuWindow.OnShowEnhanced();
				break;
			case CHeroMenuWindow.EWIN_TYPE.Craft:
				HeroMenuWindow.OnShowCraft();
				break;
			case CHeroMenuWindow.EWIN_TYPE.Polishing:
				HeroMenuWindow.OnShowPolishing();
				break;
			case CHeroMenuWindow.EWIN_TYPE.Decompose:
				HeroMenuWindow.OnShowDecompose();
				break;
			case CHeroMenuWindow.EWIN_TYPE.Descent:
				HeroMenuWindow.OnShowDescent();
				break;
			case CHeroMenuWindow.EWIN_TYPE.Bag:
				HeroMenuWindow.OnShowBag();
				break;
			default:
				HeroMenuWindow.OnShowMain();
				break;
		}
		HeroMenuWindow.PopBeforeStack();
	}
	
	/// <summary>
	/// A type animated in OnActive but missing here would keep its tween components after they
	/// finish.
	/// </summary>
	public virtual void OnActiveAnmationEnd()
	{
		switch (m_eActiveAnimationType)
		{
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHV:
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHorizontal:
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleVertical:
				Destroy(gameObject.GetComponent<TweenScale>());
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.FadeIn:
			case EWINOW_ACTIVE_ANIMATION_TYPE.FadeOut:
				Destroy(gameObject.GetComponent<TweenAlpha>());
				break;
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHV_FadeIn:
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleHorizontal_FadeIn:
			case EWINOW_ACTIVE_ANIMATION_TYPE.ScaleVertical_FadeIn:
				Destroy(gameObject.GetComponent<TweenScale>());
				Destroy(gameObject.GetComponent<TweenAlpha>());
				break;
		}
	}
	
	public virtual void SetActiveWindow(bool bActive)
	{
		if (gameObject != null)
		{
			gameObject.SetActive(bActive);
		}
	}
	
	public virtual bool IsActive()
	{
		if (gameObject == null)
		{ return false; }
		
		return gameObject.activeSelf;
	}
	
	public void AddBox(CWindow Box)
	{
		if (m_BoxWindows == null)
		{
			m_BoxWindows = new List<CWindow>();
		}
		
		m_BoxWindows.Add(Box);
	}
	
	public void RemoveBox(CWindow Box)
	{
		if (m_BoxWindows != null)
		{
			m_BoxWindows.Remove(Box);
		}
	}
	
	public void CloseBox()
	{
		if (m_BoxWindows == null)
		{ return; }
		
		CWindow Box = null;
		// Deactivating a box before destroying it fires that box's own OnDisable, which closes its
		// nested boxes first. The list is cleared only after the loop, so indices stay valid while
		// iterating.
		for (int i = 0; i < m_BoxWindows.Count; i++)
		{
            Box = m_BoxWindows[i]; 
			if (Box != null)
			{
				if (Box.IsActive())
				{
					Box.SetActiveWindow(false);
				}
				if (Box.gameObject != null)
				{
                    NGUITools.Destroy(Box.gameObject);
				}
			}
		}
		m_BoxWindows.Clear();
	}
	
	public virtual void AndroidBackBtn()
	{
		// Subclasses that handle the Android back button override this, and the base version only
		// logs a warning.
		Debug.LogWarning("override me");
	}
}
