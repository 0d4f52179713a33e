/*
 * Fills one reusable scroll-list row for a staged achievement from a CAchieveCashListData.
 * UpdateData casts the cell data and stops unless the definition, process and reward entries are
 * all present, then runs four setters in a fixed order. SetAchieveInfo puts the stage's progress
 * target into the name text. SetReward shows one icon and amount per reward, up to the number of
 * icon slots. SetComplete and SetBtnState compare the player's recorded ProcessId with this
 * stage's ProcessId, and the receive button asks the network manager for this stage's reward
 * unless achievement traffic is locked.
 */
using System;
using PacketDataDef;
using UnityEngine;

public class CAchieveCashListCell : UIReuseScrollViewCell
{
    #region Variables

    public UILabel m_AchieveNameLabel;
    public UILabel[] m_RewardLabel;

    public GameObject[] m_AchieveRwdIconPos;
    public CIcon2D[] m_AchieveRwdIcons;
    public UISprite m_CompleteSprite;
    public CButtonControl m_RecvBtn;

    /// <summary>
    /// Kept between calls so that OnBtnRecvClick sends the ids of the row that was last shown in
    /// this cell.
    /// </summary>
    private CAchieveCashListData m_Data;

    #endregion

    #region Override Method

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = (CellData as CAchieveCashListData);

        // A failed cast or any missing part leaves the row showing whatever it held before,
        // because none of the setters run.
        if (m_Data == null)
            return;

        if (m_Data.m_AchieveDef == null)
            return;

        if (m_Data.m_AchieveProcess == null)
            return;

        if (m_Data.m_AchieveReward == null)
            return;

        SetAchieveInfo();
        SetReward();
        SetComplete();
        SetBtnState();
    }

    #endregion

    #region Function

    private void SetAchieveInfo()
    {
        m_AchieveNameLabel.text = string.Format(Global.DataMgr.GetGameText(m_Data.m_AchieveDef.Value.NameId),
                                                m_Data.m_AchieveProcess.Value.Progress);
    }

    private void SetReward()
    {
        // Every slot is hidden first so a reused cell does not keep rewards from an earlier row;
        // the loop indexes all three arrays by the icon count, so they must be at least that long.
        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[i].gameObject.SetActive(false);
            m_AchieveRwdIconPos[i].SetActive(false);
            m_RewardLabel[i].gameObject.SetActive(false);
        }

        if (m_Data.m_AchieveReward == null)
            return;

        for (int i = 0; i < m_Data.m_AchieveReward.Count; ++i)
        {
            // Rewards beyond the slot count are dropped; with 3 slots and 5 rewards only the first
            // 3 are shown.
            if (i >= m_AchieveRwdIcons.Length)
                break;

            m_AchieveRwdIcons[i].gameObject.SetActive(true);
            m_AchieveRwdIconPos[i].SetActive(true);
            m_RewardLabel[i].gameObject.SetActive(true);

            switch (m_Data.m_AchieveReward[i].Type)
            {
                case (Byte)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                    {
                        // For point rewards ItemId carries the point type, cast to EPOINT_TYPE,
                        // rather than an item id.
                        Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)m_Data.m_AchieveReward[i].ItemId, m_AchieveRwdIcons[i]);
                        m_RewardLabel[i].text = string.Format("{0:n0}", m_Data.m_AchieveReward[i].Amount);
                    }
                    break;

                case (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                    {
                        SItemDEF? itemDef = Global.DataMgr.GetItemDef(m_Data.m_AchieveReward[i].ItemId);
                        // If no definition is found, the slot stays visible but keeps its previous
                        // sprite and label text; the same holds for the booty case below.
                        if(itemDef != null)
                        {
                            m_AchieveRwdIcons[i].SetSprite(itemDef.Value.IconId);
                            m_RewardLabel[i].text = string.Format("{0:n0}", m_Data.m_AchieveReward[i].Amount);
                        }
                    }
                    break;

                case (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                    {
                        SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(m_Data.m_AchieveReward[i].ItemId);
                        if(bootyDef != null)
                        {
                            m_AchieveRwdIcons[i].SetSprite(bootyDef.Value.IconId);
                            m_RewardLabel[i].text = string.Format("{0:n0}", m_Data.m_AchieveReward[i].Amount);
                        }
                    }
                    break;
            }
        }
    }

    private void SetComplete()
    {
        m_CompleteSprite.gameObject.SetActive(false);

        if(m_Data.m_AchieveInfo != null)
        {
            // A recorded ProcessId equal to or past this stage counts as done; recorded 3 against
            // stage 2 shows the mark, recorded 1 does not.
            if(m_Data.m_AchieveInfo.Value.ProcessId >= m_Data.m_AchieveProcess.Value.ProcessId)
            {
                m_CompleteSprite.gameObject.SetActive(true);
            }
        }
    }

    private void SetBtnState()
    {
        // Starts disabled; only the branch where the previous stage is done and the progress
        // target is met turns it on.
        m_RecvBtn.SetEnabled(false);

        if(m_Data.m_bAheadState == false)
        {
            m_RecvBtn.SetText(8050); // 이전 단계 업적 미달성
        }
        else
        {
            m_RecvBtn.SetText(6104); // 수령

            if(m_Data.m_AchieveInfo != null)
            {
                if (m_Data.m_AchieveInfo.Value.ProcessId >= m_Data.m_AchieveProcess.Value.ProcessId)
                {
                    m_RecvBtn.SetText(8052); // 보상 수령 완료
                }
                else if (m_Data.m_AchieveInfo.Value.ProcessId == m_Data.m_iBeforeId)
                {
                    // Reached only when the player's last recorded stage is exactly m_iBeforeId;
                    // the button then enables once the recorded Progress meets this stage's
                    // target, e.g. target 10 with progress 12.
                    if(m_Data.m_AchieveProcess.Value.Progress <= m_Data.m_AchieveInfo.Value.Progress)
                    {
                        m_RecvBtn.SetEnabled(true);
                        m_RecvBtn.SetText(8051); // 보상 받기
                    }
                }
            }
        }
    }

    #endregion

    #region Delegate Method

    public void OnBtnRecvClick()
    {
        // 보상 받기
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
        {
            // Sends this stage's ProcessId with the achievement Id; the row is not redrawn here.
            Global.NetworkMgr.ReqRewardAchieve(m_Data.m_AchieveProcess.Value.ProcessId, m_Data.m_AchieveDef.Value.Id);
        }
    }

    #endregion
}
