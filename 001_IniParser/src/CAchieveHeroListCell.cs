/*
 * Fills a reusable list cell from an achievement entry whose single button only claims rewards.
 * UpdateData loads the process, the definition and the server record, shows the name stored in the
 * row data, and clamps progress. It then runs SetReward, SetBtnState and SetCompleteState in that
 * order, so the finished look set last overrides the colours chosen for the button state. The
 * claim button sends a reward request, and the reward icons carry their slot index so OnRwdClick
 * can show the matching tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAchieveHeroListCell : UIReuseScrollViewCell
{
    public UILabel m_AchieveName;     // 연적 이름
    public UILabel m_AchieveExpLabel; // 연적 경험치 표시

    public UISprite m_RewardSprite;
    public UILabel m_RewardLabel; // 보상 받기 글귀  

    public UISlider m_AchieveExp;    // 연적 경험치 

    /// <summary>
    /// Claim button, which SetBtnState disables, enables or hides.
    /// </summary>
    public UIButton m_RecvBtn; // 이동 버튼
    public UISprite m_Back;

    public UISprite m_CompleteSprite; // 완료 스프라이트
    public UISprite m_RecvSprite;

    public UISprite m_SliderBack;

    public CIcon2D[] m_AchieveRwdIcons; // 연적 보상

    public CButtonControl m_RecvBtnControl;
    // data
    private CAchieveHeroListdata m_Data;
    /// <summary>
    /// Lookups that may find no row; UpdateData stops early if the process or the definition is
    /// missing.
    /// </summary>
    private System.Nullable<SAchieveProcess> m_ProcessData;
    private System.Nullable<SAchieveDEF> m_DefData;
    private System.Nullable<PacketDataDef.SYN_ACHIEVE_INFO> m_AchieveValue;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAchieveHeroListdata;

        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[i].Data = i;

            m_AchieveRwdIcons[i].SetSound(9003, UIABPlaySound.Trigger.OnClick);
        }

        // The process and definition come from the tables, and the server record comes from the
        // achievement manager.
        m_ProcessData = Global.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
        m_DefData = Global.DataMgr.GetAchieveDef(m_Data.m_AchieveDefId);
        m_AchieveValue = Global.AchieveMgr.GetAchieve(m_Data.m_AchieveDefId, 0);

        m_RewardLabel.text = Global.DataMgr.GetInterFaceText(6105);

        // Both lookups must succeed; otherwise only the reward label text is refreshed.
        if (m_ProcessData == null)
            return;

        if (m_DefData == null)
            return;

        m_AchieveName.text = m_Data.m_AchieveName;

        {
            // 연적 경험치가 목표 연적 경험치보다 높을 경우, 목표 연적 경험치로 설정
            if (m_Data.m_AchieveCurExp > m_Data.m_AchieveMaxExp)
            {
                // Clamped in the row data, so 250 of 200 becomes 200 / 200, the slider shows 1.0,
                // and the equality test in SetCompleteState holds.
                m_Data.m_AchieveCurExp = m_Data.m_AchieveMaxExp;
            }
            // 연적경험치
            m_AchieveExpLabel.text = string.Format("{0} / {1}",
                        string.Format("{0:n0}", m_Data.m_AchieveCurExp), string.Format("{0:n0}", m_Data.m_AchieveMaxExp));
            m_AchieveExp.value = (float)m_Data.m_AchieveCurExp / (float)m_Data.m_AchieveMaxExp;
        }


        // 보상 셋팅
        SetReward();

        // 버튼 셋팅
        SetBtnState();

        // 옵션 셋팅
        SetCompleteState();
    }

    private void SetReward()
    {
        // base
        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[i].gameObject.SetActive(false);
        }

        // m_ProcessData is non-null here because UpdateData returns before calling this method
        // when the lookup fails. Extra rewards beyond the slot count are dropped.
        List<SAchieveReward> Achievereward = Global.DataMgr.GetAchieveRewardList(m_ProcessData.Value.RewardId);


        if (Achievereward == null)
            return;
        for (int i = 0; i < Achievereward.Count; i++)
        {
            if (i >= (int)m_AchieveRwdIcons.Length)
                break;

            m_AchieveRwdIcons[i].gameObject.SetActive(true);

            // Re-enables the click, because SetCompleteState may have disabled it for a finished
            // row shown earlier in this reused cell.
            m_AchieveRwdIcons[i].m_Button.isEnabled = true;

            if (Achievereward[i].Type == 1)
            {
                // 포인트 (골드, 다이아)
                Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)Achievereward[i].ItemId, m_AchieveRwdIcons[i]);
                m_AchieveRwdIcons[i].SetCount(string.Format("{0:n0}", Achievereward[i].Amount));
            }
            else if (Achievereward[i].Type == 0)
            {
                // 아이템
                SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Achievereward[i].ItemId);
                if (ItemDef.HasValue)
                {
                    m_AchieveRwdIcons[i].SetSprite(ItemDef.Value.IconId);
                    m_AchieveRwdIcons[i].SetCount(string.Format("{0:n0}", Achievereward[i].Amount));
                }
            }
            else if (Achievereward[i].Type == 2)
            {
                // 바우처
                SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(Achievereward[i].ItemId);
                if (BootyDef.HasValue)
                {
                    m_AchieveRwdIcons[i].SetSprite(BootyDef.Value.IconId);
                    m_AchieveRwdIcons[i].SetCount(string.Format("{0:n0}", Achievereward[i].Amount));
                }
            }
        }
    }

    /// <summary>
    /// Has three outcomes. Below the target, the button shows disabled with text 6104. At the
    /// target with m_bRecvUpdate equal to 1, it becomes an enabled claim button with sprite 55 and
    /// bright reward visuals. At the target with any other flag value, the button is hidden.
    /// </summary>
    private void SetBtnState()
    {
        m_RecvBtn.gameObject.SetActive(false);

        m_RecvSprite.gameObject.SetActive(false);
        // 보상받기 라벨
        m_RewardLabel.color = Color.grey;
        // 보상받기 라벨 뒤에 나타나는 상자 스프라이트
        m_RewardSprite.color = Color.grey;

        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[i].SetColor(Color.gray);
        }

        m_RecvBtnControl.SetSprite(54);
        m_RecvBtn.gameObject.SetActive(true);

        if (m_Data.m_AchieveCurExp < m_Data.m_AchieveMaxExp)
        { 
            m_RecvBtn.isEnabled = false;
            m_RecvBtnControl.SetText(Global.DataMgr.GetInterFaceText(6104));
        }
        else if(m_Data.m_bRecvUpdate == 1)
        {
            m_RecvBtn.isEnabled = true;
            m_RecvBtnControl.SetText(Global.DataMgr.GetInterFaceText(852));

            m_RecvSprite.gameObject.SetActive(true);

            // 보상받기 라벨
            m_RewardLabel.color = Color.white;
            // 보상받기 라벨 뒤에 나타나는 상자 스프라이트
            m_RewardSprite.color = Color.white;

            for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
            {
                m_AchieveRwdIcons[i].SetColor(Color.white);
            }

            m_RecvBtnControl.SetSprite(55);
        }
        else
        {
            m_RecvBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the unfinished look, then greys the row and disables the reward icons only when the
    /// server record exists, progress equals the target, the record is at this process and there is
    /// no next process. The claim button is left as SetBtnState set it.
    /// </summary>
    private void SetCompleteState()
    {
        // 완료 안 한 상태
        m_RewardLabel.gameObject.SetActive(true);
        m_CompleteSprite.gameObject.SetActive(false);

        m_SliderBack.color = Color.white;

        // 배경 색
        m_SliderBack.color = Color.white;
        m_Back.color = Color.white;

        m_AchieveName.color = Color.white;
        m_AchieveExpLabel.color = Color.white;

        if (m_AchieveValue == null)
            return;

        // 연적 경험치를 넘길 경우, 현재 연적 경험치 상태 셋팅
        if (m_Data.m_AchieveCurExp == m_Data.m_AchieveMaxExp)
        {
            // 연적 경험치 = 목표 연적 경험치
            if (m_AchieveValue.Value.ProcessId == m_ProcessData.Value.ProcessId)
            {
                // 연적 = 해당 프로세스
                if (m_ProcessData.Value.NextProcessId == 0)
                {
                    // 연적 다음 프로세스 아이디가 
                    m_CompleteSprite.gameObject.SetActive(true);
                    m_RewardLabel.gameObject.SetActive(false);

                    m_Back.color = Color.gray;
                    m_SliderBack.color = Color.gray;
                    m_AchieveName.color = Color.gray;
                    m_AchieveExpLabel.color = Color.gray;

                    m_RewardLabel.color = Color.gray;
                    m_RewardSprite.color = Color.gray;

                    for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
                    {
                        m_AchieveRwdIcons[i].SetColor(Color.gray);
                        m_AchieveRwdIcons[i].m_Button.isEnabled = false;

                    }
                }
            }
        }
    }

    public void OnRecvBtnClick()
    {
        // Sends the claim only when the ACHIEVE network lock is not held; otherwise the click is
        // ignored.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
        {
            Global.NetworkMgr.ReqRewardAchieve(m_Data.m_ProcessId, m_Data.m_AchieveDefId);
        }
    }

    /// <summary>
    /// Data holds the slot index set in UpdateData, and the reward list is fetched again by the
    /// row's process id to pick the tooltip.
    /// </summary>
    public void OnRwdClick(CBaseIcon Icon)
    {
        int Idx = (int)Icon.Data;

        System.Nullable<SAchieveProcess> ProcessData = Global.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
        if (ProcessData == null)
            return;

        List<SAchieveReward> Achievereward = Global.DataMgr.GetAchieveRewardList(ProcessData.Value.RewardId);

        // 아이템
        if (Achievereward[Idx].Type == 0)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Achievereward[Idx].ItemId);

            if (ItemDef != null)
            {
                Global.ItemMgr.ShowSimpleToolTip(ItemDef, false, 0);
            }

        }
        // 바우처
        else if (Achievereward[Idx].Type == 2)
        {
            SBootyDEF? pkBootyDefine = Global.DataMgr.GetBootyDef(Achievereward[Idx].ItemId);

            if (pkBootyDefine != null)
            {
                Global.BootyMgr.ShowToolTip(pkBootyDefine);
            }
        }
        // 원유, 다이아
        else if (Achievereward[Idx].Type == 1)
        {
            CCurrencyManager.ShowToolTip((EPOINT_TYPE)Achievereward[Idx].ItemId, (long)Achievereward[Idx].Amount);
        }

    }
}
