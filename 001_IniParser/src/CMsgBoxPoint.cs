/*
 * Shows a cost confirmation popup with a title, a description, an icon and an amount. The OK
 * callback fires only if the player holds enough of the point, item or booty. Each Create method
 * sets the type, the amount and the icon, and clears m_IsValue when the balance is too low. OK
 * with enough balance calls the callback with true. OK without enough balance shows a notice, or
 * for some point types opens a follow-up YES_NO box through SetPoint, and then closes through
 * OnBtnClose.
 */
using UnityEngine;
using System;

public class CMsgBoxPoint : CWindow
{
	public enum ETYPE
	{
		/// <summary>
		/// NONE is used by CreateMsgBoxPointByAtlas, which makes no balance check.
		/// </summary>
		NONE,
		POINT,
		ITEM,
		BOOTY,
	}

	public CButtonControl m_OkButton;
	public UILabel m_TitleLabel;
    public UILabel m_TextLabel;
	public UILabel m_ValueLabel;

	public UI2DSprite m_PointSprite;
    private UIPanel m_WindowPanel;

    private Action<bool> m_BoxEvent = null;
	private long m_Value;
	private EPOINT_TYPE m_PointType;

	private ETYPE m_Type;

	/// <summary>
	/// Starts true and is only ever cleared, by the Create methods when the held amount is below
	/// m_Value.
	/// </summary>
	private bool m_IsValue = true;

	protected override void InitWindow()
	{		
        m_WindowPanel = GetComponent<UIPanel>();
	}

