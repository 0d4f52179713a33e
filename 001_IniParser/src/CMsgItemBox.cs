/*
 * Shows a message together with a row of reward icons for items, booty, points or experience, each
 * with a count label. CreateMsgItemBox places up to as many icons as there are slots. Clicking an
 * icon shows a tooltip that matches its type. OnBtnYes simply deactivates and destroys the box,
 * and no callback is involved.
 */
using UnityEngine;

public class CMsgItemBox : CWindow
{	
	public UILabel m_TextLable;

	/// <summary>
	/// Icon slots and their count labels share the same index, so the two arrays must line up.
	/// </summary>
	public GameObject[] m_IconPos;
	public UILabel[] m_CountLabel;
	private CIcon2D[] m_Icon;

    private UIPanel m_WindowPanel;

	protected override void InitWindow()
	{
        m_WindowPanel = GetComponent<UIPanel>();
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
		}
	}

	public void CreateMsgItemBox( string BoxText, SMsgItemBoxData[] Data)
	{
        m_TextLable.text = BoxText;

		// Data beyond the number of slots is ignored. A null Data would throw here.
		int Count = Mathf.Min( Data.Length, m_IconPos.Length );
		
		// Icons are built only on the first call. A later call updates only the message text.
		if( m_Icon == null )
		{
			int Pos = 0;

			m_Icon = new CIcon2D[ Count ];
			for( int i = 0; i < Count; ++i )
			{
				Pos = i;
				// With exactly two icons, slot 0 is skipped, so the icons go into slots 1 and 2.
				if( Count == 2 ) ++Pos;

				m_IconPos[Pos].gameObject.SetActive( true );
				m_Icon[i] = Global.WindowMgr.CreateIcon2D( m_IconPos[Pos], this, "OnIconClick" ).GetComponent<CIcon2D>();
				// The data is stored on the icon so that OnIconClick can read the type and id
				// back.
				m_Icon[i].Data = Data[i];
				
				switch( Data[i].Type )
				{
				case EMSGITEMBOX_TYPE.ITEM :
					SItemDEF? ItemDef = Global.DataMgr.GetItemDef( Data[i].Id );
					// If the definition is missing, the icon keeps no sprite and its count label
					// is left unchanged.
					if( ItemDef != null )
					{
						m_Icon[i].SetSprite( ItemDef.Value.IconId );
						m_CountLabel[ Pos ].text = string.Format( "x{0:n0}", Data[i].Count );
					}
					break;

				case EMSGITEMBOX_TYPE.BOOTY :
					SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef( Data[i].Id );
					if( BootyDef != null )
					{
						m_Icon[i].SetSprite( BootyDef.Value.IconId );
						m_CountLabel[ Pos ].text = string.Format( "x{0:n0}", Data[i].Count );
					}
					break;

				case EMSGITEMBOX_TYPE.POINT :
					// The point sprite is set even when no definition exists, but the count is
					// shown only when one does.
					Global.DataMgr.SetPointSpriteIcon2D( (EPOINT_TYPE)Data[i].Id, m_Icon[i] );
					
					SPointDEF? PointDef = Global.DataMgr.GetPointDef( (EPOINT_TYPE)Data[i].Id );
					if( PointDef != null )
					{
						m_CountLabel[ Pos ].text = string.Format( "x{0:n0}", Data[i].Count );
					}
					break;

				case EMSGITEMBOX_TYPE.EXP:
					Global.DataMgr.SetExpSpriteIcon2D( m_Icon[i] );
					m_CountLabel[Pos].text = string.Format( "X{0:n0}", Data[i].Count );
					break;
				}
			}
		}
	}

	public override void OnIconClick( CBaseIcon Icon )
	{
		SMsgItemBoxData DataBox = (SMsgItemBoxData)Icon.Data;

		// EXP icons and any other type show no tooltip.
		switch( DataBox.Type )
		{
		case EMSGITEMBOX_TYPE.ITEM :
			SItemDEF? ItemDef = Global.DataMgr.GetItemDef( DataBox.Id );
			if( ItemDef != null )
			{					
				Global.ItemMgr.ShowSimpleToolTip( ItemDef, false, 0.0f );
			}	
			break;
		case EMSGITEMBOX_TYPE.BOOTY :
			SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef( DataBox.Id );
			if( BootyDef != null )
			{					
				Global.BootyMgr.ShowToolTip( BootyDef );
			}
			break;

		case EMSGITEMBOX_TYPE.POINT :
			CCurrencyManager.ShowToolTip( (EPOINT_TYPE)DataBox.Id );
			break;
		}			
	}

	public void OnBtnYes()
	{
		SetActiveWindow( false );
		NGUITools.Destroy( gameObject );		
	}
}
