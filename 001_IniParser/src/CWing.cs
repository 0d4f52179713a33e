/*
 * Holds one character's wing: its grade definition, experience, visibility state and optional
 * costume. It turns that state into equip and unequip requests on the item manager. Init or
 * SetEquip reads the stored state and calls Equip for the graded wing model or EquipCostume for a
 * costume model. Equip and EquipCostume set m_EquipLoadingLock before asking for a model load, so
 * a second request is held back while one is pending. GrowingUp and ChangeGrade replace the grade
 * definition, and the growing-up checks compare that definition's costs with the hero's currencies
 * and material items.
 */
using UnityEngine;

public class CWing
	{
	private ushort			m_CostumeID;
	private ushort			m_CurExp;
	private EWING_STATE		m_State;
	private CBaseObject		m_ParentBaseObject;

	public SWingDEF?	m_WingDef = null;		// 날개 정의, 
	public CPartsInfo[]	m_PartsInfo;			// 메쉬 렌더러[0] <- 기본 양쪽날개
	public uint			m_EquipModelID;
	public ushort		m_PreviewWingGrade;		// 확인 버튼을 누를시, 변경될 등급
	public ushort		m_PreviewCostumeID;		// 확인 버튼을 누를시, 변경될 코스츔 아이디

	/// <summary>
	/// Set to true by Equip and EquipCostume before a model load request. SetEquip clears it when
	/// the parent unit or its model is not ready, and Equip clears it when the costume booty is
	/// missing.
	/// </summary>
	private bool		m_EquipLoadingLock;

	
	public CWing(CBaseObject baseObject)
	{
		m_ParentBaseObject = baseObject;
	
		// Only slot 0 is used. It stays null until a wing part is assigned, which GrowingUp and
		// SetActive test before touching it.
		m_PartsInfo	= new CPartsInfo[ 1 ];
	}

	public bool IsActive
	{
		get
		{
			if( m_WingDef == null )
				return false;

			return true;
		}
	}

	public bool IsCostume
	{
		get
		{
			if( m_CostumeID == 0 )
				return false;

			return true;
		}
	}

	public ushort CostumeID
	{
		get {
			return m_CostumeID;
		}
	}
	public EWING_STATE State
	{
		get	{
			return m_State;
		}
	}
	public bool IsEquipLoadingLock
	{
		get	{	return m_EquipLoadingLock;	}
		set	{	m_EquipLoadingLock = value;	}
	}
	public ushort CurExp
	{
		get	{	return m_CurExp;	}
	}
	
	public void Init( ushort Grade, ushort Exp, EWING_STATE State, ushort CostumeID, bool bAsync, bool bVisible )
	{
		m_CurExp = Exp;
		m_State = State;
		m_CostumeID = CostumeID;
		// IsActive reports whether this lookup yielded a definition.
		m_WingDef = Global.DataMgr.GetWing( Grade );

		// The data is stored even without a unit, so a later SetEquip call can apply it once the
		// unit exists.
		if (m_ParentBaseObject == null || m_ParentBaseObject.Unit == null)
			return;
		
		SetEquip( bAsync, bVisible );
	}

	public void SetEquip( bool bAsync, bool bVisible )
	{
		if (m_ParentBaseObject == null || m_ParentBaseObject.Unit == null) {
			IsEquipLoadingLock = false;
			return;
		}

		// Equipping waits until the unit's model has loaded, and the lock is released so a later
		// call is not blocked.
		if(m_ParentBaseObject.Unit != null && m_ParentBaseObject.Unit.LoadModelComplete == false )
		{
			IsEquipLoadingLock = false;
			return;
		}

		if (m_State == EWING_STATE.EWING_STATE_VISIBLE_ON) {
			if (m_CostumeID == 0) {
				Equip (m_State, bAsync, bVisible);
			} else {
				// The costume ID is cleared first because EquipCostume returns early when the
				// stored ID already equals the one passed. Without this, the costume would not be
				// loaded here.
				ushort CosId = m_CostumeID;
				m_CostumeID = 0;
				EquipCostume (CosId, bAsync, bVisible);
			}
		} else {
			// When the wing is not visible, only a costume is equipped; with no costume nothing is
			// loaded.
			if (m_CostumeID != 0) {
				ushort CosId = m_CostumeID;
				m_CostumeID = 0;
				EquipCostume (CosId, bAsync, bVisible);
			}
		}

		// Only the hero's menu window is refreshed, and only while it is open.
		if (m_ParentBaseObject != null && m_ParentBaseObject.GetObjectType () == EOBJECT_TYPE.OBJECT_HERO) {
			CHeroMenuWindow pWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>( EWINDOW_ID.HeroMenuWindow );
			if( pWnd != null && pWnd.IsActive() )
			{
				pWnd.UpdateEquipment(false);
			}
		}
	}
	
	public void Clear()
	{
		m_WingDef = null;
		m_CostumeID = 0;
		m_CurExp = 0;
		m_State = default( EWING_STATE );
	}

	public void RemoveCostumeID()
	{
		m_CostumeID = 0;
	}

	public void ChangeGrade( ushort Grade )
	{ 
		// The early return needs a loaded definition; with none, even grade 0 is looked up.
		if( m_WingDef != null )
		{
			if( m_WingDef.Value.Grade == Grade || Grade == 0 )
			{
				return;
			}
		}

		m_WingDef = Global.DataMgr.GetWing ( Grade );
	}

	public void GrowingUp(ushort WingGrade, ushort WingExp)
	{
		uint PastWingID = 0;
		if( m_WingDef != null )
		{
			PastWingID = m_WingDef.Value.ModelId;
		}
		m_WingDef = Global.DataMgr.GetWing ( WingGrade );
		m_CurExp = WingExp;

		// The graded model is shown only when the wing is visible and no costume covers it. If a
		// part is already loaded and the new grade keeps the same ModelId, it returns without
		// re-equipping and leaves the preview values set.
		if (m_State == EWING_STATE.EWING_STATE_VISIBLE_ON && CostumeID == 0)
		{
			if (m_PartsInfo [0] != null) {
				if (PastWingID == m_WingDef.Value.ModelId)
					return;
			}

			if (m_PreviewWingGrade != 0)
				m_PreviewWingGrade = 0;
			m_PreviewCostumeID = 0;
			Global.ItemMgr.EquipWing ( m_ParentBaseObject, m_WingDef.Value.ModelId, true, true );
		}
	}

	public void Equip( EWING_STATE State, bool bAsync, bool bVisible )
	{
		m_State = State;

		if (m_State == EWING_STATE.EWING_STATE_VISIBLE_ON)
		{
			if( !IsEquipLoadingLock )
			{
				IsEquipLoadingLock = true;
				// m_WingDef.Value throws InvalidOperationException when no definition is loaded,
				// so a grade must have been found first.
				Global.ItemMgr.EquipWing ( m_ParentBaseObject, m_WingDef.Value.ModelId, bAsync, bVisible );
			}
		}
		else
		{
			// 장착한 날개 없으니까
			Global.ItemMgr.UnEquipWing ( m_ParentBaseObject );

			// In the hidden state a costume is still shown if one is set and no load is pending.
			if( m_CostumeID > 0 && !IsEquipLoadingLock )
			{
				IsEquipLoadingLock = true;
				CBooty pBooty = Global.BootyMgr.GetBooty( m_CostumeID );
				if( pBooty == null)
				{
					IsEquipLoadingLock = false;
					return;
				}
				Global.ItemMgr.EquipWing( m_ParentBaseObject, pBooty.Def.Value.ModelId, bAsync, bVisible );
			}
		}

		// UI reset
		if( m_ParentBaseObject != null && m_ParentBaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO )
		{
			Global.ItemMgr.UIReset( bAsync );
		}
	}

	public void EquipCostume( ushort CosId, bool bAsync, bool bVisible )
	{
		// Passing the stored ID does nothing, and passing 0 unequips.
		if (m_CostumeID == CosId)
			return;

		m_CostumeID = CosId;
		if (m_CostumeID == 0) {
			Global.ItemMgr.UnEquipWing ( m_ParentBaseObject );
		} else {

			SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef( CosId );
			// If the definition is missing, the new costume ID stays stored but nothing is loaded
			// and the lock is not changed.
			if( BootyDef == null)
			{
				Debug.LogWarning("Booty == null");
				return;
			}

			IsEquipLoadingLock = true;
			Global.ItemMgr.EquipWing ( m_ParentBaseObject, BootyDef.Value.ModelId, bAsync, bVisible );
		}

		// UI reset
		if( m_ParentBaseObject != null && m_ParentBaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO )
		{
			Global.ItemMgr.UIReset( false );
		}
	}
	
	public bool IsGrowingUpMax()
	{
		if( m_WingDef.Value.Grade == Global.DataMgr.GetWingGradeMax() )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public bool IsGrowingUpItem()
	{
		// This and the following checks read m_WingDef.Value and need a loaded definition.
		uint ItemCount = Global.ItemMgr.GetItemCount( m_WingDef.Value.MaterialItemId );
		if( ItemCount < m_WingDef.Value.Amount )
		{
			return false;
		}
		
		return true;
	}
	
	public bool IsGrowingUpPrice()
	{
		if( Global.HERO.Money.GetCurrency( ( EPOINT_TYPE )m_WingDef.Value.PriceType ) < m_WingDef.Value.Price )
		{
			return false;
		}
		
		return true;
	}
	
	public bool IsGrowingUpPriceEX()
	{
		if( Global.HERO.Money.GetCurrency( ( EPOINT_TYPE )m_WingDef.Value.PriceTypeEx ) < m_WingDef.Value.PriceEx )
		{
			return false;
		}
		
		return true;
	}

	public long RemainGrowingupPriceEX()
	{
		// A positive result is the shortfall and a negative result is the surplus, e.g. PriceEx
		// 500 with 200 held gives 300.
		return m_WingDef.Value.PriceEx - Global.HERO.Money.GetCurrency ( (EPOINT_TYPE)m_WingDef.Value.PriceTypeEx );
	}
	
	public SGrowingUpMaxInfo GetGrowingUpMaxInformation()
	{
		SGrowingUpMaxInfo	pResult = new SGrowingUpMaxInfo();
		// Gives the steps left to fill the current grade's experience, e.g. Exp 10 and CurExp 4
		// give 6. Each step costs one Price plus either Amount items or one PriceEx.
		ushort				RemainExp = (ushort)( m_WingDef.Value.Exp - m_CurExp );
		uint				RecursiveCntByAll;
		
		RecursiveCntByAll = RemainExp;
		uint ItemCnt = Global.ItemMgr.GetItemCount( m_WingDef.Value.MaterialItemId );
		// When there are not enough items for a single step, the second currency pays instead of
		// items; otherwise items and the first currency pay.
		if( ItemCnt == 0 || ItemCnt < m_WingDef.Value.Amount )
		{
			pResult.UsePointTypeEx = ( EPOINT_TYPE )m_WingDef.Value.PriceTypeEx;
			long CurCurrency = Global.HERO.Money.GetCurrency( pResult.UsePointTypeEx );
			bool bNotSufficientAboutWingEXPrice = false;
			if( m_WingDef.Value.PriceEx * RecursiveCntByAll > CurCurrency )
			{
				bNotSufficientAboutWingEXPrice = true;
			}
			
			pResult.UsePointType = ( EPOINT_TYPE )m_WingDef.Value.PriceType;
			CurCurrency = Global.HERO.Money.GetCurrency( pResult.UsePointType );
			bool bNotSufficientAboutWingPrice = false;
			if( m_WingDef.Value.Price * RecursiveCntByAll > CurCurrency )
			{
				bNotSufficientAboutWingPrice = true;
			}
			
			
			ushort RepeatCnt;
			
			
			if( bNotSufficientAboutWingEXPrice == true || bNotSufficientAboutWingPrice == true )
			{
				ushort TotalRecursiveCnt1 = 0;
				if( CurCurrency != 0 )
					TotalRecursiveCnt1 = ( ushort )( CurCurrency / m_WingDef.Value.Price );
				
				ushort TotalRecursiveCnt2 = 0;
				if( CurCurrency != 0 )
					TotalRecursiveCnt2 = ( ushort )( Global.HERO.Money.GetCurrency( pResult.UsePointTypeEx )/m_WingDef.Value.PriceEx );
				
				// The repeat count is the smaller of the two affordable counts, e.g. 350 held at
				// Price 100 gives 3 and 800 at PriceEx 200 gives 4, so 3 steps.
				if( TotalRecursiveCnt1 >= TotalRecursiveCnt2 )
				{
					RepeatCnt = TotalRecursiveCnt2;
				}
				else
				{
					RepeatCnt = TotalRecursiveCnt1;
				}
			}
			else
			{
				RepeatCnt = (ushort)RecursiveCntByAll;
			}
			
			// With no affordable step, one step's prices are reported, and UsePrice is 0 if even
			// one Price cannot be paid.
			if( RepeatCnt == 0 )
			{
				if( CurCurrency >= m_WingDef.Value.Price )
					pResult.UsePrice = m_WingDef.Value.Price;
				else
					pResult.UsePrice = 0;
				
				pResult.UsePriceEx = m_WingDef.Value.PriceEx;
			}
			else
			{
				pResult.UsePrice = ( RepeatCnt * m_WingDef.Value.Price );
				pResult.UsePriceEx = ( RepeatCnt * m_WingDef.Value.PriceEx );
			}
			pResult.RecursiveCnt = RepeatCnt;
		}
		else
		{
			pResult.UsePointType = ( EPOINT_TYPE )m_WingDef.Value.PriceType;
			
			long CurCurrency = Global.HERO.Money.GetCurrency( pResult.UsePointType );
			bool bNotSufficientAboutWingPrice = false;
			if( m_WingDef.Value.Price * RecursiveCntByAll > CurCurrency )
			{
				bNotSufficientAboutWingPrice = true;
			}
			
			bool bNotSufficientAboutItem = false;
			if( m_WingDef.Value.Amount * RecursiveCntByAll > ItemCnt )
			{
				bNotSufficientAboutItem = true;
			}
			
			ushort RepeatCnt;
			
			
			if( bNotSufficientAboutWingPrice == true || bNotSufficientAboutItem == true )
			{
				ushort TotalRecursiveCnt1 = 0;
				if( CurCurrency != 0 )
					TotalRecursiveCnt1 = ( ushort )( CurCurrency / m_WingDef.Value.Price );
				
				ushort TotalRecursiveCnt2 = 0;
				if( ItemCnt != 0 )
					TotalRecursiveCnt2 = ( ushort )( ItemCnt/m_WingDef.Value.Amount );
				
				// Example: 9 items at Amount 2 give 4 and 350 held at Price 100 gives 3, so
				// RepeatCnt is 3 and UsePrice 300.
				if( TotalRecursiveCnt1 >= TotalRecursiveCnt2 )
				{
					RepeatCnt = TotalRecursiveCnt2;
				}
				else
				{
					RepeatCnt = TotalRecursiveCnt1;
				}
			}
			else
			{
				RepeatCnt = (ushort)RecursiveCntByAll;
			}
			
			pResult.UsePrice = ( RepeatCnt * m_WingDef.Value.Price );
			
			// The item path does not use the second currency.
			pResult.UsePointTypeEx = EPOINT_TYPE.POINT_TYPE_NONE;
			pResult.UsePriceEx = 0;
			pResult.RecursiveCnt = RepeatCnt;
		}
		return pResult;
	}
	
	public bool IsPriceEx()
	{
		if( m_WingDef.Value.PriceEx < Global.HERO.Money.GetCurrency( ( EPOINT_TYPE )m_WingDef.Value.PriceTypeEx ) )
		{
			return false;
		}
		return true;
	}

	public void SetActive( bool active )
	{
		// With no part loaded yet, nothing happens.
		if (m_PartsInfo [0] != null)
			m_PartsInfo [0].m_Go.SetActive (active);
	}

	public void UpdateWingUpgradeAlarm()
	{
		if (IsGrowingUpPrice () && IsGrowingUpItem ()) 
		{
			// The alarm is added only once and is skipped while one is already pending.
			if( Global.NoticeMgr.IsNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_WING ) )
				return;

			Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_WING, Global.DataMgr.GetInterFaceText(1303), null );
		}
	}

}
