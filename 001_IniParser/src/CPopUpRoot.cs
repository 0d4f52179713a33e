/*
 * Holds references to the popup layer, its camera, and the prefabs for message boxes and popup
 * menus. Awake keeps the first instance as Global.WindowMgr.PopUp_Root across scene loads and
 * destroys the GameObject of any later duplicate.
 */
using UnityEngine;

public class CPopUpRoot : MonoBehaviour
{
	public GameObject m_PopUpUI = null;
	public Camera m_PopupCamera = null;
	
	public GameObject m_MsgBox_Prefab = null;
	public GameObject m_MsgBoxTime_Prefab = null;
	public GameObject m_MsgBox3Btn_Prefab = null;
	public GameObject m_MsgBoxCustom_Prefab = null;
	public GameObject m_MsgBoxPoint_Prefab = null;
	public GameObject m_MsgBoxEdit_Prefab = null;
	public GameObject m_MsgBoxTop_Prefab = null;
	public GameObject m_PopUpMenu_Prefab = null;
	public GameObject m_InputStop = null;
	
	[System.Reflection.Obfuscation(Exclude = true)]
	void Awake()
	{
		if (Global.WindowMgr.PopUp_Root != null)
		{
			Destroy(gameObject);
			return;
		}
		
		Global.WindowMgr.PopUp_Root = this;
		DontDestroyOnLoad(this);
	}
}
