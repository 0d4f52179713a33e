/*
 * Runs the territory collection screen. Start shows a waiting indicator and requests the territory
 * list, and InitTerritoryLIst, called from outside, fills one collection slot per territory type
 * and rebuilds the collection inventory grid. Selecting a territory through ShowTerritoryInfo
 * fills an info panel with the name, try count, required level, upgrade materials and reward, and
 * stores the choice in m_SelectTerritory. The upgrade, produce and tooltip handlers read that
 * selection, and OnMapClick clears it. A name-started coroutine ticks the slot timers while any
 * territory is collecting, and the m_CoUpdateCollection flag keeps CheckTimer from restarting it
 * while it runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CTerritoryWindow : CWindow
{
	public GameObject m_UIMap = null;
	public UIButton m_MapBtn = null;
	public GameObject m_UIObjInfomation = null;
	public UILabel m_ObjInfomationNameLabel = null;
	public UILabel m_ObjInfomationExplainLabel = null;
	public UILabel m_UpgradeLevLabel = null;
	public UILabel m_TryCountLabel = null;
	public GameObject m_UpgradeLabel = null;
	public CIcon2D[] m_MaterialIcon = null;
	public GameObject[] m_MaterialIconObj = null;
	public CIcon2D m_RewardIcon = null;
	public UIButton m_Upgrade = null;
	public UIButton m_Produc = null;
	public UISprite m_ObjSprite = null;
	public UIReuseGrid m_ReuseGrid = null;
	public UIButton m_BtnCollect = null;
	/// <summary>
	/// True while Co_UpdateCollection is meant to be running. CheckTimer reads it to skip a
	/// restart, and the coroutine clears it when no timer is left to tick.
	/// </summary>
	private bool m_CoUpdateCollection = false;
	/// <summary>
	/// One slot per territory type, indexed by the type's numeric value. Every loop in this class
	/// walks Length, so fewer slots simply leaves the higher types out.
	/// </summary>
	public CCollection[] m_Collections = new CCollection[(int)ETERRITORY_TYPE.ETERRITORY_TYPE_MAX];
	public TweenPosition m_TweenPosInventory = null;
	/// <summary>
	/// Toggled only by OnBtnInventory, which also drives the inventory slide tween.
	/// </summary>
	private ETERRITORY_INVEN_STATE m_InvenState = ETERRITORY_INVEN_STATE.Close;

	/// <summary>
	/// None_Type means nothing is selected. ShowTerritoryInfo sets it and OnMapClick resets it.
	/// </summary>
	private ETERRITORY_TYPE m_SelectTerritory = ETERRITORY_TYPE.None_Type;
	/// <summary>
	/// Non-null only while a reward effect popup is alive. The popup's close callback clears it,
	/// and deactivation closes it.
	/// </summary>
	private CWindowEffectConsign m_EffectPopup = null;

	/// <summary>
	/// Sets up the grid and gives the reward icon and every material icon the button click sound.
	/// </summary>
	protected override void InitWindow()
	{
		m_ReuseGrid.InitData();
		m_RewardIcon.SetSound((uint)ESOUND.BUTTION, UIABPlaySound.Trigger.OnClick);
		for (int i = 0; i < m_MaterialIcon.Length; ++i)
			m_MaterialIcon[i].SetSound((uint)ESOUND.BUTTION, UIABPlaySound.Trigger.OnClick);
	}

	protected override void Start()
	{
		base.Start();
		// The waiting indicator has a 10-second limit. When its callback fires, whatever the
		// result, it stops waiting and backs out through the active hero menu window.
		Global.WindowMgr.WaitingWindow.PlayWaitTime(delegate (bool result)
		{
			Global.WindowMgr.WaitingWindow.Stop(0.0f);
			CHeroMenuWindow window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
			if (window != null)
				window.OnBack();
		}, EMSG_BOX_STYLE.OK, 10.0f);

		// The map stays hidden until InitTerritoryLIst activates it.
		Global.NetworkMgr.ReqTerritoryList();
		m_UIMap.gameObject.SetActive(false);
	}

	/// <summary>
	/// On activation the info panel is hidden and the map button disabled. On deactivation the
	/// new-territory flag is cleared, any open reward effect is closed and the collection notice
	/// alarm is deleted.
	/// </summary>
	public override void OnActive(bool bActive)
	{
		if (bActive)
		{
			m_UIObjInfomation.SetActive(false);
			m_MapBtn.isEnabled = false;
		}
		else
		{
			Global.TerritoryMgr.NewTerritory = false;
			if (m_EffectPopup != null)
				m_EffectPopup.Close();

			Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_COLLECTION, true);
		}
	}

	public void InitTerritoryLIst()
	{
		m_UIMap.gameObject.SetActive(true);
		// The loop index doubles as the territory type passed to SetData. The break protects
		// against a slot array shorter than the type count.
		for (ushort index = 0; index < (ushort)ETERRITORY_TYPE.ETERRITORY_TYPE_MAX; ++index)
		{
			if (index >= m_Collections.Length)
				break;

			m_Collections[index].SetData(index);
		}

		// Starting and stopping by method name lets StopCoroutine here and in CheckTimer find the
		// same coroutine.
		if (Global.TerritoryMgr.IsRunningTimer() == true)
		{
			m_CoUpdateCollection = true;
			StartCoroutine("Co_UpdateCollection");
		}
		else
		{
			StopCoroutine("Co_UpdateCollection");
		}

		InitInventoryData();
	}

	public void InitInventoryData()
	{
		// A grid that is already initialised is only cleared, so the initialisation runs once.
		if (m_ReuseGrid.IsInit() == true)
		{
			m_ReuseGrid.ClearItem(false);
		}
		else
		{
			m_ReuseGrid.InitData();
		}

		var enumerator = Global.BootyMgr.GetBootyList().GetEnumerator();
		while( enumerator.MoveNext() == true )
		{
			// Only booties of the collection type are shown. AddItem with false defers drawing, so
			// UpdateAllCellData redraws the grid once at the end.
			if (enumerator.Current.Value.Def.Value.Type == (ushort)EBOOTY_TYPE.BOOTY_TYPE_COLLECTION)
			{
				var SlotData = new CTerritorySlotData(enumerator.Current.Value);
				m_ReuseGrid.AddItem(SlotData, false);
			}
		}

		m_ReuseGrid.UpdateAllCellData();
	}

	public void OnCloseInfo()
	{
		Global.ItemMgr.HideToolTip();
	}

	public void OnBtnInventory()
	{
		// Opening switches the button sprite, slides the inventory in and hides the info panel so
		// the two do not overlap. Closing restores the sprite and slides it back.
		switch (m_InvenState)
		{
			case ETERRITORY_INVEN_STATE.Close:
                m_InvenState = ETERRITORY_INVEN_STATE.Open;
                m_BtnCollect.normalSprite = "UI_system_green_button";
				m_TweenPosInventory.PlayForward();
                m_UIObjInfomation.SetActive(false);
				break;
			case ETERRITORY_INVEN_STATE.Open:
                m_InvenState = ETERRITORY_INVEN_STATE.Close;
                m_BtnCollect.normalSprite = "UI_system_revival_jewel_button_new";
                m_TweenPosInventory.PlayReverse();
                break;
		}
	}

	public void ShowTerritoryInfo(ETERRITORY_TYPE TerritoryType)
	{
		// 클라이언트 데이터가 있는지 확인
		var Data = Global.TerritoryMgr.Get((ushort)TerritoryType);
		// A stored grade above the table maximum is rejected before any lookup.
		if (Data.HasValue == true && Data.Value.Grade > Global.DataMgr.GetTerritoryMax(Data.Value.Type))
		{
			Debug.Log("Err Territory Grade");
			return;
		}

		if (Data.HasValue == true)
		{
			// Looks up the table row for the next grade, or the current one at max grade. For
			// example, with max 5, grade 2 reads the grade-3 row and grade 5 reads the grade-5
			// row. The level requirement and yield count shown below come from this row.
			ushort iTempGrade = (ushort)Data.Value.Grade;
			if (iTempGrade < Global.DataMgr.GetTerritoryMax(Data.Value.Type))
			{
				iTempGrade++;
			}
			var TerritoryData = Global.DataMgr.GetTerritoryList( Data.Value.Type, iTempGrade );
			if ( !TerritoryData.HasValue )
				return;

			// An unlocked territory (grade 0) has no client row of its own, so the grade-1 row
			// supplies the explanation and sprite.
			var TerritoryClientData = Global.DataMgr.GetTerritoryClientDef((ushort)TerritoryType, (Data.Value.Grade == 0) ? (ushort)ETERRITORY_GRADE.GRADE_1 : Data.Value.Grade);
			if(!TerritoryClientData.HasValue)
				return;
			
			m_UIObjInfomation.SetActive(true);

			// At grade 0 only the plain name shows and the try count is hidden. Otherwise
			// interface text 249 formats the grade and name.
			if( Data.Value.Grade == 0 )
			{
				m_ObjInfomationNameLabel.text = Global.DataMgr.GetInterFaceText(GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)TerritoryData.Value.Type));
				m_TryCountLabel.gameObject.SetActive( false );
			}
			else
			{
				m_ObjInfomationNameLabel.text = string.Format(Global.DataMgr.GetInterFaceText(249), Data.Value.Grade, Global.DataMgr.GetInterFaceText(GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)TerritoryData.Value.Type)));
				m_TryCountLabel.gameObject.SetActive(true);
				// Once the count reaches the yield count, the label shows the yield count twice in
				// red. For example, count 5 and yield 5 shows 5 and 5 rather than the raw count.
				if (Data.Value.Count >= TerritoryData.Value.YieldCount)
				{
					string TempStr = string.Format(Global.DataMgr.GetInterFaceText(7120), TerritoryData.Value.YieldCount, TerritoryData.Value.YieldCount);
					m_TryCountLabel.text = string.Format("[FF0000]{0}", TempStr);
				}
				else
				{
					m_TryCountLabel.text = string.Format(Global.DataMgr.GetInterFaceText(7120), Data.Value.Count, TerritoryData.Value.YieldCount);
				}
			}
			m_ObjInfomationExplainLabel.text = Global.DataMgr.GetGameText(TerritoryClientData.Value.ExplainId);

			// At max grade a fixed text replaces the level requirement. Otherwise the required
			// level is shown, and it turns red when the hero's level is lower.
			if (Data.Value.Grade == Global.DataMgr.GetTerritoryMax(Data.Value.Type))
			{
				m_UpgradeLevLabel.text = Global.DataMgr.GetInterFaceText(4500);
			}
			else
			{
				m_UpgradeLevLabel.text = string.Format(Global.DataMgr.GetInterFaceText(4501), TerritoryData.Value.Lev);
				if (Global.HERO.ObjectInfo.m_Lev < TerritoryData.Value.Lev)
				{
					m_UpgradeLevLabel.text = string.Format("[FF0000]{0}", m_UpgradeLevLabel.text);
				}
			}

			// Each button is enabled first and then selectively disabled. Produce and the reward
			// tooltip are blocked while collecting has started or at grade 0. Upgrade is blocked
			// at max grade or when the manager reports the type cannot be upgraded.
			m_Produc.isEnabled = true;
			m_Upgrade.isEnabled = true;
			m_RewardIcon.m_Button.isEnabled = true;

			if (Data.Value.State == (ushort)ETERRITORY_STATE.ETERRITORY_STATE_START || Data.Value.Grade == 0)
			{
				m_Produc.isEnabled = false;
				m_RewardIcon.m_Button.isEnabled = false;
			}

			if (Data.Value.Grade == Global.DataMgr.GetTerritoryMax(Data.Value.Type) || Global.TerritoryMgr.IsUpGrade(Data.Value.Type)==false)
			{
				m_Upgrade.isEnabled = false;
			}

			// The chat window is hidden while the panel is open, and OnMapClick shows it again.
			CChatWindow ChatWindow = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
			if (null != ChatWindow)
				ChatWindow.SetActiveWindow(false);

			m_MapBtn.isEnabled = true;

			// Both helpers get the current grade. SetMaterial shows the next grade's cost, and
			// SetReward shows the current grade's reward.
			SetMaterial( Data.Value.Type, Data.Value.Grade );
			SetReward( Data.Value.Type, Data.Value.Grade );
			SetObjSprite( TerritoryClientData );
		}

		// Stored even when no territory data exists. In that case the panel stays closed and the
		// handlers that read the selection find no data and do nothing.
		m_SelectTerritory = TerritoryType;

		// Closes the inventory so it does not cover the info panel.
		if (m_InvenState == ETERRITORY_INVEN_STATE.Open)
		{
			OnBtnInventory();
		}
	}

	private void SetMaterial(ushort iType, ushort iGrade)
	{
		// Every material slot is hidden first, so slots left over from a previous selection
		// disappear. Both icon arrays must hold at least MAX_MATERIAL entries.
		for (int i = 0; i < m_MaterialIcon.Length; ++i)
			m_MaterialIconObj[i].gameObject.SetActive(false);

		// At or above max grade there is no upgrade cost, so the upgrade label is hidden too.
		if (iGrade >= Global.DataMgr.GetTerritoryMax(iType))
		{
			m_UpgradeLabel.SetActive(false);
			return;
		}
		m_UpgradeLabel.SetActive(true);

		iGrade++;
		var TerritoryListData = Global.DataMgr.GetTerritoryList(iType, iGrade);
		if (!TerritoryListData.HasValue)
			return;

		var TerritoryMaterial = Global.DataMgr.GetTerritoryMaterialList(TerritoryListData.Value.MaterialListId);
		if (TerritoryMaterial == null)
			return;

		// A material list longer than MAX_MATERIAL is not shown at all, which leaves every slot
		// hidden.
		if (TerritoryMaterial.Count > (int)CTerritoryMgr.MATERIAL_TYPE.MAX_MATERIAL)
			return;

		for (int i = 0; i < TerritoryMaterial.Count; ++i)
		{
			m_MaterialIconObj[i].gameObject.SetActive(true);

			// The material record is kept on the icon so OnMaterialClick can read its type and id
			// back for the tooltip.
			m_MaterialIcon[i].Data = TerritoryMaterial[i];
			switch ((EPROPERTY_TYPE)TerritoryMaterial[i].Type)
			{
				case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
					{
						var BootyData = Global.DataMgr.GetBootyDef(TerritoryMaterial[i].Id);
						if (BootyData.HasValue)
						{
							m_MaterialIcon[i].SetSprite(BootyData.Value.IconId);
							// The "n0" format adds group separators with no decimals, so 12000
							// shows as 12,000 in a culture that uses commas.
							m_MaterialIcon[i].SetCount(string.Format("{0:n0}", TerritoryMaterial[i].Amount));
						}
					}
					break;
				case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
					{
						var ItemData = Global.DataMgr.GetItemDef(TerritoryMaterial[i].Id);
						if (ItemData.HasValue)
						{
							m_MaterialIcon[i].SetSprite(ItemData.Value.IconId);
							m_MaterialIcon[i].SetCount(string.Format("{0:n0}", TerritoryMaterial[i].Amount));
						}
					}
					break;
				case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
					{
						var PointData = Global.DataMgr.GetPointDef((EPOINT_TYPE)TerritoryMaterial[i].Id);
						if (PointData.HasValue)
						{
							m_MaterialIcon[i].SetSprite(PointData.Value.IconId);
							m_MaterialIcon[i].SetCount(string.Format("{0:n0}", TerritoryMaterial[i].Amount));
						}
					}
					break;
			}
		}
	}

	private void SetReward(ushort iType, ushort iGrade)
	{
		// Resetting first means a failed lookup below leaves the default sprite instead of the
		// last territory's reward.
		m_RewardIcon.SetDefaultSprite();

		// Clamps the grade into the table range. A grade above max reads the max row, and grade 0
		// reads the grade-1 row.
		if (iGrade > Global.DataMgr.GetTerritoryMax(iType))
		{
			iGrade = (ushort)Global.DataMgr.GetTerritoryMax(iType);
		}
		else if (iGrade == 0)
		{
			iGrade++;
		}

		var TerritoryListData = Global.DataMgr.GetTerritoryList(iType, iGrade);
		if (!TerritoryListData.HasValue)
			return;

		var Reward = Global.DataMgr.GetTerritoryRewardList(TerritoryListData.Value.RewardListId);
		if (!Reward.HasValue)
		{
			m_RewardIcon.SetDefaultSprite();
			return;
		}
		m_RewardIcon.gameObject.SetActive(true);
		
		// Stored for OnRewardClick, which casts it back to STerritoryRewardList.
		m_RewardIcon.Data = Reward;
		switch ((EPROPERTY_TYPE)Reward.Value.Type)
		{
			case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
				{
					var BootyData = Global.DataMgr.GetBootyDef(Reward.Value.Id);
					if (BootyData.HasValue)
					{
						m_RewardIcon.SetSprite(BootyData.Value.IconId);
						// A fixed amount shows one number. A range shows, for example, 3~5.
						if (Reward.Value.MinAmount == Reward.Value.MaxAmount)
						{
							m_RewardIcon.SetCount(string.Format("{0:n0}", Reward.Value.MinAmount));
						}
						else
						{
							m_RewardIcon.SetCount(string.Format("{0}~{1}", Reward.Value.MinAmount, Reward.Value.MaxAmount));
						}
					}
				}
				break;
			case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
				{
					var ItemData = Global.DataMgr.GetItemDef(Reward.Value.Id);
					if (ItemData.HasValue)
					{
						m_RewardIcon.SetSprite(ItemData.Value.IconId);
						if (Reward.Value.MinAmount == Reward.Value.MaxAmount)
						{
							m_RewardIcon.SetCount(string.Format("{0:n0}", Reward.Value.MinAmount));
						}
						else
						{
							m_RewardIcon.SetCount(string.Format("{0}~{1}", Reward.Value.MinAmount, Reward.Value.MaxAmount));
						}
					}
				}
				break;
			case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
				{
					var PointData = Global.DataMgr.GetPointDef((EPOINT_TYPE)Reward.Value.Id);
					if (PointData.HasValue)
					{
						m_RewardIcon.SetSprite(PointData.Value.IconId);
						if (Reward.Value.MinAmount == Reward.Value.MaxAmount)
						{
							m_RewardIcon.SetCount(string.Format("{0:n0}", Reward.Value.MinAmount));
						}
						else
						{
							m_RewardIcon.SetCount(string.Format("{0}~{1}", Reward.Value.MinAmount, Reward.Value.MaxAmount));
						}
					}
				}
				break;
		}
	}

	private void SetObjSprite(STerritoryClientDef? TerritoryClientData)
	{
		if (!TerritoryClientData.HasValue)
			return;

		Global.DataMgr.SetAtlasSprite(TerritoryClientData.Value.IconId, m_ObjSprite);
		// Small art is drawn at double size. For example, 80x100 becomes 160x200, while 120x90
		// stays 120x90 because one side exceeds 100.
		int offsetSize = 1;
		if (TerritoryClientData.Value.SizeX <= 100 && TerritoryClientData.Value.SizeY <= 100)
			offsetSize = 2;
		m_ObjSprite.width = TerritoryClientData.Value.SizeX * offsetSize;
		m_ObjSprite.height = TerritoryClientData.Value.SizeY * offsetSize;
	}

	/// <summary>
	/// Refreshes one slot from the manager's data, then re-evaluates the timer coroutine and
	/// redraws every slot's director UI.
	/// </summary>
	public void UpdateCollection(ushort idx)
	{
		var UpData = Global.TerritoryMgr.Get(idx);
		if (UpData.HasValue)
		{
			if ((int)UpData.Value.Type >= m_Collections.Length)
				return;

			m_Collections[idx].SetData(UpData.Value.Type);

			CheckTimer();
			UpdateUIDirector();
		}
	}

	public void CheckTimer()
	{
		if (Global.TerritoryMgr.IsRunningTimer() == true)
		{
			// The coroutine is started only when the flag says none is running. StopAllCoroutines
			// ends every other coroutine on this behaviour as well.
			if (m_CoUpdateCollection == false)
			{
				m_CoUpdateCollection = true;
				StopAllCoroutines();
				StartCoroutine("Co_UpdateCollection");
			}
		}
		else
		{
			StopCoroutine("Co_UpdateCollection");
			m_CoUpdateCollection = false;
		}
	}

	public void UpdateUIDirector()
	{
		for (ushort i = 0; i < m_Collections.Length; ++i)
			m_Collections[i].UpdateUIDirector();
	}

	/// <summary>
	/// After every slot handles the hero's level-up, the info panel is closed so a stale level
	/// requirement is not left showing.
	/// </summary>
	public void UpdateLevelUp()
	{
		for (ushort i = 0; i < m_Collections.Length; ++i)
			m_Collections[i].UpdateHEROLevUp();
		OnMapClick();
	}
	
	public void UpdateUIInventory(ushort BootyId, uint Amount)
	{
		bool bFindBootyId = false;
		// Scans every cell for the booty id and stops at the first match.
		for (int i = 0; i < m_ReuseGrid.MaxCellData; ++i)
		{
			var CellData = m_ReuseGrid.GetCellData(i) as CTerritorySlotData;
			if (CellData != null && CellData.m_Booty.Id == BootyId)
			{
				bFindBootyId = true;
				// The amount is unsigned, so this branch means exactly zero, and the cell is
				// removed. Any other amount only redraws the matching cell.
				if (Amount <= 0)
				{
					m_ReuseGrid.RemoveItem(CellData, true);
				}
				else
				{
					m_ReuseGrid.UpdateCellData(CellData.Index);
				}
				break;
			}
		}

		// A booty that has no cell yet is added only if it is a collection booty.
		if (bFindBootyId == false)
		{
			var Booty = Global.BootyMgr.GetBooty(BootyId);
			if (Booty == null)
			{
				Debug.LogWarning("Critical Error");
				return;
			}
			if (Booty.Def.Value.Type == (ushort)EBOOTY_TYPE.BOOTY_TYPE_COLLECTION)
			{
				var SlotData = new CTerritorySlotData(Booty);
				m_ReuseGrid.AddItem(SlotData, true);
			}
		}
	}

	// 채광시작하면 시간 업데이트해주는 코루틴 
	IEnumerator Co_UpdateCollection()
	{
		// Each pass ticks the timer of every territory in the start state, and yield 0 waits one
		// frame. The loop ends on the first pass where no timer reports it is still running.
		while (true)
		{
			bool End = true;

			for (ushort i = 0; i < m_Collections.Length; ++i)
			{
				var Territory = Global.TerritoryMgr.Get(i);

				// Comparing the nullable with null tests HasValue, and the loop index is used as
				// the territory index.
				if (Territory != null && Territory.Value.State == (ushort)ETERRITORY_STATE.ETERRITORY_STATE_START)
				{
					if (m_Collections[i].UpdateUITimer())
						End = false;
				}
			}

			if (End)
				break;
	
			yield return 0;
		}
		m_CoUpdateCollection = false;

	}
	
	// 채집 연출 컨설턴트 연출
	public void CreateRewardEffect(byte GreatSuccess, ushort RewardType, ushort RewardId, uint RewardAmount)
	{
		// The reference is held so OnActive can close the popup. When the popup finishes it clears
		// the reference, and a booty reward is passed to UpdateUIInventory, which redraws or adds
		// that booty's cell.
		m_EffectPopup = Global.WindowMgr.CreateWindowEffectConsign(GreatSuccess, RewardType, RewardId, RewardAmount, () =>
		{
			m_EffectPopup = null;

			if (RewardType == (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY)
			{
				UpdateUIInventory(RewardId, RewardAmount);
			}
		});
	}



	public override void OnHeroMenuBack( CHeroMenuWindow HeroMenuWindow, CHeroMenuWindow.EWIN_TYPE BeforType )
	{
		// Does nothing unless the hero menu is active. With the info panel open, back closes only
		// the panel and pushes Territory onto the hero menu's stack. Otherwise the hero menu
		// returns to its main view.
		if( HeroMenuWindow.IsActive() == false )
			return;

		if (m_UIObjInfomation.activeSelf == true)
		{
			OnMapClick();
			HeroMenuWindow.PushBeforStack(CHeroMenuWindow.EWIN_TYPE.Territory);
		}
		else
		{
			HeroMenuWindow.OnShowMain();
		}
	}

	public void OnUpGrade()
	{
		// The request is sent only when the territory network lock is free. The panel closes
		// either way.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY) == false)
		{
			Global.NetworkMgr.ReqUpGradeTerritory((ushort)m_SelectTerritory);
		}
		OnMapClick();
	}

	/// <summary>
	/// Unlike ShowTerritoryInfo, this checks the try count against the current grade's row. When
	/// that limit is reached, a message box replaces the request.
	/// </summary>
	public void OnProduc()
	{
		var Data = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
		if (!Data.HasValue)
			return;

		if(Data.Value.Grade == 0)
			return;
		var TerritoryData = Global.DataMgr.GetTerritoryList( Data.Value.Type, Data.Value.Grade );
		if (!TerritoryData.HasValue)
			return;

		if (Data.Value.Count >= TerritoryData.Value.YieldCount)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(7400), EMSG_BOX_STYLE.OK, this, null);
		}
		else
		{
			if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY) == false)
			{
				Global.NetworkMgr.ReqTerritory((ushort)m_SelectTerritory);
			}
		}

		OnMapClick();
	}

	public void OnMapClick()
	{
		// Clears the selection, so the action and tooltip handlers find no data until a territory
		// is picked again.
		m_UIObjInfomation.SetActive(false);
		m_MapBtn.isEnabled = false;
		m_SelectTerritory = ETERRITORY_TYPE.None_Type;

		CChatWindow ChatWindow = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		if (null != ChatWindow)
			ChatWindow.SetActiveWindow(true);
	}
	
	public void OnMaterialClick(CBaseIcon Icon)
	{
		var Data = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
		if (Data.HasValue)
		{
			// The icon's Data was filled by SetMaterial. A slot that was never filled yields no
			// value and no tooltip.
			var CursorSelectData = (STerritoryMaterialList?)Icon.Data;
			if (!CursorSelectData.HasValue)
				return;

			ShowInformationToolTip(CursorSelectData.Value.Type, CursorSelectData.Value.Id);
		}
	}

	public void OnRewardClick()
	{
		var Data = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
		if (Data.HasValue)
		{
			var CursorSelectData = (STerritoryRewardList?)m_RewardIcon.Data;
			if (!CursorSelectData.HasValue)
				return;

			ShowInformationToolTip(CursorSelectData.Value.Type, CursorSelectData.Value.Id);
		}
	}

	private void ShowInformationToolTip(ushort Type, ushort Id)
	{
		// The booty, item and point property types each open their own tooltip. Any other type
		// shows nothing.
		switch ((EPROPERTY_TYPE)Type)
		{
			case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
				{
					var BootyData = Global.DataMgr.GetBootyDef(Id);
					Global.BootyMgr.ShowToolTip(BootyData);
				}
				break;
			case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
				{
					var ItemData = Global.DataMgr.GetItemDef(Id);
					Global.ItemMgr.ShowSimpleToolTip(ItemData);
				}
				break;
			case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
				{
					CCurrencyManager.ShowToolTip((EPOINT_TYPE)Id);
				}
				break;
		}
	}

	//@ Astra Guide
	public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
	{
		// The switch has only a default case, so every step logs an error and both outputs stay
		// null.
		widget = null;
		go = null;

		switch (step)
		{

		default:
			Debug.LogError("Astra Guide Out of Range..." + step.ToString());
			break;
		}
	}

	public void DisableGuide(EGUIDE_STEP curStep)
	{
		UIButton button = null;

		if (button != null)
		{
			button.onClick.RemoveAt(1);
		}
	}

	private UIButton FindButton(string childName)
	{
		// Looks up a child of this window by name. When it is missing, an error is logged and null
		// is returned.
		Transform component = transform.FindChild(childName);
		if (component == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}

		return component.GetComponent<UIButton>();
	}

	private UIButton FindButton(string childName, out UIWidget widget, EGUIDE_STEP curStep)
	{
		widget = null;

		Transform component = transform.FindChild(childName);
		if (component == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}

		UIButton button = component.GetComponent<UIButton>();

		Transform childwidget = null;

		if (childwidget == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}

		widget = childwidget.GetComponent<UIWidget>();

		return button;
	}
}
