/*
 * Shows the chosen character's name, level, race and class, and handles start, delete and back on
 * character selection. After CheckSelectInfo, a coroutine polls each frame until both asset-bundle
 * task counters reach zero. It then loads the field given earlier to SetNextMap and destroys this
 * window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSelectWindow : CWindow
{
	public CButtonControl m_StartBtn = null;
	
	public UILabel m_NameLabel = null;
    public UILabel m_LevelLabel = null;
    public UILabel m_RaceLabel = null;
    public UILabel m_ClassLabel = null;
    
    public UISprite m_RaceSprite = null;
    public UISprite m_ClassSprite = null;

    [HideInInspector]
    public ushort m_NextFieldID = 0;
	
    bool m_bStart = false;	
    
	protected override void Awake()
	{
		base.Awake();
	}

    protected override void InitWindow()
	{
	}
	
	public void SetHeorInFo(ushort Race, ushort Class, string Name, ushort Level)
	{
		m_NameLabel.text = Name;
		m_LevelLabel.text = string.Format("Level {0}", Level);
 		// Text and sprite ids are offsets by race and class, e.g. race 2 reads interface text 81
 		// and atlas sprite 201.
 		m_RaceLabel.text = string.Format("{0}",Global.DataMgr.GetInterFaceText(79u + Race));
 		m_ClassLabel.text = string.Format("{0}", Global.DataMgr.GetInterFaceText(89u + Class));

        Global.DataMgr.SetAtlasSprite(199u + Race,m_RaceSprite);
        Global.DataMgr.SetAtlasSprite(99u + Class,m_ClassSprite);
	}
	
	public void CheckSelectInfo() 
	{
		m_bStart = true;
		Global.SelectMgr.DeleteModel();
		StartCoroutine("Coroutine_CheckSelectInfo");
	}
	
	IEnumerator Coroutine_CheckSelectInfo()
	{
		while(m_bStart)
		{
			if(Global.AssetBundleMgr.GetAssetBundleSetTaskCallbackCount == 0 &&
				Global.AssetBundleMgr.GetAssetBundleTaskCallbackAsyncCount == 0)
			{
				m_bStart = false;
			}
			
			yield return 0;
		}
		
		Global.SelectMgr.DeleteModel();
		Global.SceneMgr.LoadLevel_Scene(m_NextFieldID);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SelectWindow);
	}
	
	public void OnStartBtnClick()
	{
		Global.SelectMgr.ReqCharacterInfo();
	}
	
	public void OnDeleteBtnClick()
	{
		string temp = string.Format(Global.DataMgr.GetInterFaceText(38), Global.DataMgr.GetInterFaceText(39));

		// Deletion is requested only when the user confirms and types text 39 exactly; any other
		// input closes without effect.
		Global.WindowMgr.CreateMsgBoxEdit(temp, null, (bool bResult, string Name) => {
			if (true == bResult)
			{
				if (true == Name.Equals(Global.DataMgr.GetInterFaceText(39)))
				{
					Global.SelectMgr.ReqDeleteCharacter();
				}
			}
        });
	}
	
	public void OnBackBtnClick()
	{
		Global.GameMgr.BackToLogin(false);
	}
	
	public void SetNextMap(ushort FieldID)
	{
		m_NextFieldID = FieldID;
	}
	
	public override void OnDragChild (GameObject Child,Vector2 Delta)
	{
		// Horizontal drag spins the model about its vertical axis, e.g. a drag of 10 to the right
		// gives -5.
		Global.SelectMgr.SetModelRotation(0,-0.5f * Delta.x,0);
	}
}
