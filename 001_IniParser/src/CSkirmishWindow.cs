/*
 * Drives the skirmish start banner and the end-of-match result panel. ShowStart activates the
 * start tween object, HideStart plays it with a sound, and OnStartTweenFin deactivates it again.
 * ShowResult fills one rank row per ranked team with its colour sprite and score. It moves a
 * marker over the local player's team and shows the first reward's icon, name and count by reward
 * type. OnExitDungeon hides the result, closes the window, tears down PVP state and then logs out
 * of the dungeon.
 */
using UnityEngine;

public class CSkirmishWindow : CWindow 
{
	public UIPlayTween		m_StartTween;
	public GameObject		m_StartEff;

	public GameObject		m_Result;

	public GameObject		m_SelectRank;

	public Rank[]			m_Rank;			

	public GameObject		m_IconPos;

	CIcon2D m_Icon;

	public UILabel			m_RewardName;
	public UILabel			m_RewardCount;
	
	protected override void InitWindow()
	{
		// The reward icon is created once here under m_IconPos; ShowResult only repaints it.
		m_Icon = Global.WindowMgr.CreateIcon2D( m_IconPos).GetComponent<CIcon2D>();
	}

	public void OnStartTweenFin()
	{
		m_StartTween.gameObject.SetActive( false);
	}
	
	public void ShowStart()
	{
		m_StartTween.gameObject.SetActive( true);
	}
	
	public void HideStart()
	{
		m_StartEff.SetActive( false);
		m_StartTween.Play( true);
		Global.SoundAction.PlaySFX( (uint)ESound_DEF.Con_Indun_start);
	}

	public void ShowResult( bool Result, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.PVPTEAMRANKING_INFO[] TeamInfo)
	{
		Global.SoundAction.PlaySFX( (uint)ESound_DEF.Con_Indun_win);

		m_Result.SetActive( true);

		if( TeamInfo != null)
		{
			for( int i=0; i<TeamInfo.Length; ++i)
			{
				// Ranking 1 maps to row 0; rankings of zero or less, or past the last row, are
				// skipped.
				if( TeamInfo[i].Ranking <= 0 || m_Rank.Length <= (TeamInfo[i].Ranking-1))
					continue;

				int Idx = TeamInfo[i].Ranking-1;
				// Unknown team ids keep the red sprite because this default is not overwritten.
				uint AtlasID = (uint)MiniMapDef.SpriteName.Team_Red;
				switch( (EPVP_TEAM)TeamInfo[i].TeamId)
				{
					case EPVP_TEAM.RED:
						AtlasID = (uint)MiniMapDef.SpriteName.Team_Red;
						break;
					case EPVP_TEAM.BLUE:
						AtlasID = (uint)MiniMapDef.SpriteName.Team_Blue;
						break;
					case EPVP_TEAM.Yellow:
						AtlasID = (uint)MiniMapDef.SpriteName.Team_Yellow;
						break;
				}

				Global.DataMgr.SetAtlasSprite( AtlasID , m_Rank[Idx].m_Team);
				m_Rank[Idx].m_Score.text = TeamInfo[i].Score.ToString();

				if( Global.PvpMgr.TeamID == TeamInfo[i].TeamId)
				{
					// The marker is overlaid on the team sprite, then its local y is forced to 10
					// while x stays aligned.
					NGUIMath.OverlayPosition( m_SelectRank.transform, m_Rank[Idx].m_Team.transform);
					Vector3 v = m_SelectRank.transform.localPosition;
					v.y = 10.0f;
					m_SelectRank.transform.localPosition = v;
				}
			}
		}

		if( Info != null)
		{
			for( int i=0; i<Info.Length; ++i)
			{
				// Only the first reward is shown, because the panel has one icon and one pair of
				// labels.
				if( 0 < i)
					break;
			
				// Type 1 is experience, named by interface text 13.
				if( Info[i].Type == 1)
				{
					Global.DataMgr.SetExpSpriteIcon2D( m_Icon);
					// The n0 format groups digits, so an amount of 12345 shows as "X12,345" under
					// an English culture.
					m_RewardCount.text = string.Format( "X{0:n0}", Info[i].Amount);
					m_RewardName.text = Global.DataMgr.GetInterFaceText( 13u);
				}
				else if( Info[i].Type == 3 || Info[i].Type == 6)
				{
					// Items and booty show their amount in m_RewardCount like the other rewards.
					m_RewardCount.text = string.Format( "X{0:n0}", Info[i].Amount);
					SItemDEF? Item = Global.DataMgr.GetItemDef( Info[i].ItemId);
					if( Item != null)
					{
						m_Icon.SetSprite( Item.Value.IconId);
						m_RewardName.text = Global.DataMgr.GetNameText( Item.Value.NameId);
					}
				}
				else if( Info[i].Type == 2 || Info[i].Type == 5) // 포인트
				{
					// For point rewards, ItemId carries the point type rather than an item id.
					Global.DataMgr.SetPointSpriteIcon2D( (EPOINT_TYPE)Info[i].ItemId, m_Icon);
					m_RewardCount.text = string.Format( "X{0:n0}", Info[i].Amount);

					SPointDEF? PointDef = Global.DataMgr.GetPointDef( (EPOINT_TYPE)Info[i].ItemId);
					if( PointDef != null)
						m_RewardName.text = Global.DataMgr.GetGameText( PointDef.Value.NameId);
				}
				else if( Info[i].Type == 4 || Info[i].Type == 7)
				{
					m_RewardCount.text = string.Format( "X{0:n0}", Info[i].Amount);
					SBootyDEF? Booty = Global.DataMgr.GetBootyDef( Info[i].ItemId);
					if( Booty != null)
					{
						m_Icon.SetSprite( Booty.Value.IconId);
						m_RewardName.text = Global.DataMgr.GetNameText( Booty.Value.NameId);
					}
				}
			}
		}
	}
	
	public void HideResult()
	{
		m_Result.SetActive( false);
	}

	public void OnExitDungeon()
	{
		HideResult();
		SetActiveWindow( false);

		// PVP state is destroyed before the dungeon logout.
		Global.PvpMgr.DestroyState();

		Global.InDungeonMgr.IndunLogout();
	}

	[System.Serializable]
	public class Rank
	{
		public UISprite		m_Team;
		public UILabel		m_Score;
	}
}
