/*
 * Shows one dungeon reward in a reusable scroll-list cell, drawing the icon and name according to
 * the reward type in the bound CDungeonRewardCellData. The item, booty and point cases each accept
 * two enum values that are handled the same way. OnIconClick forwards to OnCellClick, which reads
 * the m_Data stored by UpdateData and opens the matching tooltip, so a cell must be filled before
 * it is clicked.
 */
using UnityEngine;

public class CDungeonRewardCell : UIReuseScrollViewCell
{
	public GameObject m_RewardSprite;
	private CIcon2D m_RewardIcon;

	public UILabel m_RewardLabel;

	private CDungeonRewardCellData m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CDungeonRewardCellData;

		// Created once per cell instance; reuse only rewrites the sprite and the label.
		if ( m_RewardIcon == null )
		{
			m_RewardIcon = Global.WindowMgr.CreateIcon2D( m_RewardSprite.gameObject, this ).GetComponent<CIcon2D>();
		}

		// With no reward the cell is blanked, showing an empty label and the default icon.
		if ( m_Data.m_IndunReward == null )
		{
			m_RewardLabel.text = string.Empty;
			m_RewardIcon.SetDefaultSprite();
			return;
		}

		switch ( (EINDUN_REWARDTYPE)m_Data.m_IndunReward.Value.Type )
		{
		case EINDUN_REWARDTYPE.ITEM_ONLY:
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
		{
			SItemDEF? itemData = Global.DataMgr.GetItemDef( m_Data.m_IndunReward.Value.ItemId );
			if ( itemData != null )
			{
				m_RewardIcon.SetSprite( itemData.Value.IconId );
				m_RewardLabel.text = Global.DataMgr.GetNameText( itemData.Value.NameId );
			}
		}
			break;
		case EINDUN_REWARDTYPE.BOOTY_ONLY:
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
		{
			SBootyDEF? bootyData = Global.DataMgr.GetBootyDef( m_Data.m_IndunReward.Value.ItemId );
			if ( bootyData != null )
			{
				m_RewardIcon.SetSprite( bootyData.Value.IconId );
				m_RewardLabel.text = Global.DataMgr.GetNameText( bootyData.Value.NameId );
			}
		}
			break;
		case EINDUN_REWARDTYPE.POINT_ONLY:
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
			// Point icons are drawn through SetPointSpriteIcon2D rather than from the definition's
			// IconId, and the label is set only when the point definition exists.
			Global.DataMgr.SetPointSpriteIcon2D( (EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId, m_RewardIcon );
			SPointDEF? pointData = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId );
			if ( pointData != null )
			{
				m_RewardLabel.text = Global.DataMgr.GetGameText( pointData.Value.NameId );
			}
			break;
		// Experience has no id lookup; both the icon and the interface text come from fixed
		// helpers.
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
			Global.DataMgr.SetExpSpriteIcon2D( m_RewardIcon );
			m_RewardLabel.text = Global.DataMgr.GetInterFaceText( 13 );			
			break;
		}
	}

	public void OnIconClick( CBaseIcon Icon )
	{
		OnCellClick();
	}

	public void OnCellClick()
	{
		switch ( (EINDUN_REWARDTYPE)m_Data.m_IndunReward.Value.Type )
		{
		case EINDUN_REWARDTYPE.ITEM_ONLY:
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
		{
			SItemDEF? itemData = Global.DataMgr.GetItemDef( m_Data.m_IndunReward.Value.ItemId );
			if ( itemData != null )
			{
				Global.ItemMgr.ShowSimpleToolTip( itemData );
			}
		}
			break;
		case EINDUN_REWARDTYPE.BOOTY_ONLY:
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
		{
			SBootyDEF? bootyData = Global.DataMgr.GetBootyDef( m_Data.m_IndunReward.Value.ItemId );
			if ( bootyData != null )
			{
				Global.BootyMgr.ShowToolTip( bootyData );
			}
		}
			break;
		case EINDUN_REWARDTYPE.POINT_ONLY:
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
			CCurrencyManager.ShowToolTip( (EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId );
			break;
		// Experience rewards have no tooltip.
		case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
			break;
		}
	}
}
