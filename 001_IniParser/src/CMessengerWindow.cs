/*
 * Shows either the friend list or the block list in one reused grid, chosen by toggle tabs.
 * m_ListType records which list is shown. LoadList syncs the toggles to it, fills the grid from
 * Global.FriendMgr and shows the friend count and add button, or the block tooltip. UseBtn opens a
 * name entry box that sends a friend request.
 */
using UnityEngine;
using PacketDataDef;

/// <summary>
/// 친구/차단 리스트 기능을 제공합니다.
/// </summary>
public class CMessengerWindow : CWindow
{
	/// <summary>
	/// Indexed by the ELIST_TYPE value: 0 for friends and 1 for blocks.
	/// </summary>
	public UIToggle[]    m_Toggle;
    public UIReuseGrid   m_Grid;
	public UILabel		 m_FriendCountLabel;
	public UILabel		 m_BlockListToolTipLabel;
	public GameObject	 m_UseBtn;

	ELIST_TYPE		 m_ListType;

	public enum ELIST_TYPE
	{
		ELIST_TYPE_FRIEND,
		ELIST_TYPE_BLOCK,		
	}

	protected override void InitWindow()
	{
		m_Grid.InitData(null);
		m_ListType = ELIST_TYPE.ELIST_TYPE_FRIEND;
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if ( bActive )
			LoadList();
	}


	public void Clear()
	{
		m_Grid.ClearItem(true);
		m_ListType = ELIST_TYPE.ELIST_TYPE_FRIEND;
	}

	/// <summary>
	/// NGUI calls this when the toggle turns on and when it turns off. It returns early unless the
	/// current toggle has just turned on, so each tab switch reloads the list only once.
	/// </summary>
	public void Tab00()
	{
		if( UIToggle.current == null)
		{
			return;
		}

		if (!UIToggle.current.value)
		{
			return;
		}
		m_Toggle[0].value = true;
		m_ListType = ELIST_TYPE.ELIST_TYPE_FRIEND;
		LoadList();
	}
	public void Tab01()
	{
		if( UIToggle.current == null)
		{
			return;
		}

		if (!UIToggle.current.value)
		{
			return;
		}
		m_Toggle[1].value = true;
		m_ListType = ELIST_TYPE.ELIST_TYPE_BLOCK;
		LoadList();
	}
	
	

	public void UseBtn()
	{
		if(m_ListType == ELIST_TYPE.ELIST_TYPE_FRIEND)
		{
			//친구 요청 
			Global.WindowMgr.CreateMsgBoxEdit(Global.DataMgr.GetInterFaceText(3033),this,delegate(bool b, string Name) { 
				if( b)
				{
					// Only names of 1 to 32 characters are sent. Any other name gets notice 390.
					if( 32 < Name.Length || string.IsNullOrEmpty(Name))
					{
						Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetInterFaceText(390));
						return;
					}
					if(m_ListType == ELIST_TYPE.ELIST_TYPE_FRIEND)
					{
						Global.NoticeMgr.AddPopUpNotice( string.Format( Global.DataMgr.GetInterFaceText(686),Name));
						Global.NetworkMgr.ReqInsertFriend( Name); 
					}
				}
			});
		}
	}



	public void LoadList()
	{
		m_Grid.ClearItem(true);

		for( int i = 0 ; i < m_Toggle.Length ; ++i)
		{
			m_Toggle[i].value = false;
		}
		// The bounds check keeps a list type without a matching toggle from indexing past the
		// array.
		if ((int)m_ListType < m_Toggle.Length)
		{
			m_Toggle[(int)m_ListType].value = true;
		}

		m_FriendCountLabel.gameObject.SetActive(false);
		m_BlockListToolTipLabel.gameObject.SetActive(false);
		switch (m_ListType)
		{
			case ELIST_TYPE.ELIST_TYPE_FRIEND:
				LoadFriendList();
				m_FriendCountLabel.gameObject.SetActive(true);
				// The friend count is shown against a fixed 50. For example, 12 friends show
				// "12/50".
				m_FriendCountLabel.text = m_Grid.MaxCellData.ToString() + "/50";
				m_UseBtn.SetActive(true);
				break;
			case ELIST_TYPE.ELIST_TYPE_BLOCK:
				LoadBlockList();
				m_BlockListToolTipLabel.gameObject.SetActive(true);
				m_UseBtn.SetActive(false);
				break;
		}
	}

	void LoadFriendList()
	{
		m_Grid.ClearItem(false);
		for (int i = 0; i < Global.FriendMgr.FriendList.Count; ++i)
		{
			CFriendListData data = new CFriendListData();

            FRIEND_INFO Info = Global.FriendMgr.FriendList[i];
            data.m_Race = Info.Race;
            data.m_Class = Info.Class;
            data.m_Lev = Info.Lev;
            data.m_GearsCore = Info.GearScore;
            data.m_Idx = Info.Idx;
            data.m_Gender = Info.Gender;

			// Every friend entry gets state 1. Block entries keep their default state.
			data.m_State = 1;
			data.m_bConnect = Info.bConnect;
			data.m_CharName = Info.szName;
			data.m_MessListType = m_ListType;
			m_Grid.AddItem(data, false);			
		}
		m_Grid.UpdateAllCellData();
	}

	void LoadBlockList()
	{
		m_Grid.ClearItem(false);
		for (int i = 0; i < Global.FriendMgr.BlockList.Count; ++i)
		{
			CFriendListData data = new CFriendListData();

            // Block entries only carry race, class and name. Level, score, index, gender and
            // connection state keep their defaults.
            CFriendManager.sBLockInfo Info = Global.FriendMgr.BlockList[i];
            data.m_Race = Info.Race;
            data.m_Class = Info.Class;
			data.m_CharName = Info.szName;
			data.m_MessListType = m_ListType;
			m_Grid.AddItem(data, false);		
		}
        m_Grid.UpdateAllCellData();
	}
}