	public override void AndroidBackBtn() 
	{ 
		if( m_BoxEvent != null ) m_BoxEvent( false );
		NGUITools.Destroy( gameObject );
	}
	
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
		if ( bActive == false )
		{
			Global.WindowMgr.DecPopupCount();			
		}
		else
		{			
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.MsgBox, this );
		}
	}

	public void CreateMsgBoxPoint( string Title, string Desc, EPOINT_TYPE Type, long Value, Action<bool> BoxEvent)
	{
		m_Type = ETYPE.POINT;

		m_TitleLabel.text = Title;
		m_TextLabel.text = Desc;
		m_BoxEvent = BoxEvent;

		// "{0:n0}" adds group separators and no decimals, so 12500 shows as "12,500" under an
		// English culture.
		m_ValueLabel.text = string.Format( "{0:n0}", Value );
		m_Value = Value;
		m_PointType = Type;

		Global.DataMgr.SetPointSprite2D( Type, m_PointSprite );

		// Example: if the cost is 500 and the player holds 320, the box shows as disabled, and a
		// later OK press takes the shortage path.
		if( Global.HERO.Money.GetCurrency(Type) < m_Value )
		{
			m_IsValue = false;
			m_OkButton.SetDisabledSprite( true );
		}
	}

	public void CreateMsgBoxPointByItem( string Title, string Desc, ushort ItemDefId, long Value, Action<bool> BoxEvent )
	{
		m_Type = ETYPE.ITEM;

		m_TitleLabel.text = Title;
		m_TextLabel.text = Desc;
		m_BoxEvent = BoxEvent;
		
		m_ValueLabel.text = string.Format( "{0:n0}", Value );
		m_Value = Value;
		
		SItemDEF? ItemDef = Global.DataMgr.GetItemDef( ItemDefId );

		// An unknown item id closes the box at once, and the callback receives false.
		if( ItemDef == null )
		{
			OnBtnClose();
			return;
		}

		Global.DataMgr.SetAtlasSprite2D( ItemDef.Value.IconId, m_PointSprite, true );

		if( Global.ItemMgr.GetItemCount( ItemDefId ) < m_Value )
		{
			m_IsValue = false;
			m_OkButton.SetDisabledSprite( true );
		}
	}

	public void CreateMsgBoxPointByBooty( string Title, string Desc, ushort BootyId, long Value, Action<bool> BoxEvent)
	{
		m_Type = ETYPE.BOOTY;

		m_TitleLabel.text = Title;
		m_TextLabel.text = Desc;
		m_BoxEvent = BoxEvent;
		
		m_ValueLabel.text = string.Format( "{0:n0}", Value );
		m_Value = Value;
		
		SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef( BootyId );

		// An unknown booty id closes the box at once, and the callback receives false.
		if( BootyDef == null )
		{
			OnBtnClose();
			return;
		}

		Global.DataMgr.SetAtlasSprite2D( BootyDef.Value.IconId, m_PointSprite, true );
		
		if( Global.BootyMgr.GetBootyCount( BootyId ) < m_Value )
		{
			m_IsValue = false;
			m_OkButton.SetDisabledSprite( true );
		}
	}

	public void CreateMsgBoxPointByAtlas( string Title, string Desc, System.UInt32 AtlasId, long Value, Action<bool> BoxEvent)
	{
		// No balance check is made here, so OK always succeeds unless m_IsValue was already
		// cleared.
		m_Type = ETYPE.NONE;

		m_TitleLabel.text = Title;
		m_TextLabel.text = Desc;
		m_BoxEvent = BoxEvent;
		
		m_ValueLabel.text = string.Format( "{0:n0}", Value );
		m_Value = Value;

		Global.DataMgr.SetAtlasSprite2D( AtlasId, m_PointSprite, true );
	}

	public void OnBtnClose()	
	{ 
		if( m_BoxEvent != null ) m_BoxEvent(false);
		
		SetActiveWindow( false );
		Global.WindowMgr.PopDisplayStack( false );
		NGUITools.Destroy( gameObject );
	}

	public void OnBtnOk()
	{
		if( m_IsValue )
		{
			if( m_BoxEvent != null ) m_BoxEvent( true );
			
			SetActiveWindow( false );		
			Global.WindowMgr.PopDisplayStack( false );
			NGUITools.Destroy( gameObject );
		}
		else
		{
			// The shortage path. Only point boxes work out a shortfall and can reach SetPoint.
			// Item, booty and NONE boxes show interface text 373 instead.
			if( m_Type == ETYPE.POINT )
			{
				// Example: a cost of 500 with a balance of 320 gives a LackValue of 180, which is
				// shown with the point name.
				long LackValue = m_Value - Global.HERO.Money.GetCurrency( m_PointType );				

				// SetPoint is reached only for the point types 0, MONEY and IAN. Every other point
				// type gets a formatted notice.
				if( m_PointType != 0 && m_PointType != EPOINT_TYPE.POINT_TYPE_MONEY && m_PointType != EPOINT_TYPE.POINT_TYPE_IAN )
				{
					string InterString = string.Format( Global.DataMgr.GetInterFaceText( 372 ), CCurrencyManager.GetPointName( m_PointType ), LackValue);
					Global.NoticeMgr.AddPopUpNotice( InterString );
				}
				else
				{
					SetPoint();					
				}
			}
			else
			{
				Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetInterFaceText( 373 ) );
			}

			// After the notice or the follow-up box, this box still closes and the callback
			// receives false.
			OnBtnClose();
		}
	}

	private void SetPoint()
	{
		// Counts ancient coin items whose third filter equals the point type's integer value.
		uint ItemCount = Global.ItemMgr.GetItemCount( EITEM_TYPE.ITEM_TYPE_COIN, EITEM_SUBTYPE.ITEM_SUBTYPE_COIN_ANCIENT, (int)m_PointType );

		// If the player holds such a coin, a YES_NO box (interface text 178, or 749 for IAN)
		// offers to use the first one found.
		if( ItemCount != 0 )
		{
			uint ConfirmText = 178;

			if( m_PointType == EPOINT_TYPE.POINT_TYPE_IAN )
				ConfirmText = 749;

			Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText( ConfirmText ),
										   EMSG_BOX_STYLE.YES_NO,
										   null,
										   delegate( bool b )
										   {
												if( b == false ) return;

												CItem Item = Global.ItemMgr.FindItem(EITEM_TYPE.ITEM_TYPE_COIN, EITEM_SUBTYPE.ITEM_SUBTYPE_COIN_ANCIENT, (int)m_PointType );
												
												if( Item != null )
												{
													Global.ItemMgr.ItemUse( Item.m_SlotPos, true );
												}
										   } );
		}
		else
		{
			// If no coin is held, a YES_NO box shows the shortfall. Confirming opens the hero
			// menu's cash shop: the POINT category for type 0, or HAPPY_POINT for MONEY and IAN.
			long LackValue = m_Value - Global.HERO.Money.GetCurrency( m_PointType );
			string InterText = string.Format( Global.DataMgr.GetInterFaceText( 374 ), CCurrencyManager.GetPointName( m_PointType ), LackValue );

			Global.WindowMgr.CreateMsgBox( InterText,
										   EMSG_BOX_STYLE.YES_NO,
										   null,
										   delegate( bool b )
										   {
												if( b == false ) return;

												CHeroMenuWindow HeroWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>( EWINDOW_ID.HeroMenuWindow );
												if( HeroWnd != null )
												{
													// The hero menu window is activated first if it is
													// not already showing.
													if( HeroWnd.IsActive() == false ) HeroWnd.SetActiveWindow( true );

													if( m_PointType == 0 )
														HeroWnd.OnShowCashShopbyCategory( (int)ECASH_CATEGORY.POINT );
													if( m_PointType == EPOINT_TYPE.POINT_TYPE_MONEY || m_PointType == EPOINT_TYPE.POINT_TYPE_IAN )
														HeroWnd.OnShowCashShopbyCategory( (int)ECASH_CATEGORY.HAPPY_POINT );
												}	
										   });
		}
	}
}
