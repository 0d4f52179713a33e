/*
 * Builds a vertical popup menu of buttons from SPopUpMenuBtn entries and places it either at the
 * last touch point or over a target transform. Each button keeps its entry in m_TempData and
 * routes its click to OnButtonClick, which runs the entry's callback and then deactivates the
 * window. Activation raises the panel depth by the window manager's popup count, and deactivation
 * lowers that count and destroys this dynamic window, so each open pairs with one close.
 */
using UnityEngine;

public class CPopUpMenuWindow : CWindow
{	
	public UIWidget  		m_BackWindow;
	public GameObject  		m_PopUpButtonPrefab;

	private UIPanel			m_WindowPanel;
	//==============================================================================
	protected override void	InitWindow() 
	{
		m_WindowPanel = GetComponent<UIPanel>();
	}
	//==============================================================================
	public override void	    OnActive( bool bActive ) 
	{
		base.OnActive(bActive);
		if( !bActive )
		{
			Global.WindowMgr.DecPopupCount();
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PopUpMenuWindow);
		}
		else
		{
			// The returned count is added to the depth so the panel layers above popups already
			// open; DecPopupCount in the other branch is the matching release.
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
		}
	}
	//==============================================================================
	public void OnClose()
	{
        SetActiveWindow(false);
	}
	//==============================================================================
	private void SetPosition( Vector3 Size, Vector2 Pos )
	{
		// Size is the background size in local units and Pos a screen pixel position; without a
		// popup camera the menu is not moved.
		Camera PopupCamera = Global.WindowMgr.PopUp_Root.m_PopupCamera;
		if( PopupCamera != null )
		{
			// Pixels become viewport coordinates in 0..1, e.g. x 640 on a 1280-wide screen gives
			// 0.5.
			Pos.x = Mathf.Clamp01( Pos.x / Screen.width );
			Pos.y = Mathf.Clamp01( Pos.y / Screen.height );
			
			// Size0 is half the camera's view height in the background parent's units and
			// PopupHeight is pixels per local unit; with a 720-high screen, orthographic size 1
			// and parent scale 1/360, Size0 is 360 and PopupHeight 1, so a 110 by 136 menu takes
			// about 0.086 of a 1280 width and 0.189 of the height.
			float Size0 = PopupCamera.orthographicSize / m_BackWindow.transform.parent.lossyScale.y;
			float PopupHeight = Screen.height * 0.5f / Size0;
			Vector2 SizeToScreenRatio = new Vector2( PopupHeight * Size.x / Screen.width, PopupHeight * Size.y / Screen.height );
			
			// The buttons extend down from the origin, so x is capped to leave the width ratio on
			// the right and y is raised to at least the height ratio, keeping the menu in view.
			Pos.x = Mathf.Min(Pos.x,1 - SizeToScreenRatio.x);
			Pos.y = Mathf.Max(Pos.y,SizeToScreenRatio.y);
			
			m_BackWindow.transform.position = PopupCamera.ViewportToWorldPoint( Pos );
			
			// After the world placement the local position is rounded to whole units.
			Pos = m_BackWindow.transform.localPosition;
			Pos.x = Mathf.Round(Pos.x);
			Pos.y = Mathf.Round(Pos.y);
			m_BackWindow.transform.localPosition = Pos;
		}
	}
	//==============================================================================
	public void SetPopUpMenu( SPopUpMenuBtn[] Event , Vector2 BtnSize , string Atlas = null, string SpriteName = null)
	{
		/// << 팝업 스크린 위치 잡기..
		Vector2 pos = UICamera.lastTouchPosition;
		
		if(m_PopUpButtonPrefab == null)
			return;

		// The cast binds before the division, so a height of 41 still gives -20. For 100 by 40
		// buttons the centres are -20, -62 and -104, each step being the button height plus a
		// 2-unit gap; the background grows by 42 per button and is 10 wider than a button.
		int PosY = (int)BtnSize.y/2 * -1;
		m_BackWindow.width = (int)BtnSize.x + 10;
		m_BackWindow.height = 0;
		for( int i = 0; i < Event.Length; ++i )
		{
			GameObject PopUpButtonObject  = NGUITools.AddChild( m_BackWindow.gameObject, m_PopUpButtonPrefab );
			CButtonControl Button = PopUpButtonObject.GetComponent<CButtonControl>();
			if( Button == null )
			{
				Object.Destroy( PopUpButtonObject );
				return;
			}

            if (Atlas != null && SpriteName != null)
            {
                Button.m_Background.atlas = Global.ResMgr.LoadUIAtlas(Atlas);
                Button.m_Background.spriteName = SpriteName;
            }

			Button.SetSize((int)BtnSize.x , (int)BtnSize.y );
			Button.transform.localPosition = new Vector3(0,PosY,0);
			PosY += ((int)BtnSize.y+2) * -1;
			m_BackWindow.height += (int)BtnSize.y+2;
			Button.gameObject.SetActive(true);
			
			Button.m_TempData = Event[i];
			Button.SetText(Event[i].InterfaceMsgID);
			
			// The delegate finds OnButtonClick by name and passes the button itself, so that
			// method's name and parameter must stay as they are.
			EventDelegate Delegate = new EventDelegate( this , "OnButtonClick" );
			Delegate.parameters[0] = Global.WindowMgr.MakeParameter( Button , typeof(CButtonControl) );
			EventDelegate.Add(Button.GetComponent<UIButton>().onClick,Delegate);
		}
		
		Vector3 Backsize;
		Backsize.x = m_BackWindow.width;
		// The 10 extra units of height are only used for positioning; m_BackWindow.height is not
		// changed.
		Backsize.y = m_BackWindow.height+10;
		Backsize.z = 0;
		
		// Uses the touch captured on entry, which is in screen pixels as SetPosition expects; e.g.
		// three 100 by 40 buttons pass 110 by 136.
		SetPosition( Backsize, pos );
	}
	//==============================================================================
	public void SetPopUpMenu( SPopUpMenuBtn[] Event , Vector2 BtnSize , Transform Target, Vector3 Offset, string Atlas = null, string SpriteName = null )
	{	
		if(m_PopUpButtonPrefab == null)
			return;
		
		int PosY = (int)BtnSize.y/2 * -1;
		m_BackWindow.width = (int)BtnSize.x + 10;
		m_BackWindow.height = 0;
		for( int i = 0; i < Event.Length; ++i )
		{
			GameObject PopUpButtonObject  = NGUITools.AddChild( m_BackWindow.gameObject, m_PopUpButtonPrefab );
			CButtonControl Button = PopUpButtonObject.GetComponent<CButtonControl>();
			if( Button == null )
			{
				Object.Destroy( PopUpButtonObject );
				return;
			}
			
			if (Atlas != null && SpriteName != null)
			{
				Button.m_Background.atlas = Global.ResMgr.LoadUIAtlas(Atlas);
				Button.m_Background.spriteName = SpriteName;
			}
			
			Button.SetSize((int)BtnSize.x , (int)BtnSize.y );
			Button.transform.localPosition = new Vector3(0,PosY,0);
			PosY += ((int)BtnSize.y+2) * -1;
			m_BackWindow.height += (int)BtnSize.y+2;
			Button.gameObject.SetActive(true);
			
			Button.m_TempData = Event[i];
			Button.SetText(Event[i].InterfaceMsgID);
			
			EventDelegate Delegate = new EventDelegate( this , "OnButtonClick" );
			Delegate.parameters[0] = Global.WindowMgr.MakeParameter( Button , typeof(CButtonControl) );
			EventDelegate.Add(Button.GetComponent<UIButton>().onClick,Delegate);
		}
		
		// Places the background over Target and then shifts it by Offset in local space, without
		// the viewport clamping of the other overload.
		NGUIMath.OverlayPosition(m_BackWindow.transform,Target);
		Vector3 localPosition = m_BackWindow.transform.localPosition;
		localPosition += Offset;
		m_BackWindow.transform.localPosition = localPosition;
	}
	//==============================================================================
	public void OnButtonClick(CButtonControl ButtonControl)
	{
		((SPopUpMenuBtn)ButtonControl.m_TempData).ClickCallBack();
		SetActiveWindow(false);
	}
}
