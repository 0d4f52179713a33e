/*
 * A modal quantity picker for buying, selling or moving an item, or selling booty. A
 * CreateNumberBox overload fills the icon, name, currency icon and title and stores a callback;
 * the count is then edited by typing or by the left, right and max buttons, each clamping against
 * m_MaxCount and rerunning SetPrice to redraw the total. OK and close pass the result to
 * m_BoxEventBooty for BootySell and to m_BoxEvent for every other style, then remove the window.
 * Activation raises the panel depth and registers the popup; deactivation lowers the popup count.
 */
using UnityEngine;
using System;


public class CNumberBox : CWindow
{
	public UILabel           m_TittleBar;      /// << 기능 알림 Text
	public UI2DSprite        m_PriceSprite;    /// << 화폐 아이콘
	public UILabel           m_PriceLabel;     /// << 화폐 개별 가격 Text
	public UILabel           m_TotalPrice;		 /// << 화폐 가격 Text
	public UIInput           m_CountInput;     /// << 사고 팔 개수
	public UILabel           m_ItemName;       /// << 사고 파는 물품 이름
	public UIPanel           m_WindowPanel;    /// << 창 패널
	public CIcon2D           m_Icon;           /// << 판매 물품 아이콘
	//--------------------------------------------------------------
	private ushort           m_MaxCount;       /// << 최대 개수
	/// <summary>
	/// Starts at 1 and is reset to 1 only by the booty overload; the editors keep it between 0 and
	/// m_MaxCount.
	/// </summary>
	private ushort           m_Count = 1;      /// << 갯수
	private long             m_Price;          /// << 가격
	//--------------------------------------------------------------
	private ENUMBER_BOX_STYLE m_BoxStyle;      /// << 기능 분기점
	/// <summary>
	/// SetPriceIcon writes this and the two fields below as well when the price is an item, booty
	/// or point, so after the first overload it holds the latest ITEM lookup; SetPrice and OnBtnMax
	/// act only when it is non-null.
	/// </summary>
	private SItemDEF?        m_ItemDef;        /// << 아이템 구조체
	private SBootyDEF?       m_BootyDef;       /// << 보티 구조체
	private SPointDEF?       m_PointDef;       /// << 포인트 구조체
	//--------------------------------------------------------------
	private object           m_ReturnObject;   /// << 인벤토리 칸 위치
	private NumberBoxEvent   m_BoxEvent;       /// << 창 박스 이벤트 처리
	private NumberBoxBootyEvent m_BoxEventBooty;/// << 부티 판매 처리.
	//==============================================================================
	protected override void	InitWindow() 
	{
		
	}
	/// <summary>
	/// Reports a cancel like OnBtnClose but only destroys the object, without SetActiveWindow or
	/// PopDisplayStack.
	/// </summary>
	public override void AndroidBackBtn()
	{
		if(ENUMBER_BOX_STYLE.BootySell == this.m_BoxStyle)
		{
			if( null != m_BoxEventBooty )
				m_BoxEventBooty(0,0);
		}
		else
		{
			if( null != m_BoxEvent )
				m_BoxEvent(false,m_Count,m_ReturnObject);
		}
		NGUITools.Destroy(gameObject);
	}
	public override  void	OnActive( bool bActive ) 
	{			
		base.OnActive(bActive);
		if( !bActive )
		{
			Global.WindowMgr.DecPopupCount();
		}
		else
		{
			// The returned count lifts the depth above open popups; DecPopupCount in the inactive
			// branch is its release.
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBox, this);
		}
		
	}
	//==============================================================================
	public void CreateNumberBox( EPROPERTY_TYPE eType , 
								 ushort Id , 
								 EPROPERTY_TYPE eTPriceType , 
								 ushort PriceId , 
								 long Price , 
								 ushort MaxCount , 
								 object ReturnObject , 
								 ENUMBER_BOX_STYLE BoxStyle , 
								 NumberBoxEvent BoxEvent)
	{
		// Resolves both the traded thing and the price currency by property type and ID; m_Count
		// is not touched, so the total shows Price as passed.
		m_BoxStyle = BoxStyle;
		m_MaxCount = MaxCount;
		m_ReturnObject = ReturnObject;
		m_BoxEvent = BoxEvent;
		m_Price = Price;
		m_ItemName.text = string.Empty;
		m_TotalPrice.text = "0";

		SetAmountIcon(eType,Id);
		SetPriceIcon(eTPriceType, PriceId);
		m_TotalPrice.text = String.Format("{0:n0}", Price);

		// The title is an interface text per style; MOVE also hides both price labels, and any
		// other style keeps the current title.
		switch(BoxStyle)
		{
		case ENUMBER_BOX_STYLE.BUY:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(110);
			break;
		case ENUMBER_BOX_STYLE.SELL:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(111);
			break;
		case ENUMBER_BOX_STYLE.MOVE:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(112);
			m_TotalPrice.gameObject.SetActive(false);
			m_PriceLabel.gameObject.SetActive(false);
			break;
		}
	}
	//==============================================================================
	private void SetAmountIcon(EPROPERTY_TYPE eType , ushort Id)
	{
		// A type outside these three, or a lookup that returns null, sets no icon and leaves the
		// name empty.
		switch(eType)
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			m_BootyDef = Global.DataMgr.GetBootyDef(Id);
			if( m_BootyDef != null )
			{
				m_Icon.SetSprite(m_BootyDef.Value.IconId);
				m_Icon.gameObject.SetActive(true);
				m_ItemName.text = Global.DataMgr.GetNameText(m_BootyDef.Value.NameId);
				m_TotalPrice.text = String.Format("{0:n0}", m_Price);
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM :
			m_ItemDef = Global.DataMgr.GetItemDef(Id);
			if( m_ItemDef != null )
			{
				m_Icon.SetSprite(m_ItemDef.Value.IconId);
				m_Icon.gameObject.SetActive(true);
				m_ItemName.text = Global.DataMgr.GetNameText(m_ItemDef.Value.NameId);
				m_TotalPrice.text = String.Format("{0:n0}", m_Price);
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT :
			m_PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Id);
			if( m_PointDef != null )
			{
				m_Icon.SetSprite(m_PointDef.Value.IconId);
				m_Icon.gameObject.SetActive(true);
				m_ItemName.text = Global.DataMgr.GetNameText(m_PointDef.Value.NameId);
				m_TotalPrice.text = String.Format("{0:n0}", m_Price);
			}
			break;
		}
	}
	//==============================================================================
	private void SetPriceIcon(EPROPERTY_TYPE eType , ushort Id)
	{
		// Only the currency sprite changes here, through SetAtlasSprite2D with the flag true.
		switch(eType)
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			m_BootyDef = Global.DataMgr.GetBootyDef(Id);
			if( m_BootyDef != null )
			{
				Global.DataMgr.SetAtlasSprite2D(m_BootyDef.Value.IconId,m_PriceSprite, true);
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM :
			m_ItemDef = Global.DataMgr.GetItemDef(Id);
			if( m_ItemDef != null )
			{
				Global.DataMgr.SetAtlasSprite2D(m_ItemDef.Value.IconId,m_PriceSprite, true);
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT :
			m_PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Id);
			if( m_PointDef != null )
			{
				Global.DataMgr.SetAtlasSprite2D(m_PointDef.Value.IconId,m_PriceSprite, true);
			}
			break;
		}
	}
	//==============================================================================
	public void CreateNumberBox(SItemDEF? ItemDef, 
								EPOINT_TYPE Type, 
								long Price, 
								ushort MaxCount, 
								object ReturnObject, 
								ENUMBER_BOX_STYLE BoxStyle, 
								NumberBoxEvent BoxEvent)
	{
		m_ItemDef = ItemDef;
		m_BoxStyle = BoxStyle;
		m_MaxCount = MaxCount;
		m_ReturnObject = ReturnObject;
		m_BoxEvent = BoxEvent;
		m_Price = Price;
		m_ItemName.text = string.Empty;
		m_TotalPrice.text = "0";

		// The currency comes as a point type, so no definition field is overwritten and m_ItemDef
		// stays the traded item.
		Global.DataMgr.SetPointSprite2D(Type,m_PriceSprite);

		if(m_ItemDef != null)
		{
			m_Icon.SetSprite(m_ItemDef.Value.IconId);
			m_Icon.gameObject.SetActive(true);
			m_ItemName.text = Global.DataMgr.GetNameText(m_ItemDef.Value.NameId);
			m_TotalPrice.text = String.Format("{0:n0}", m_Price);
		}

		switch(BoxStyle)
		{
		case ENUMBER_BOX_STYLE.BUY:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(110);
			break;
		case ENUMBER_BOX_STYLE.SELL:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(111);
			break;
		case ENUMBER_BOX_STYLE.MOVE:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(112);
			m_TotalPrice.gameObject.SetActive(false);
			m_PriceLabel.gameObject.SetActive(false);
			break;
		}
	}
	//==============================================================================
	public void CreateNumberBox(SItemDEF? ItemDef, 
								SItemDEF? PriceItem, 
								long Price, 
								ushort MaxCount, 
								object ReturnObject, 
								ENUMBER_BOX_STYLE BoxStyle, 
								NumberBoxEvent BoxEvent)
	{
		m_ItemDef = ItemDef;
		m_BoxStyle = BoxStyle;
		m_MaxCount = MaxCount;
		m_ReturnObject = ReturnObject;
		m_BoxEvent = BoxEvent;
		m_Price = Price;
		m_ItemName.text = string.Empty;
		m_TotalPrice.text = "0";
		
		// PriceItem must have a value: reading .Value from an empty nullable throws
		// InvalidOperationException.
		Global.DataMgr.SetAtlasSprite2D(PriceItem.Value.IconId,m_PriceSprite, true);
		
		if(m_ItemDef != null)
		{
			m_Icon.SetSprite(m_ItemDef.Value.IconId);
			m_Icon.gameObject.SetActive(true);
			m_ItemName.text = Global.DataMgr.GetNameText(m_ItemDef.Value.NameId);
			m_TotalPrice.text = String.Format("{0:n0}", m_Price);
		}
		
		switch(BoxStyle)
		{
		case ENUMBER_BOX_STYLE.BUY:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(110);
			break;
		case ENUMBER_BOX_STYLE.SELL:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(111);
			break;
		case ENUMBER_BOX_STYLE.MOVE:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(112);
			m_TotalPrice.gameObject.SetActive(false);
			m_PriceLabel.gameObject.SetActive(false);
			break;
		}
	}
	//==============================================================================
	public void CreateNumberBox(SItemDEF? ItemDef, 
	                            SBootyDEF? PriceItem, 
	                            long Price, 
	                            ushort MaxCount, 
	                            object ReturnObject, 
	                            ENUMBER_BOX_STYLE BoxStyle, 
	                            NumberBoxEvent BoxEvent)
	{
		m_ItemDef = ItemDef;
		m_BoxStyle = BoxStyle;
		m_MaxCount = MaxCount;
		m_ReturnObject = ReturnObject;
		m_BoxEvent = BoxEvent;
		m_Price = Price;
		m_ItemName.text = string.Empty;
		m_TotalPrice.text = "0";
		
		// As in the item-priced overload, PriceItem must have a value here.
		Global.DataMgr.SetAtlasSprite2D(PriceItem.Value.IconId,m_PriceSprite, true);
		
		if(m_ItemDef != null)
		{
			m_Icon.SetSprite(m_ItemDef.Value.IconId);
			m_Icon.gameObject.SetActive(true);
			m_ItemName.text = Global.DataMgr.GetNameText(m_ItemDef.Value.NameId);
			m_TotalPrice.text = String.Format("{0:n0}", m_Price);
		}
		
		switch(BoxStyle)
		{
		case ENUMBER_BOX_STYLE.BUY:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(110);
			break;
		case ENUMBER_BOX_STYLE.SELL:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(111);
			break;
		case ENUMBER_BOX_STYLE.MOVE:
			m_TittleBar.text = Global.DataMgr.GetInterFaceText(112);
			m_TotalPrice.gameObject.SetActive(false);
			m_PriceLabel.gameObject.SetActive(false);
			break;
		}
	}
	//==============================================================================
	public void CreateNumberBox(ushort BootyID, NumberBoxBootyEvent BoxEvent)
	{
		// The style is set before the lookup so close and back use the booty callback even when
		// the lookup fails and returns early.
		m_BoxStyle = ENUMBER_BOX_STYLE.BootySell;

		CBooty Booty = Global.BootyMgr.GetBooty(BootyID);
		if(Booty == null)
		{
			Debug.LogError("Booty == null");
			return;
		}

		m_Price = Booty.Def.Value.Price;
		m_Count = 1;
		// The cast to ushort keeps amounts up to 65535 intact; larger ones keep only their low 16
		// bits.
		m_MaxCount = (ushort)Booty.GetAmount();
		
		m_Icon.SetSprite(Booty.Def.Value.IconId);
		m_Icon.gameObject.SetActive(true);
		
		m_ItemName.text = Global.DataMgr.GetNameText(Booty.Def.Value.NameId);
		Global.DataMgr.SetPointSprite2D((EPOINT_TYPE)Booty.Def.Value.PriceType, m_PriceSprite);
		m_PriceLabel.text = Global.DataMgr.GetInterFaceText(109);
		// The total starts at one unit's price, matching the count of 1 set above.
		m_TotalPrice.text = String.Format("{0:n0}", Booty.Def.Value.Price);

		m_TittleBar.text = Global.DataMgr.GetInterFaceText(111);

		m_BoxEventBooty = BoxEvent;
	}
	//==============================================================================
	public void OnCountInputSubmit()
	{
		// Differs from the change handler only when empty: submit also writes 1 back into the
		// field.
		if(m_CountInput.value.Length != 0)
		{
			// Convert.ToInt64 throws on non-numeric text; values outside the ushort range are set
			// to ushort.MaxValue, which the max clamp below then caps at m_MaxCount.
			long nInput = System.Convert.ToInt64(m_CountInput.value);
			m_Count = (nInput < 0 || nInput > ushort.MaxValue) ? ushort.MaxValue : (ushort)nInput;

			// E.g. typing 70 with m_MaxCount 50 sets both the count and the field to 50.
			if(m_Count > m_MaxCount)
			{
				m_Count = m_MaxCount;
				m_CountInput.value = m_Count.ToString();
			}
		}
		else
		{
			m_Count = 1;
			m_CountInput.value = m_Count.ToString();
		}

		SetPrice();
	}
	//==============================================================================
	public void OnCountInputChange()
	{
		if(m_CountInput.value.Length != 0)
		{
			long nInput = System.Convert.ToInt64(m_CountInput.value);
			m_Count = (nInput < 0 || nInput > ushort.MaxValue) ? ushort.MaxValue : (ushort)nInput;

			if(m_Count > m_MaxCount)
			{
				m_Count = m_MaxCount;
				m_CountInput.value = m_Count.ToString();
			}
		}
		else
		{
			// Empty input counts as 1 for the total but leaves the field blank so typing can go
			// on.
			m_Count = 1;
		}

		SetPrice();
	}
	//==============================================================================
	// Event
	public void OnBtnClose()
	{
		// Cancel: m_BoxEvent gets false with the current count, or the booty callback gets 0 and
		// 0.
		if(ENUMBER_BOX_STYLE.BootySell == this.m_BoxStyle)
		{
			if( null != m_BoxEventBooty )
				m_BoxEventBooty(0,0);
		}
		else
		{
			if( null != m_BoxEvent )
				m_BoxEvent(false,m_Count,m_ReturnObject);
		}
		
		SetActiveWindow(false);
		Global.WindowMgr.PopDisplayStack(false);
		NGUITools.Destroy(gameObject);
	}
	//==============================================================================
	public void OnBtnOK()
	{
		if(ENUMBER_BOX_STYLE.BootySell == this.m_BoxStyle)
		{
			// The booty callback gets the count and the total, computed in long, e.g. 3 at 1500
			// each gives 3 and 4500.
			if( null != m_BoxEventBooty )
				m_BoxEventBooty(this.m_Count,this.m_Price * this.m_Count);
		}
		else
		{
			if( null != m_BoxEvent )
				m_BoxEvent(true,m_Count,m_ReturnObject);
		}
		
		SetActiveWindow(false);
		Global.WindowMgr.PopDisplayStack(false);
		NGUITools.Destroy(gameObject);
	}
	//==============================================================================
	public void OnBtnMax()
	{
		// Selling is not limited by money. Otherwise, when the full max costs more than the hero's
		// money, m_MaxCount itself drops to what the money buys: price 300, max 50 and money 4000
		// cost 15000, so the max becomes 13, which then also caps the right button and typing.
		if(m_ItemDef != null && ENUMBER_BOX_STYLE.SELL != m_BoxStyle)
		{
			ulong Price = (ulong)m_Price * (ulong)m_MaxCount;

			if(Price > (ulong)Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY))
			{
				m_MaxCount = (ushort)(Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY) / m_Price);
			}
		}
		
		m_Count = (ushort)m_MaxCount;
		m_CountInput.value = m_Count.ToString();
		SetPrice();
	}
	//==============================================================================
	public void OnBtnLeft()
	{
		// Decrements down to 0; the guard keeps the unsigned count from wrapping below 0.
		if(m_Count >= 1)
		{
			m_Count -= 1;
		}
		
		m_CountInput.value = m_Count.ToString();
		SetPrice();
	}
	//==============================================================================
	public void OnBtnRight()
	{
		if(m_Count < m_MaxCount)
		{
			++m_Count;
		}
		
		m_CountInput.value = m_Count.ToString();
		SetPrice();
	}
	//==============================================================================
	public void SetPrice()
	{
		// BUY and SELL redraw only when m_ItemDef is set, MOVE never does and BootySell always
		// does; price 1500 with count 3 shows 4,500 under an English culture, as n0 groups by the
		// current culture.
		switch(m_BoxStyle)
		{
		case ENUMBER_BOX_STYLE.BUY:
		case ENUMBER_BOX_STYLE.SELL:
			if(m_ItemDef != null)
			{
				m_TotalPrice.text = String.Format("{0:n0}", m_Price * m_Count);
			}
			break;
		case ENUMBER_BOX_STYLE.MOVE:
			return;
		case ENUMBER_BOX_STYLE.BootySell:
			m_TotalPrice.text = String.Format("{0:n0}", m_Price * m_Count);
			break;
		default:
			// Any other style only logs and leaves the total text unchanged.
			Debug.LogError("Out of Range... ENUMBER_BOX_STYLE:" + m_BoxStyle);
			return;
		}

	}
}
