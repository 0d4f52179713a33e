/*
 * Shows one guild history line. The date text is shown as is, and the message is built by
 * formatting an interface text chosen by the history type with the character name, a value, or
 * both.
 */
using UnityEngine;

public class CGuildHistoryCell : UIReuseScrollViewCell  
{
	public UILabel				m_TimeLabel;
	public UILabel				m_HistoryLabel;

	private CGuildHistoryCellData m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CGuildHistoryCellData;
		
		m_TimeLabel.text = m_Data.m_strDate;
		
		// Level-up uses only m_Value, an authority grant uses the name and m_Value, and the other
		// listed types use only the name.
		switch( (EGUILD_HISTORY)m_Data.m_Type )
		{
		case EGUILD_HISTORY.EGUILD_HISTORY_INVITEMEMBER:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4125 ), m_Data.m_CharName );
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_ENTERMEMBER:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4135 ), m_Data.m_CharName );
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_QUITMEMBER:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4134 ), m_Data.m_CharName );	
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_LEVELUP:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4152 ), m_Data.m_Value );	
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_GIVEAUTHORITY:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4129 )
												, m_Data.m_CharName
												, m_Data.m_Value );	
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_CHANGE_MASTER:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4130 )
												, m_Data.m_CharName );	
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_ADD_EVENT:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4158 )
												, m_Data.m_CharName );	
		}
		break;
		case EGUILD_HISTORY.EGUILD_HISTORY_QUIT_FORCE_MEMBER:
		{
			m_HistoryLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 4153 )
												, m_Data.m_CharName );	
		}
		break;
		// An unknown type clears the message, so a reused cell shows no old text.
		default:
			m_HistoryLabel.text = string.Empty;
			break;
		}
	}
}
