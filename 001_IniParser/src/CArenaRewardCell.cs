/*
 * Shows one arena reward tier in a reused list row. A rank label is built from the arena reward's
 * type and rank range. An icon and a name-and-amount label are built from the separate
 * m_IndunReward entry's type. A single StringBuilder serves both labels and is emptied between
 * them. The icon is created without a click callback.
 */
using UnityEngine;

public class CArenaRewardCell : UIReuseScrollViewCell
{
    public UILabel m_RankLabel = null;
    public UILabel m_NameLabel = null;
    public GameObject m_ItemPos = null;
    CIcon2D m_Icon = null;

    CArenaRewardCellData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CArenaRewardCellData;  

        // The icon is created once and kept across rebindings at a fixed 70x70 size.
        if(m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_ItemPos.gameObject).GetComponent<CIcon2D>();
            m_Icon.SetSize(70, 70);
        }

        System.Text.StringBuilder szRank = new System.Text.StringBuilder();

        // Weekly rewards use texts 755 and 756, and every other type uses 757 and 758. When
        // MinRank equals MaxRank (for example 3 and 3), only the single rank is formatted; a range
        // such as 4 to 10 passes both bounds.
        if (m_Data.m_ArenaReward.Type == (int)EARENA_REWARDTYPE.ARENA_REWARD_WEEKLY)
        {
            if (m_Data.m_ArenaReward.MinRank == m_Data.m_ArenaReward.MaxRank)
            {
                szRank.AppendFormat(Global.DataMgr.GetInterFaceText(755), m_Data.m_ArenaReward.MinRank);
            }
            else
            {
                szRank.AppendFormat(Global.DataMgr.GetInterFaceText(756), m_Data.m_ArenaReward.MinRank, m_Data.m_ArenaReward.MaxRank);    
            }
            m_RankLabel.text = szRank.ToString();
        }
        else
        {
            if (m_Data.m_ArenaReward.MinRank == m_Data.m_ArenaReward.MaxRank)
            {
                szRank.AppendFormat(Global.DataMgr.GetInterFaceText(757), m_Data.m_ArenaReward.MinRank);
            }
            else
            {
                szRank.AppendFormat(Global.DataMgr.GetInterFaceText(758), m_Data.m_ArenaReward.MinRank, m_Data.m_ArenaReward.MaxRank);
            }
            m_RankLabel.text = szRank.ToString();
        }

        // The builder is emptied so the name text below starts from nothing instead of following
        // the rank text.
        if (szRank.Length > 0)
        {
            szRank.Remove(0, szRank.Length);
        }


        // The type of m_IndunReward chooses where the icon and name come from: item defs, booty
        // defs, point defs, or the fixed experience sprite. Every case formats text 746 with the
        // name and MinAmount.
        switch ((EINDUN_REWARDTYPE)m_Data.m_IndunReward.Type)
        {
            // Common rewards read the item table. If the item def is missing, the icon and name
            // label keep whatever the previous binding of this reused cell set.
            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_DROPITEM_COMMON:
            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_INFINITEROCA_COMMON:
                {
                    // 아이템 이미지, 이름
                    SItemDEF? sItemDef = Global.DataMgr.GetItemDef(m_Data.m_IndunReward.ItemId);
                    if (sItemDef.HasValue == true)
                    {
                        m_Icon.SetSprite(sItemDef.Value.IconId);
                        szRank.AppendFormat(Global.DataMgr.GetInterFaceText(746), Global.DataMgr.GetNameText(sItemDef.Value.NameId), m_Data.m_IndunReward.MinAmount);
                        m_NameLabel.text = szRank.ToString();
                    }
                    break;
                }
            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_DROPITEM_RARE:
            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_INFINITEROCA_RARE:
                {
                    // 아이템 이미지, 이름
                    SBootyDEF? sBootyDef = Global.DataMgr.GetBootyDef(m_Data.m_IndunReward.ItemId);
                    if (sBootyDef.HasValue == true)
                    {
                        m_Icon.SetSprite(sBootyDef.Value.IconId);
                        szRank.AppendFormat(Global.DataMgr.GetInterFaceText(746), Global.DataMgr.GetNameText(sBootyDef.Value.NameId), m_Data.m_IndunReward.MinAmount);
                        m_NameLabel.text = szRank.ToString();
                    }
                    break;
                }

            // Point rewards treat ItemId as an EPOINT_TYPE. The icon is set even when no point def
            // exists, but the name label is then not updated.
            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_INFINITEROCA_POINT:
                {
                    // 아이템 이미지, 이름
                    Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)m_Data.m_IndunReward.ItemId, m_Icon);
                    SPointDEF? sPointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_IndunReward.ItemId);
                    if (sPointDef.HasValue == true)
                    {
                        szRank.AppendFormat(Global.DataMgr.GetInterFaceText(746), Global.DataMgr.GetGameText(sPointDef.Value.NameId), m_Data.m_IndunReward.MinAmount);
                        m_NameLabel.text = szRank.ToString();
                    }
                    break;
                }
            // Experience has no table entry, so its name comes from interface text 13.
            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
                {
                    // 아이템 이미지, 이름
                    Global.DataMgr.SetExpSpriteIcon2D(m_Icon);
                    szRank.AppendFormat(Global.DataMgr.GetInterFaceText(746), Global.DataMgr.GetInterFaceText(13), m_Data.m_IndunReward.MinAmount);
                    m_NameLabel.text = szRank.ToString();

                    break;
                }
        }
    }
}
