/*
 * Fills one ranking row: rank text and top-three medal, name, level, race and class icons, and a
 * score label. The score label shows gear score, or dungeon round with clear time, or time alone,
 * whichever the data has first. Each bind also asks the active rank window for the page of
 * m_Data.m_Id. A click requests the character's detailed info unless the view network lock is
 * held.
 */
using System;
using System.Text;
using UnityEngine;

public class CRankCell : UIReuseScrollViewCell {
    public UILabel m_NameLabel;
    public UILabel m_RankLabel;
    public UILabel m_LevlLabel;
    public UILabel m_FightingLabel;

    public UISprite m_ClassMark;
    public UISprite m_RaceMark;
    public UISprite m_RankSprite;

    CRankCellData m_Data;
    
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CRankCellData;

        m_RankLabel.text = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_RANK_NUMBER), m_Data.Rank);
        // Ranks up to 3 get a medal sprite offset from ATLAS_COMETITION_RANK_1 by the rank minus one. This
        // relies on the atlas ids being laid out in that order.
        if(m_Data.Rank <= 3)
        {
            m_RankSprite.gameObject.SetActive(true);
            Global.DataMgr.SetAtlasSprite(ATLAS_SPRITE_ID.ATLAS_COMETITION_RANK_1 + (m_Data.Rank - 1), m_RankSprite);
        }
        else
        {
            m_RankSprite.gameObject.SetActive(false);
        }

        m_NameLabel.text = m_Data.szName;
        m_LevlLabel.text = string.Format("Lv.{0}", m_Data.Lev);

        if (m_Data.Gender == (byte)ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
        {
            // The race value is added to a gender-specific base id, and the class value to the
            // warrior base id. This assumes the atlas ids for races and classes run in that order.
            Global.DataMgr.SetAtlasSprite(ATLAS_SPRITE_ID.ATLAS_RACE_HUMAN_MALE + m_Data.Race, m_RaceMark); //race
        }
        else
        {
            Global.DataMgr.SetAtlasSprite(ATLAS_SPRITE_ID.ATLAS_RACE_HUMAN_FEMALE + m_Data.Race, m_RaceMark); //race
        }
        Global.DataMgr.SetAtlasSprite(ATLAS_SPRITE_ID.ATLAS_CLASS_WARRIOR + m_Data.Class, m_ClassMark);       //Occu

        StringBuilder sb = new StringBuilder();
        // Priority order: a non-zero gear score wins. Next comes a non-zero time together with a
        // non-zero round. Next comes a non-zero time alone. Otherwise the label is cleared.
        if (m_Data.GearScore != 0)
        {
            m_FightingLabel.text = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_GEARSCORE_TEXT), m_Data.GearScore);
        }
        else if (m_Data.RunningTime != 0 && m_Data.ClearRound != 0)
        {
            sb.AppendFormat(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_DUNGEON), m_Data.ClearRound);
            sb.Append(" ");
            // TimeSpan.Minutes is only the minutes component (0–59). So 125,000 ms shows 2 minutes
            // 5 seconds, while 45,000 ms has 0 minutes and uses the seconds-only format showing
            // 45.
            TimeSpan ts = TimeSpan.FromMilliseconds(m_Data.RunningTime);
            if (ts.Minutes != 0)
                sb.AppendFormat(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_CELL_RUNING_TIME_TYPE5),
                    ts.Minutes, ts.Seconds);
            else
                sb.AppendFormat(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_CELL_RUNING_TIME_TYPE4),
                    ts.Seconds);

            m_FightingLabel.text = sb.ToString();
        }
        else if (m_Data.RunningTime != 0)
        {
            TimeSpan ts = TimeSpan.FromMilliseconds(m_Data.RunningTime);
            if (ts.Minutes != 0)
                sb.AppendFormat(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_CELL_RUNING_TIME_TYPE5),
                    ts.Minutes, ts.Seconds);
            else
                sb.AppendFormat(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_CELL_RUNING_TIME_TYPE4),
                    ts.Seconds);

            m_FightingLabel.text = sb.ToString();
        }
        else
        {
            m_FightingLabel.text = string.Empty;
        }

        // This runs on every bind, so scrolling rows into view keeps asking the rank window for
        // pages.
        CRankWindow rankwindow = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
        if(rankwindow != null)
        {
            rankwindow.ReqPage(m_Data.m_Id);
        }
    }

    public void OnBtnClick()
    {
        // No view request is sent while the VIEW network lock is held.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
            return;

        Global.NetworkMgr.ReqViewCharacterInfo(m_Data.Idx);
    }
}
