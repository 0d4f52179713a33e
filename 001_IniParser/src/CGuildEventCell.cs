/*
 * Shows one guild event from the bound CGuildEventCellData, with a title, explanation, button text
 * and image. The button opens either the contribution window or the guild boss window on the
 * owning window. It does so only after checking that the data exists, the event type is 1 or 2,
 * and the owner is active.
 */
using UnityEngine;

public class CGuildEventCell : UIReuseScrollViewCell  
{
	public UILabel				m_TitleLabel;
	public UILabel				m_ExplainLabel;

	public UISprite				m_Image;

	public CButtonControl		m_OkBtn;

	private	CGuildEventCellData	m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CGuildEventCellData;
		if( null == m_Data )
			return;

		if( null != m_Data.m_EventData )
		{
			m_TitleLabel.text	= Global.DataMgr.GetInterFaceText( m_Data.m_EventData.Value.TitleTextId );
			m_ExplainLabel.text	= Global.DataMgr.GetInterFaceText( m_Data.m_EventData.Value.ExplainTextId );            
            m_OkBtn.SetText( (uint)m_Data.m_EventData.Value.BtnTextId );
			Global.DataMgr.SetAtlasSprite( m_Data.m_EventData.Value.ImageId, m_Image );
		}
	}

	public void OnbtnClick()
	{
		if( null == m_Data )
			return;
		
		if( null == m_Data.m_EventData )
			return;
		
		// Only types 1 and 2 pass; any other value returns before the switch.
		if( 1 > m_Data.m_EventType
		 || 3 <= m_Data.m_EventType )
			return ;
		
		if( null == m_Data.m_Win )
			return ;
		
		if( !m_Data.m_Win.IsActive() )
			return ;

		switch( ( EGUILD_EVENTTYPE )m_Data.m_EventType )
		{
			// 1:기여
		case EGUILD_EVENTTYPE.EGUILD_EVENTTYPE_CONTRIB:
			{
				m_Data.m_Win.OpenContribWin();
			}
			break;
			
			// 2:길드보스 보상
		case EGUILD_EVENTTYPE.EGUILD_EVENTTYPE_GUILDBOSS:
			{
				m_Data.m_Win.OpenGuildBossWin();
			}
			break;
			
		default :
			Debug.LogError( "Out of Range... EGUILD_EVENTTYPE" );
			break;
		}
	}

}
