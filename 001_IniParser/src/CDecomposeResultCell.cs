/*
 * Fills a reusable scroll-list cell with one decompose result. It reads the reward type and id
 * from the bound CDecomposeResultData, looks up the matching booty, item or point definition, and
 * shows its icon, name and amount. UpdateData must run before OnIconClick, because the click
 * handler reads the m_Data stored there and looks up the same definition again to show a tooltip.
 */
using UnityEngine;

public class CDecomposeResultCell : UIReuseScrollViewCell
{
	public UISprite m_Back;
	public UILabel m_ItemNameLabel;
	public UILabel m_ItemCountLabel;

	private CIcon2D m_Icon;
	private CDecomposeResultData m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CDecomposeResultData;

		// The icon is created once per cell instance and kept, so later UpdateData calls on a
		// reused cell only repaint it.
		if ( m_Icon == null )
		{
			// Passes this cell and the name of the OnIconClick method below, together with the
			// back sprite's GameObject.
			m_Icon = Global.WindowMgr.CreateIcon2D( m_Back.gameObject, this, "OnIconClick" ).GetComponent<CIcon2D>();
		}

		switch ( (EPROPERTY_TYPE)m_Data.m_RewardType )
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			SBootyDEF? bootyData = Global.DataMgr.GetBootyDef( m_Data.m_RewardId );
			if ( bootyData != null )
			{
				m_Icon.SetSprite( bootyData.Value.IconId );
				m_ItemNameLabel.text = Global.DataMgr.GetNameText( bootyData.Value.NameId );
				// A fixed amount of 3 shows as "x 3"; a range with min 1 and max 5 shows as "x 1 ~
				// 5".
				if ( m_Data.m_MinAmount == m_Data.m_MaxAmount )
					m_ItemCountLabel.text = string.Format( "x {0}", m_Data.m_MinAmount );
				else
					m_ItemCountLabel.text = string.Format( "x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount );
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
			SItemDEF? itemData = Global.DataMgr.GetItemDef( m_Data.m_RewardId );
			if ( itemData != null )
			{
				m_Icon.SetSprite( itemData.Value.IconId );
				m_ItemNameLabel.text = Global.DataMgr.GetNameText( itemData.Value.NameId );
				if ( m_Data.m_MinAmount == m_Data.m_MaxAmount )
					m_ItemCountLabel.text = string.Format( "x {0}", m_Data.m_MinAmount );
				else
					m_ItemCountLabel.text = string.Format( "x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount );
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
			SPointDEF? pointData = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_RewardId );
			if ( pointData != null )
			{
				m_Icon.SetSprite( pointData.Value.IconId );
				// Point names come from GetGameText, while booty and item names come from
				// GetNameText.
				m_ItemNameLabel.text = Global.DataMgr.GetGameText( pointData.Value.NameId );
				if ( m_Data.m_MinAmount == m_Data.m_MaxAmount )
					m_ItemCountLabel.text = string.Format( "x {0}", m_Data.m_MinAmount );
				else
					m_ItemCountLabel.text = string.Format( "x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount );
			}
			break;
		// An unknown reward type only resets the icon, so the name and count labels keep whatever
		// text the reused cell showed before.
		default:
			m_Icon.SetDefaultSprite();
			break;
		}
	}

	public void OnIconClick( CBaseIcon Icon )
	{
		// Only booty and item rewards open a tooltip; point rewards and other types do nothing on
		// click.
		switch ( (EPROPERTY_TYPE)m_Data.m_RewardType )
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			SBootyDEF? bootyData = Global.DataMgr.GetBootyDef( m_Data.m_RewardId );
			if ( bootyData != null )
			{
				Global.BootyMgr.ShowToolTip( bootyData );
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
			SItemDEF? itemData = Global.DataMgr.GetItemDef( m_Data.m_RewardId );
			if ( itemData != null )
			{
				Global.ItemMgr.ShowSimpleToolTip( itemData );
			}
			break;
		}
	}
}
