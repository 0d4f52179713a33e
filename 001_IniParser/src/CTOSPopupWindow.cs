/*
 * A popup whose OK button destroys its own dynamic window.
 */
using UnityEngine;

public class CTOSPopupWindow : CWindow 
{



	protected override void InitWindow()
	{

	}

	public void OnOkBtn()
	{
		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.TOSPopupWindow);



	}
}
