/*
 * Fills a reused arena ranking row from its CArenaRankCellData: race and class marks, score, rank,
 * and a two-line label with the gear score under the name. Each binding also asks ArenaMgr for the
 * page tied to the cell's id. The info button requests that character's details from the server.
 */
using UnityEngine;

public class CArenaRankCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel = null;
	public UILabel m_RankLabel = null;
	public UILabel m_RankPointLabel = null;
	public UISprite m_ClassMark = null;
    public UISprite m_RaceMark = null;

	CArenaRankCellData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CArenaRankCellData;
  
        if (m_Data.m_Info.Gender == (int)ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
        {
            // Mark sprite ids are offsets from a per-gender base. Race 2 selects MALE_01 + 2, and
            // any gender other than male uses FEMALE_01 + 2. The class mark below works the same
            // way with Class.
            Global.DataMgr.SetAtlasSprite((uint)((uint)EMARK_ATLAS_TABLE.ATLAS_IMAGE_RACE_MARK_MALE_01 + m_Data.m_Info.Race), m_RaceMark);
        }
        else
        {
            Global.DataMgr.SetAtlasSprite((uint)((uint)EMARK_ATLAS_TABLE.ATLAS_IMAGE_RACE_MARK_FEMALE_01 + m_Data.m_Info.Race), m_RaceMark);
        }

        Global.DataMgr.SetAtlasSprite((uint)((uint)EMARK_ATLAS_TABLE.ATLAS_IMAGE_CLASS_MARK_01 + m_Data.m_Info.Class), m_ClassMark);

        m_RankPointLabel.text = string.Format(Global.DataMgr.GetInterFaceText(724), m_Data.m_Info.Score);
        m_RankLabel.text = string.Format(Global.DataMgr.GetInterFaceText(722), m_Data.m_Info.Rank);
        System.Text.StringBuilder szBuilder = new System.Text.StringBuilder();
        szBuilder.Append(m_Data.m_Info.szName);
        szBuilder.AppendLine();
        szBuilder.AppendFormat(Global.DataMgr.GetInterFaceText(723), m_Data.m_Info.GearScore);
        m_NameLabel.text = szBuilder.ToString();
        Global.ArenaMgr.ReqPage((uint)m_Data.m_Id);
    }

	public void OnInfoBtnClick()
	{
		// Nothing is requested while the VIEW network lock is held.
		if(!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
		{
			Global.NetworkMgr.ReqViewCharacterInfo(m_Data.m_Info.Idx);
		}
	}
}
