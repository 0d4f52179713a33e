/*
 * Shows one guild contribution option and its rewards. UpdateData binds CGuildContribCellData,
 * then fills the explanation, rebuilds the nested reward grid with one CGuildContribRewardCellData
 * per reward, and enables the button from m_bContrib. CGuildContribRewardCell is the cell drawn
 * inside that grid. The button sends the contribution type to the server unless the guild network
 * lock is held.
 */
using UnityEngine;

public class CGuildContribCell : UIReuseScrollViewCell  
{
	public UIReuseGrid				m_Grid;

	public UI2DSprite				m_RewardSprite;
	public UILabel					m_RewardExplain;

	public CButtonControl			m_ContribBtn;

	private	CGuildContribCellData	m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CGuildContribCellData;
		if( null == m_Data )
			return;

		if( null == m_Data.m_ContribData )
			return;

		SetExplainInfo();

		SetReward();

		SetBtnState();
	}


	/// < 기여도 상황에 따른 보상 및 설명 출력 >
	void SetExplainInfo()
	{
		// 1:기여
		if( 1 == m_Data.m_iContribType )
		{
			// Type 1 hides the reward sprite and shows a fixed text instead of a point amount.
			m_RewardSprite.gameObject.SetActive( false );

			m_RewardExplain.text = Global.DataMgr.GetInterFaceText( 15001 );
		}
		else
		{
			SPointDEF? pointData = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_ContribData.Value.PointType );
			if( null != pointData )
			{
				Global.DataMgr.SetAtlasSprite2D( pointData.Value.IconId, m_RewardSprite, true );
			}

			// Any other type puts the point balance into the format placeholder of the interface
			// text.
			m_RewardExplain.text = string.Format( Global.DataMgr.GetInterFaceText( 15002 )
												, m_Data.m_ContribData.Value.PointBalance );
		}
	}

	/// < 보상 출력 >
	void SetReward()
	{
		// The grid is reset and emptied before it is refilled, so a reused cell does not keep
		// rewards from an earlier binding.
		m_Grid.InitData( null );
		m_Grid.ClearItem(false);

		if( null != m_Data.m_RewardList )
		{
			for( int i = 0; i < m_Data.m_RewardList.Count; ++i )
			{
				CGuildContribRewardCellData data = new CGuildContribRewardCellData();
				data.m_RewardData = m_Data.m_RewardList[i];
				m_Grid.AddItem( data, false );
			}
		}

		// Refreshes all cells once after the adds; a null reward list leaves the grid empty.
		m_Grid.UpdateAllCellData();
	}

	/// < 기부 버튼 Enable/Disable 체크 >
	void SetBtnState()
	{
		m_ContribBtn.m_Button.isEnabled = m_Data.m_bContrib;
	}


	public void OnBtnClick()
	{
		if( !Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD) )
		{
			Global.NetworkMgr.ReqGuildContrib( m_Data.m_iContribType );
		}
	}
}


public class CGuildContribRewardCell : UIReuseScrollViewCell  
{
	public UI2DSprite				m_RewardSprite;
	public UILabel					m_ExplainLabel;
		
	private CGuildContribRewardCellData	m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CGuildContribRewardCellData;
		if( null == m_Data )
			return;

		if( null == m_Data.m_RewardData )
			return ;

		// 경험치
		if( 1 == m_Data.m_RewardData.Value.Type )
		{
			// Uses a fixed sprite id for this type; any other type treats the reward Id as a point
			// type and shows that point's icon.
			Global.DataMgr.SetAtlasSprite2D( 30u, m_RewardSprite, true );
		}
		else 
		{
			SPointDEF? pointData = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_RewardData.Value.Id );
			if( null != pointData )
			{
				Global.DataMgr.SetAtlasSprite2D( pointData.Value.IconId, m_RewardSprite, true );
			}
		}

		// Only the amount is shown, with no prefix.
		m_ExplainLabel.text = string.Format( "{0}", m_Data.m_RewardData.Value.Amount );
	}
}
