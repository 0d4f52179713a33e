/*
 * Shows one guild boss entry from the bound CGuildBossCellData: its point cost, name, level, image
 * and a mark for a received reward. Selecting it forwards the boss data, this cell's select sprite
 * and the reward flag to the owning guild boss window, but only while that window is active.
 */
using UnityEngine;

public class CGuildBossCell : UIReuseScrollViewCell  
{
	public UILabel			m_PointLabel;
	public UILabel			m_NameLabel;
	public UILabel			m_BossLevLabel;

	public UI2DSprite		m_BossImage;

	public UI2DSprite		m_PointImage;

	public UISprite			m_SelectSprite;

	public UISprite			m_RewardRecv;	// 보상을 받았을때 표시 

	private	CGuildBossCellData	m_Data;

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CGuildBossCellData;
		// If either the cell data or the boss data is missing, the cell keeps what it showed
		// before.
		if( null == m_Data )
			return;

		if( null == m_Data.m_GuildBossData )
			return;

		SPointDEF? pointData = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_GuildBossData.Value.PointType );
        if( null != pointData )
		{
			// The "n0" format adds group separators and no decimals, so 12345 shows as "12,345" in
			// an invariant-style culture.
			m_PointLabel.text = string.Format("{0:n0}", m_Data.m_GuildBossData.Value.PointBalance);
			Global.DataMgr.SetAtlasSprite2D( pointData.Value.IconId, m_PointImage, true );
		}

		SMonsterDEF? monsterData = Global.DataMgr.GetMonsterDef( m_Data.m_GuildBossData.Value.MonsterId );
		if( null != monsterData )
		{
			m_NameLabel.text	= Global.DataMgr.GetNameText( monsterData.Value.NameId );
			m_BossLevLabel.text = string.Format( Global.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.eInterface_Text_241), monsterData.Value.Lev );
		}
		
		Global.DataMgr.SetAtlasSprite2D( m_Data.m_GuildBossData.Value.ImageId, m_BossImage, true );

		// 보상을 받았을때
		if( m_Data.m_bRewardRecv )
			m_RewardRecv.gameObject.SetActive( true );
		else 
			m_RewardRecv.gameObject.SetActive( false );
	}


	public void OnSelectBoss()
	{
		if( null == m_Data.m_GuildBossWin )
			return;

		if( !m_Data.m_GuildBossWin.IsActive() )
			return;

		m_Data.m_GuildBossWin.OnSelectBoss( m_Data.m_GuildBossData, m_SelectSprite, m_Data.m_bRewardRecv );
	}
}
