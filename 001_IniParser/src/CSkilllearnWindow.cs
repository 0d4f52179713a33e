/*
 * Shows the hero's learnable skills as icons and lets the player learn or level up a skill, reset
 * it, and edit the quick-slot bar in a "built-in" mode. LoadSkillLearnList rebuilds
 * m_LearnSkillUI, a map from skill id to list entry and icon. CheckSlotEquip, CheckSkillLevelUp,
 * SetSkillLearnExplain and the built-in code all read that map, so the load must come first. The
 * selection lives in m_CurrentDef and m_NextDef, and m_bLearn records whether the selected skill
 * is already learned. Learning goes LevelUp → confirm box → MsgBoxLevUp → network request, and
 * UpdateSkillLearnList then makes m_NextDef the current selection. In built-in mode a list click
 * selects a skill, a slot click places it, and OK commits the slots through SendBuiltIn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PacketDataDef;


//스킬창
public class CSkilllearnWindow : CWindow
{
    //스킬배우기 버튼
    //배울수 있는 스킬 조건에서 펼쳐지는 버튼
    public CButtonControl m_LvUpButton;
    //스킬 초기화 버튼
    public CButtonControl m_SkillResetButton;
    //스킬 빌트인 버튼
    public CButtonControl m_BuiltInButton;

    //스킬 스프라이트(아이콘)
    public UISprite m_SkillIcon;
    //스킬 이름
    public UILabel m_SkillName;
    //스킬 MP
    public UILabel m_NeedMp;
    //스킬 쿨타임
    public UILabel m_CoolTime;
    //스킬 설명
    public UILabel m_Explain;
    //스킬 능력 설명
    public UILabel m_SkillExplain;
    //다음 스킬 설명
    public UILabel m_NextExplain;
    //다음 스킬 능력 설명
    public UILabel m_NextSkillExplain;
    //스킬 배우기 조건 라벨
    public UILabel m_NotLearnLabel;
    //골드 라벨
    public UILabel m_GoldPoint;
    //스킬 포인트 라벨
    public UILabel m_SkillPoint;

    /// <summary>
    /// Detail panel for normal mode; BuiltIn always sets it to the opposite state of
    /// m_SkillBuiltIn, so only one of the two panels is visible.
    /// </summary>
    public GameObject m_SKillExplainBottom;
    //스킬 캔슬 이퀴노스 버튼
    public GameObject m_SkillBuiltIn;
    //OK 버튼
    public GameObject m_SkillBuiInOKButton;

    //패시브스킬 잠금 버튼
    public GameObject m_PassiveLock;

    //이퀴노스 스킬 아이콘
    public CSkillIcon[] m_BuiltInIcon;
    //엑티브 스킬아이콘
    public CSkillIcon[] m_ActiveIcon;
    //패시브 스킬아이콘
    public CSkillIcon[] m_PassiveIcon;

    //이퀴노스 설명
    public GameObject m_BuiltInNotice;

    //리스트용 자료구조
    private Dictionary<ushort, SLearnSkillUI> m_LearnSkillUI = new Dictionary<ushort, SLearnSkillUI>();

    //이퀴녹스 켜짐 유무
    private bool m_bBuiltIn = false;
    //배우기 버튼 켜짐 유무
    private bool m_bLearn = false;

    /// <summary>
    /// Links a skill id to its learn-list entry and the icon it was given. It is a struct stored by
    /// value, so every field is filled before the Add call. Writes made through m_Icon still reach
    /// the shared icon component.
    /// </summary>
    private struct SLearnSkillUI
    {
        public ushort m_SkillId;
        public SSkillLearnList m_SkillLearnList;
        public CSkillIcon m_Icon;
    }

    //지금 스킬리스트
    List<SSkillLearnList> m_HeroLearnList;
    //지금 선택된 Def
    SSkillDEF? m_CurrentDef = null;
    //레벨업되는 Def
    SSkillDEF? m_NextDef = null;

    /// <summary>
    /// Initializes every icon in all three arrays once, then resets labels. m_HeroLearnList is
    /// still null at this point, which is why Clear checks it before clearing.
    /// </summary>
    protected override void InitWindow()
    {
        for (int i = 0; i < m_PassiveIcon.Length; ++i )
        {
            m_PassiveIcon[i].Init();
        }

        for (int i = 0; i < m_ActiveIcon.Length; ++i )
        {
            m_ActiveIcon[i].Init();
        }

        for (int i = 0; i < m_BuiltInIcon.Length; ++i )
        {
            m_BuiltInIcon[i].Init();
        }

        Clear();
    }

    //하이라이트 뺴주기
    private void ResetHighlightIcon()
    {
        for (int i = 0; i < m_PassiveIcon.Length; ++i)
        {
            m_PassiveIcon[i].SetHighlight(false);
        }

        for (int i = 0; i < m_ActiveIcon.Length; ++i)
        {
            m_ActiveIcon[i].SetHighlight(false);
        }
    }

    /// <summary>
    /// Resets labels, costs and m_bLearn, and restores the normal-mode panels. It does not touch
    /// m_bBuiltIn, m_CurrentDef or m_NextDef, so callers reset those themselves. The dictionary
    /// keeps its own struct copies of the list entries, so emptying m_HeroLearnList does not affect
    /// what the icons show.
    /// </summary>
    private void Clear()
    {
        m_LvUpButton.gameObject.SetActive(true);

        m_Explain.text = string.Empty;
        m_SkillExplain.text = string.Empty;
        m_NextSkillExplain.text = string.Empty;
        m_GoldPoint.text = "0";
        m_SkillPoint.text = "0";
        m_bLearn = false;

        m_SKillExplainBottom.SetActive(true);
        m_SkillBuiltIn.SetActive(false);

        if(m_HeroLearnList != null)
            m_HeroLearnList.Clear();

        m_BuiltInNotice.SetActive(false);
    }

    /// <summary>
    /// On open, the selection is cleared before the list is loaded. On close, the window only
    /// leaves slot-edit mode and removes the skill notice alarm; the panels were already restored
    /// by the Clear call above.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        
        Clear();

        //창이 열렸을때 UI
        if(true == bActive)
        {
            //초기화
            m_CurrentDef = null;
            // Both defs must be null before LoadSkillLearnList runs. The load only picks a default
            // selection, the first active skill, when m_CurrentDef has no value.
            m_NextDef = null;

            //하이라이트 안키진 아이콘 빼준다.
            ResetHighlightIcon();

            ResetBuiltInSkillIcon();

            //아이콘 배치
            LoadSkillLearnList();
            // Passive skills are never chosen as the default, so with no active skills nothing is
            // selected and the detail panel stays empty.
            if(true == m_CurrentDef.HasValue)
            {
                //내용 배치
                SetSkillLearnExplain(m_CurrentDef);
            }
            //슬롯에 장착되어 있는지 확인
            CheckSlotEquip();
            //스킬레벨업 가능 확인
            CheckSkillLevelUp();
        }
        else
        {
            // Resetting the mode flag here means the next open starts in normal mode with the edit
            // button visible.
            m_bBuiltIn = false;
            m_BuiltInButton.gameObject.SetActive(true);

            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_SKILL, true);
        }
    }

    /// <summary>
    /// Rebuilds the map in list order with separate counters for passive and active icons. Any type
    /// other than passive counts as active. Entries beyond an array's length are dropped: with 3
    /// passive icons and 5 passive skills, the 4th and 5th are skipped. A repeated skill id makes
    /// Dictionary.Add throw.
    /// </summary>
    public void LoadSkillLearnList()
    {
        m_LearnSkillUI.Clear();

        // The out parameter replaces the list reference each time; the previous list object is not
        // reused.
        Global.SkillMgr.GetSkillLearnList(out m_HeroLearnList);

        int nActiveindex = 0;
        int nPassiveindex = 0;

        if (m_HeroLearnList.Count > 0)
        {
            for (int i = 0; i < m_HeroLearnList.Count; ++i)
            {
                //패시브
                if((ushort)ESKILL_TYPE.SKILL_TYPE_PASSIVE == m_HeroLearnList[i].m_SkillDef.Value.Type)
                {
                    if (nPassiveindex >= m_PassiveIcon.Length)
                        continue;

                    SLearnSkillUI PassiveIcon = new SLearnSkillUI();

                    PassiveIcon.m_SkillId = m_HeroLearnList[i].m_SkillDef.Value.Id;
                    PassiveIcon.m_SkillLearnList = m_HeroLearnList[i];
                    PassiveIcon.m_Icon = m_PassiveIcon[nPassiveindex];

                    m_LearnSkillUI.Add(PassiveIcon.m_SkillId, PassiveIcon);

                    ++nPassiveindex;
                }
                //엑티브
                else
                {
                    if (nActiveindex >= m_ActiveIcon.Length)
                        continue;

                    SLearnSkillUI ActiveSkill = new SLearnSkillUI();

                    ActiveSkill.m_SkillId = m_HeroLearnList[i].m_SkillDef.Value.Id;
                    ActiveSkill.m_SkillLearnList = m_HeroLearnList[i];
                    ActiveSkill.m_Icon = m_ActiveIcon[nActiveindex];

                    m_LearnSkillUI.Add(ActiveSkill.m_SkillId, ActiveSkill);

                    // Only the first active entry can become the default, and only when nothing is
                    // selected yet. If a selection survives from before, it is kept and no icon is
                    // highlighted here.
                    if (false == m_CurrentDef.HasValue)
                    {
                        m_CurrentDef = m_HeroLearnList[i].m_SkillDef;
                        ActiveSkill.m_Icon.SetHighlight(true);
                    }

                    ++nActiveindex;
                }
            }
        }


        // Second pass fills each icon with its def, sprite and a "step/max" count. For example,
        // with MaxStep 5, an unlearned skill shows "0/5" and a skill learned at group step 3 shows
        // "3/5". Each entry owns its own icon, so the enumeration order does not matter.
        Dictionary<ushort, SLearnSkillUI>.Enumerator iter;
        for (iter = m_LearnSkillUI.GetEnumerator(); iter.MoveNext(); )
        {
            iter.Current.Value.m_Icon.m_SkillDef = iter.Current.Value.m_SkillLearnList.m_SkillDef;
            iter.Current.Value.m_Icon.SetSprite(iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.IconId);
            ushort MaxStep = Global.SkillMgr.GetMaxGroupStep(iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.GroupId);

            if(ESKILLLEARN_STATE.NOT_LEARN == iter.Current.Value.m_SkillLearnList.m_LearnState)
            {
                iter.Current.Value.m_Icon.SetCount(string.Format("{0}/{1}", 0, MaxStep));
            }
            else
            {
                iter.Current.Value.m_Icon.SetCount(string.Format("{0}/{1}",
                    iter.Current.Value.m_SkillLearnList.m_SkilllGroupStep, MaxStep));
            }
        }
    }

    /// <summary>
    /// Marks each active icon whose skill id is registered in a skill quick slot. Passive icons are
    /// always left unmarked because they cannot be slotted.
    /// </summary>
    private void CheckSlotEquip()
    {
        Dictionary<ushort, SLearnSkillUI>.Enumerator iter;
        for (iter = m_LearnSkillUI.GetEnumerator(); iter.MoveNext(); )
        {
            //패시브 스킬이면 아래 행동 하지 마라
            if ((ushort)ESKILL_TYPE.SKILL_TYPE_PASSIVE == iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.Type)
            {
                iter.Current.Value.m_Icon.SetEquip(false);
                continue;
            }

            //아니면 체크하고
            if(Global.SlotMgr.IsAddSkillSlot(iter.Current.Value.m_SkillId))
            {
                iter.Current.Value.m_Icon.SetEquip(true);
            }
            else
            {
                iter.Current.Value.m_Icon.SetEquip(false);
            }
        }
    }

    /// <summary>
    /// Every lock is cleared first, then the level-up marker is set by comparing the required
    /// character level with the hero's level. For a learned skill, the requirement comes from the
    /// next group step. For an unlearned skill, it comes from the entry itself, because learning it
    /// is the first step. Example: if 20 is required and the hero is level 18, the marker is off,
    /// and an unlearned skill is also locked. MAX_STEP always clears the marker.
    /// </summary>
    private void CheckSkillLevelUp()
    {
        Dictionary<ushort, SLearnSkillUI>.Enumerator iter;
        for (iter = m_LearnSkillUI.GetEnumerator(); iter.MoveNext(); )
        {
            iter.Current.Value.m_Icon.SetLock(false, false);

            if (ESKILLLEARN_STATE.LEARN == iter.Current.Value.m_SkillLearnList.m_LearnState)
            {
                SSkillLearnList? NextLearnlist = Global.SkillMgr.GetNextGroupStepData(
                    iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.GroupId, 
                    iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.GroupStep);

                if(NextLearnlist.Value.m_SkillLean.Value.CharLev <= Global.HERO.ObjectInfo.m_Lev)
                {
                    iter.Current.Value.m_Icon.SetLevelUp(true);
                }
                else
                {
                    iter.Current.Value.m_Icon.SetLevelUp(false);
                }
            }
            //미배움
            else if(ESKILLLEARN_STATE.NOT_LEARN == iter.Current.Value.m_SkillLearnList.m_LearnState)
            {
                //최초로 배움
                SSkillLearnList? NextLearnlist = iter.Current.Value.m_SkillLearnList;
                if (NextLearnlist.Value.m_SkillLean.Value.CharLev <= Global.HERO.ObjectInfo.m_Lev)
                {
                    iter.Current.Value.m_Icon.SetLevelUp(true);
                }
                else
                {
                    iter.Current.Value.m_Icon.SetLevelUp(false);
                    iter.Current.Value.m_Icon.SetLock(true, true);
                }
            }
            //배웠고 맥스스텝이면
            else
            {
                iter.Current.Value.m_Icon.SetLevelUp(false);
            }
        }
    }

    //초기화 스킬 하고 난 뒤
    public void ResetSkillLean()
    {
        //빌트인시스템 초기화
        ResetBuiltInSkillIcon();
        //하이라이트 아이콘 해제
        ResetHighlightIcon();

        //아이콘 배치
        LoadSkillLearnList();
        //스킬레벨업 가능 확인
        CheckSkillLevelUp();
        //스킬슬롯UI
        UpdateSkillSlot();

        //비워준다.
        ClearSkillLearnExplain();

        m_SkillResetButton.SetEnabled(false);

        m_CurrentDef = null;
        m_NextDef = null;
    }

    //스킬 설명 자세하게
    private void SetSkillLearnExplain(SSkillDEF? Def)
    {
        m_bLearn = true;

        if (m_LearnSkillUI.ContainsKey(Def.Value.Id) == false) return;

        SSkillLearnList? LearnList = null;
        //지금 Def가 리스트에 있으면
        LearnList = m_LearnSkillUI[Def.Value.Id].m_SkillLearnList;

        SSkillLearnList? NextLearnList = null;

        if (LearnList == null) return;

        Global.DataMgr.SetAtlasSprite(LearnList.Value.m_SkillDef.Value.IconId, m_SkillIcon);
        m_SkillName.text = string.Format("{0} Lv.{1}", 
            Global.DataMgr.GetNameText(LearnList.Value.m_SkillDef.Value.NameId), 
            LearnList.Value.m_SkilllGroupStep);

        // The MP and cooldown lines are left blank when the value is zero. The cooldown is
        // converted from milliseconds by CSyncTimer before formatting.
        if (LearnList.Value.m_SkillDef.Value.Mp != 0)
            m_NeedMp.text = string.Format(Global.DataMgr.GetInterFaceText(1010), LearnList.Value.m_SkillDef.Value.Mp);
        else
            m_NeedMp.text = string.Empty;

        if (LearnList.Value.m_SkillDef.Value.CoolTime != 0)
            m_CoolTime.text = string.Format(Global.DataMgr.GetInterFaceText(1011),
                CSyncTimer.ConvertMillisecondsToSeconds(LearnList.Value.m_SkillDef.Value.CoolTime));
        else
            m_CoolTime.text = string.Empty;

        m_Explain.text = string.Format(Global.DataMgr.GetGameText(LearnList.Value.m_SkillDef.Value.SkillExplainId));
        m_SkillExplain.text = string.Format(Global.DataMgr.GetGameText(LearnList.Value.m_SkillDef.Value.SkillAbilityExplainId));

        // Reset is enabled by default here; only the NOT_LEARN branch turns it off again, since
        // there is nothing learned to reset.
        m_SkillResetButton.SetEnabled(true);

        switch (LearnList.Value.m_LearnState)
        {
            //처음이가 배움
            case ESKILLLEARN_STATE.NOT_LEARN:
                {
                    // For a first learn, the "next" step is the entry itself. The label shows the
                    // character level it requires, and the costs are this entry's money and skill
                    // points.
                    NextLearnList = LearnList;

                    m_NotLearnLabel.gameObject.SetActive(true);
                    m_NotLearnLabel.text = string.Format(Global.DataMgr.GetInterFaceText(1013), NextLearnList.Value.m_SkillLean.Value.CharLev);
                    m_NextSkillExplain.gameObject.SetActive(false);
                    m_NextExplain.gameObject.SetActive(false);

                    m_GoldPoint.text = string.Format("{0:n0}", LearnList.Value.m_SkillLean.Value.Money);
                    m_SkillPoint.text = string.Format("{0:n0}", LearnList.Value.m_SkillLean.Value.SkillPoint);

                    //최초로 배우는거니 학습 버튼을 누르게 한다.
                    m_LvUpButton.SetText(Global.DataMgr.GetInterFaceText(950));
                    m_LvUpButton.gameObject.SetActive(true);

                    // false marks a first learn. LevelUp then prices the current id, and
                    // OnBtnSkillReset refuses to act.
                    m_bLearn = false;

                    m_SkillResetButton.SetEnabled(false);
                }
                break;
            //배운상태
            case ESKILLLEARN_STATE.LEARN:
                {
                    //버튼 표시
                    //다음 스킬 있는거만 표시 해줘 다음 스킬 없는거는 제외
                    NextLearnList = Global.SkillMgr.GetNextGroupStepData(
                        LearnList.Value.m_SkillDef.Value.GroupId, LearnList.Value.m_SkillDef.Value.GroupStep);

                    //NextLearnList가 들어왔으면 학습 버튼을 누르게 한다.
                    m_NotLearnLabel.gameObject.SetActive(false);
                    m_NextSkillExplain.gameObject.SetActive(true);
                    m_NextExplain.gameObject.SetActive(true);

                    // The next-step text receives the next step number, the group's max step and
                    // the required level. Example: next step 4 of max 5 at level 30 passes 4, 5,
                    // 30. MP and cooldown lines are appended on new lines only when nonzero. The
                    // costs shown are those of the next step.
                    ushort MaxStep = Global.SkillMgr.GetMaxGroupStep(LearnList.Value.m_SkillDef.Value.GroupId);
                    m_NextSkillExplain.text = string.Format(Global.DataMgr.GetInterFaceText(1012), NextLearnList.Value.m_SkilllGroupStep, MaxStep, NextLearnList.Value.m_SkillLean.Value.CharLev);

                    if (NextLearnList.Value.m_SkillDef.Value.Mp != 0)
                    {
                        m_NextSkillExplain.text += "\n";
                        m_NextSkillExplain.text += string.Format(Global.DataMgr.GetInterFaceText(1010), NextLearnList.Value.m_SkillDef.Value.Mp);
                    }

                    if (NextLearnList.Value.m_SkillDef.Value.CoolTime != 0)
                    {
                        m_NextSkillExplain.text += "\n";
                        m_NextSkillExplain.text += string.Format(Global.DataMgr.GetInterFaceText(1011),
                            CSyncTimer.ConvertMillisecondsToSeconds(NextLearnList.Value.m_SkillDef.Value.CoolTime));
                    }
                    
                    m_NextExplain.text = string.Format(Global.DataMgr.GetGameText(NextLearnList.Value.m_SkillDef.Value.SkillAbilityExplainId));

                    m_GoldPoint.text = string.Format("{0:n0}", NextLearnList.Value.m_SkillLean.Value.Money);
                    m_SkillPoint.text = string.Format("{0:n0}", NextLearnList.Value.m_SkillLean.Value.SkillPoint);

                    m_LvUpButton.SetText(Global.DataMgr.GetInterFaceText(951));
                    m_LvUpButton.gameObject.SetActive(true);
                }
                break;
            //맥스 레벨
            case ESKILLLEARN_STATE.MAX_STEP:
                {
                    // At max step nothing can be learned, so the costs read zero and the learn
                    // button is hidden.
                    NextLearnList = null;

                    m_NotLearnLabel.gameObject.SetActive(true);
                    m_NotLearnLabel.text = Global.DataMgr.GetInterFaceText(1014);
                    m_NextSkillExplain.gameObject.SetActive(false);
                    m_NextExplain.gameObject.SetActive(false);
                    m_GoldPoint.text = "0";
                    m_SkillPoint.text = "0";

                    //최대레벨이니 버튼 팅겨라
                    m_LvUpButton.gameObject.SetActive(false);
                }
                break;
        }

        if (false == NextLearnList.HasValue)
            m_NextDef = null;
        else
            m_NextDef = NextLearnList.Value.m_SkillDef;
    }

    /// <summary>
    /// Empties the whole detail panel, including the icon, name, MP, cooldown and next-step texts
    /// that Clear leaves alone. Buttons and flags are not touched.
    /// </summary>
    private void ClearSkillLearnExplain()
    {
        m_SkillIcon.spriteName = null;
        m_SkillName.text = string.Empty;
        m_NeedMp.text = string.Empty;
        m_CoolTime.text = string.Empty;
        m_Explain.text = string.Empty;
        m_SkillExplain.text = string.Empty;
        m_NextSkillExplain.text = string.Empty;
        m_NextExplain.text = string.Empty;
        m_NotLearnLabel.text = string.Empty;
        m_GoldPoint.text = "0";
        m_SkillPoint.text = "0";
    }

    //스킬테이블에서 받아와서 배우기 메시지 출력
    //배운 스킬인지 배울 스킬인지만 체크해서 보여주게 하자~
    public void UpdateSkillLearnList()
    {
        // Called after a learn request succeeds. The list is reloaded while the old selection is
        // still set, so no default is picked. Then m_NextDef, the step just learned, becomes the
        // selection, so the panel shows the new level. When m_NextDef is null, the panel is not
        // refilled.
        Clear();

        LoadSkillLearnList();

        m_CurrentDef = m_NextDef;
        if (m_CurrentDef.HasValue)
        {
            SetSkillLearnExplain(m_CurrentDef);
        }

        CheckSkillLevelUp();
    }

    //이름 바꿨지만 빌트인의 있는 슬롯들 업데이트 하는 함수
    //이름을 바꾸면 코드 분석이 편하겠지만 보여지는 방식이 빌트인이라서 이름을 이렇게 해놨다.
    public void UpdateSkillSlot()
    {
        // Mirrors quick slots 0–4 from SlotMgr onto the first five built-in icons, casting the
        // index to EQUICK_SLOT. Empty slots get a null def and the default sprite. A slot whose
        // skill shares a group with the class's default skill is locked, which matches
        // OnSlotIconClick refusing to move that skill.
        for(int i = 0; i <= 4; ++i )
        {
            m_BuiltInIcon[i].gameObject.SetActive(true);
            m_BuiltInIcon[i].SetHighlight(false);

            CSkill pSkill = Global.SlotMgr.GetSKill((EQUICK_SLOT)i);
            if(pSkill == null)
            {
                m_BuiltInIcon[i].m_SkillDef = null;
                m_BuiltInIcon[i].SetDefaultSprite();
            }
            else
            {
                m_BuiltInIcon[i].m_SkillDef = pSkill.m_SkillDef;
                m_BuiltInIcon[i].SetSprite(pSkill.m_SkillDef.Value.IconId);

                //캐릭터 기본스킬
                ushort CharacterHandelSkillID = Global.DataMgr.GetCharacterDefaultSkillId(Global.HERO.ObjectInfo.m_Class);
                SSkillDEF? CharacterHandelSkill = Global.DataMgr.GetSkillDef(CharacterHandelSkillID);

                if (CharacterHandelSkill.HasValue)
                {
                    if (pSkill.m_SkillDef.Value.GroupId == CharacterHandelSkill.Value.GroupId)
                    {
                        m_BuiltInIcon[i].SetLock(true, false);
                    }
                }
            }
        }
    }

    public void OnBtnLvup()
    {
        LevelUp();
    }

    /// <summary>
    /// Works only with a selected skill whose m_bLearn is true, meaning it is already learned. The
    /// callback reads m_CurrentDef when the player answers, not when the box is created.
    /// </summary>
    public void OnBtnSkillReset()
    {
        if (false == m_CurrentDef.HasValue) return;
        if (m_bLearn == false) return;

        //리셋 버튼 누르면
        //스킬 갈사 팝업 출력해라
        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(948), EMSG_BOX_STYLE.YES_NO, null, delegate(bool bResult)
        {
            //예일때 ok 누를떄 
            if (true == bResult)
            {
                // A waiting overlay is shown before the reset request is sent.
                Global.WindowMgr.WaitingWindow.Play(true, true);
                //패킷 보낸다.
                Global.NetworkMgr.ReqInitSkill(m_CurrentDef.Value.Id);
            }
        });
    }

    public void OnBtnBuiltin()
    {
        BuiltIn();
    }

    /// <summary>
    /// Commits slot edits only in edit mode, then BuiltIn switches back to normal mode. Cancel
    /// skips SendBuiltIn, so SlotMgr never sees the edits, and the next UpdateSkillSlot reloads the
    /// icons from SlotMgr.
    /// </summary>
    public void OnBtnBuiltinOk()
    {
        if (m_bBuiltIn)
        {
            SendBuiltIn();
            BuiltIn();
        }
    }

    public void OnBtnBuiltinCancel()
    {
        BuiltIn();
    }

    /// <summary>
    /// Asks for confirmation before learning or levelling the selected skill. Nothing is asked when
    /// the next-step entry carries the current skill's own id. For a first learn (m_bLearn false)
    /// the price comes from the current id; otherwise it comes from the next step's id. The message
    /// shows the skill name, money and skill points.
    /// </summary>
    private void LevelUp()
    {
        if (false == m_CurrentDef.HasValue) return;

        //다음 배워야할거 체크
        SSkillLearnList? pLearn = Global.SkillMgr.GetNextGroupStepData(
            m_CurrentDef.Value.GroupId, m_CurrentDef.Value.GroupStep);
        //스텝을 배울수 있으니 다음 스킬은 값이 존재해야함.

        if (pLearn.Value.m_SkillDef.Value.Id == m_CurrentDef.Value.Id) return;
 
        ushort SkillID = 0;

        //처음 배움
        if (false == m_bLearn)
        {
            SkillID = m_CurrentDef.Value.Id;
        }
        else
        {
            SkillID = pLearn.Value.m_SkillDef.Value.Id;
        }

        //SkillID로 Def정보 가져옴
        SSkillLearn? pSkill = Global.DataMgr.GetSkillLearn(SkillID);

        if (false == pSkill.HasValue) return;

        string Msg = string.Format(Global.DataMgr.GetInterFaceText(1102),
            Global.DataMgr.GetNameText(m_CurrentDef.Value.NameId),
            pSkill.Value.Money, pSkill.Value.SkillPoint);

        Global.WindowMgr.CreateMsgBox(Msg, EMSG_BOX_STYLE.YES_NO, this, MsgBoxLevUp);
    }

    //스킬레벨업 창
    private void MsgBoxLevUp(bool bResult)
    {
        if (false == bResult) return;
        Global.NetworkMgr.ReqLearnSkill(m_CurrentDef.Value.Id, m_NextDef.Value.Id);
    }

    /// <summary>
    /// Toggles slot-edit mode. Entering loads the slots from SlotMgr, locks the list icons and
    /// clears the selection. Leaving unlocks every list icon, then reruns CheckSkillLevelUp to
    /// restore the locks on skills the hero cannot learn yet.
    /// </summary>
    private void BuiltIn()
    {
        if (true == m_bBuiltIn)
        {
            m_bBuiltIn = false;
            m_SKillExplainBottom.SetActive(true);
            m_SkillBuiltIn.SetActive(false);
            ResetBuiltInSkillIcon();
            m_BuiltInButton.gameObject.SetActive(true);
            CheckSkillLevelUp();

            m_BuiltInNotice.SetActive(false);
        }
        else
        {
            m_bBuiltIn = true;
            m_SKillExplainBottom.SetActive(false);
            m_SkillBuiltIn.SetActive(true);

            UpdateSkillSlot();
            SetBuiltInSkillIcon();

            m_BuiltInButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Prepares the list for slot editing. Passive icons are locked and their buttons disabled.
    /// Unlearned active skills and the class default skill's group are locked. The detail panel and
    /// selection are then cleared, so each placement needs a fresh pick from the list.
    /// </summary>
    private void SetBuiltInSkillIcon()
    {
        Dictionary<ushort, SLearnSkillUI>.Enumerator iter;
        for (iter = m_LearnSkillUI.GetEnumerator(); iter.MoveNext(); )
        {
            //패시브 스킬은 잠근다
            if (iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.Type == (ushort)ESKILL_TYPE.SKILL_TYPE_PASSIVE)
            {
                iter.Current.Value.m_Icon.SetLock(false, true);
                iter.Current.Value.m_Icon.m_Button.isEnabled = false;
            }
            else
            {
                //기본 스킬
                if (ESKILLLEARN_STATE.NOT_LEARN == iter.Current.Value.m_SkillLearnList.m_LearnState)
                {
                    iter.Current.Value.m_Icon.SetLock(true, false);
                }
                //기본 공격스킬은 고정해두기
                else
                {
                    //캐릭터 기본스킬
                    ushort CharacterHandelSkillID = Global.DataMgr.GetCharacterDefaultSkillId(Global.HERO.ObjectInfo.m_Class);
                    SSkillDEF? CharacterHandelSkill = Global.DataMgr.GetSkillDef(CharacterHandelSkillID);

                    if (CharacterHandelSkill.HasValue)
                    {
                        if (iter.Current.Value.m_SkillLearnList.m_SkillDef.Value.GroupId == CharacterHandelSkill.Value.GroupId)
                        {
                            iter.Current.Value.m_Icon.SetLock(true, false);
                        }
                    }
                }

            }
        }

        m_PassiveLock.SetActive(true);

        ClearSkillLearnExplain();

        m_BuiltInNotice.SetActive(false);

        ResetHighlightIcon();

        m_CurrentDef = null;
    }

    /// <summary>
    /// Clears every lock on list icons, including the passive overlay; SetLock(false, ...) also
    /// enables again the passive icon buttons that SetBuiltInSkillIcon turned off.
    /// </summary>
    private void ResetBuiltInSkillIcon()
    {
        for(int i = 0; i < m_PassiveIcon.Length; ++i )
        {
            m_PassiveIcon[i].SetLock(false, false);
        }

        for(int i = 0; i < m_ActiveIcon.Length; ++i )
        {
            m_ActiveIcon[i].SetLock(false, false);
        }

        m_PassiveLock.SetActive(false);
    }

    /// <summary>
    /// Builds one QUICKSLOT_INFO per built-in icon, using the index as the slot id and the skill id
    /// as the object id, or 0 when the slot is empty. Example: icons [A, empty, B] give {0, A.Id},
    /// {1, 0}, {2, B.Id}. Each entry is applied locally, the skill UI and equip markers are
    /// refreshed, and then the whole array is sent.
    /// </summary>
    private void SendBuiltIn()
    {
        QUICKSLOT_INFO[] Slot = new QUICKSLOT_INFO[m_BuiltInIcon.Length];

        for (int i = 0; i < m_BuiltInIcon.Length; ++i )
        {
            Slot[i].SlotId = (ushort)i;

            if (m_BuiltInIcon[i].m_SkillDef == null)
            {
                Slot[i].ObjectId = 0;
            }
            else
            {
                Slot[i].ObjectId = m_BuiltInIcon[i].m_SkillDef.Value.Id;
            }

            Global.SlotMgr.AddQuitSlot(Slot[i]);
        }

        Global.SlotMgr.UpdateSkillUI();
        CheckSlotEquip();

        Global.NetworkMgr.ReqRegisterQuickSlotList(Slot);
    }

    /// <summary>
    /// Ignores null, non-skill and empty icons. Otherwise it moves the highlight to this icon and
    /// makes it the selection. In edit mode it also clears the slot highlights and shows the
    /// notice, so the next slot click places this skill.
    /// </summary>
    public void OnSkillIconClick(CIcon Icon)
    {
        if (null == Icon) return;

        CSkillIcon SkillIcon = Icon as CSkillIcon;

        if (null == SkillIcon) return;

        if (SkillIcon.m_SkillDef == null) return;

        ResetHighlightIcon();

        SkillIcon.SetHighlight(true);

        m_CurrentDef = SkillIcon.m_SkillDef;

        SetSkillLearnExplain(SkillIcon.m_SkillDef);

        if (true == m_bBuiltIn)
        {
            //현재 선택된 스킬 하이라이트 제거
            for (int i = 0; i < m_BuiltInIcon.Length; ++i)
            {
                m_BuiltInIcon[i].SetHighlight(false);
            }

            //퀵슬롯 알림 표시
            m_BuiltInNotice.SetActive(true);
        }
    }

    /// <summary>
    /// Slot icons holding a skill in the class default skill's group are never changed by a click;
    /// every other slot click goes on to BuiltInIconClick.
    /// </summary>
    public void OnSlotIconClick(CIcon Icon)
    {
        //슬롯 아이콘 클릭 공작
        CSkillIcon SkillIcon = Icon as CSkillIcon;

        //기본 캐릭터 공격스킬은 무조건 기본슬롯에 있어야 하니까 
        //이동 시키지 않는다.
        ushort CharacterZeroSkill = Global.DataMgr.GetCharacterDefaultSkillId(Global.HERO.ObjectInfo.m_Class);
        SSkillDEF? CharacterZeroSkillDef = Global.DataMgr.GetSkillDef(CharacterZeroSkill);

        if(CharacterZeroSkillDef.HasValue)
        {
            if(SkillIcon.m_SkillDef != null)
            {
                if (SkillIcon.m_SkillDef.Value.GroupId == CharacterZeroSkillDef.Value.GroupId)
                {
                    return;
                }
            }
        }

        //빌트인 진행
        BuiltInIconClick(SkillIcon);
    }

    /// <summary>
    /// With no selection, clicking a filled slot empties it. With a selection, any slot already
    /// holding the same id is emptied first, so placing a skill moves it instead of duplicating it.
    /// Example: X in slot 1, X selected, slot 3 clicked, so slot 1 is cleared and slot 3 gets X.
    /// SetBuiltInSkillIcon then clears the selection again.
    /// </summary>
    private void BuiltInIconClick(CSkillIcon SkillIcon)
    {
        //순서
        //1. 슬롯 위치 변경
        //2. 빌트인 스킬을 UI에 보여준다. 
        //작업시 빌트인 꺼주면 됨

        if (false == m_CurrentDef.HasValue)
        {
            //하지만 선택된 스킬이 없다면 초기화 시켜주자

            //원본
            if (SkillIcon.m_SkillDef != null)
            {
                SkillIcon.m_SkillDef = null;
                SkillIcon.SetDefaultSprite();
                SkillIcon.SetHighlight(false);
            }

            return;
        }

        //기존에 저장 되어있던 스킬 아이콘은 비워준다.
        //원본
        for(int i = 0; i < m_BuiltInIcon.Length; ++i )
        {
            if (m_BuiltInIcon[i].m_SkillDef != null)
            {
                if (m_BuiltInIcon[i].m_SkillDef.Value.Id == m_CurrentDef.Value.Id)
                {
                    m_BuiltInIcon[i].m_SkillDef = null;
                    m_BuiltInIcon[i].SetDefaultSprite();
                }
            }

            m_BuiltInIcon[i].SetHighlight(false);
        }

        //새로 선택된 스킬을 UI에 원본에 넣어준다.
        SkillIcon.m_SkillDef = m_CurrentDef;
        SkillIcon.SetSprite(m_CurrentDef.Value.IconId);
        SkillIcon.SetHighlight(true);

        //보여준다
        SetBuiltInSkillIcon();
    }

    /// <summary>
    /// Returns the position of the first built-in icon whose m_Skill is null, or the zero vector
    /// when every slot has one.
    /// </summary>
    public Vector3 EmptySLotPos()
    {
        for(int i = 0; i < m_BuiltInIcon.Length; ++i )
        {
            if (m_BuiltInIcon[i].m_Skill == null)
                return m_BuiltInIcon[i].transform.position;
        }

        return new Vector3(0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// True when any built-in icon's m_Skill carries the given skill id.
    /// </summary>
    public bool IsSlotBuit(ushort Id)
    {
        for(int i = 0; i < m_BuiltInIcon.Length; ++i )
        {
            if (m_BuiltInIcon[i].m_Skill == null) continue;

            if (m_BuiltInIcon[i].m_Skill.m_SkillId == Id)
                return true;
        }

        return false;
    }

    // 가이드 - 스킬 배우기

    public void EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, 
        out UIWidget widget, out GameObject go)
    {
        // Outputs start as null, so an unknown step leaves both null. Each branch returns the
        // object and widget to highlight and adds an onClick delegate that calls FunctionName on
        // target. The guide always uses active icon 2 and built-in slot 2.
        widget = null;
        go = null;

        if (curStep == EGUIDE_STEP.LearnSkill_UI_Skill_Open)
        {
            go = m_ActiveIcon[2].gameObject;
            widget = m_ActiveIcon[2].transform.GetComponentInChildren<UIWidget>();

            var btn = m_ActiveIcon[2].GetComponent<UIButton>();
            if (btn != null) {
                var ev = new EventDelegate(target, FunctionName);
                btn.onClick.Add(ev);
            }
        }
        else if (curStep == EGUIDE_STEP.LearnSkill_UI_Skill_Click_ActiveSkill)
        {
            // Selects active icon 2 as if clicked, so the learn button shows the text and
            // visibility for that skill before the guide points at it.
            OnSkillIconClick(m_ActiveIcon[2]);
            go = m_LvUpButton.gameObject;

            var btn = m_LvUpButton.GetComponent<UIButton>();
            if (btn != null) {
                var ev = new EventDelegate(target, FunctionName);
                btn.onClick.Add(ev);
            }
            widget = m_LvUpButton.GetComponentInChildren<UIWidget>();
        }
        else if (curStep == EGUIDE_STEP.LearnSkill_UI_Skill_Click_MsgBox_OK_Button)
        {
            go = m_BuiltInButton.gameObject;

            var btn = m_BuiltInButton.transform.GetComponent<UIButton>();
            if (btn != null)
            {
                var ev = new EventDelegate(target, FunctionName);
                btn.onClick.Add(ev);
            }
            widget = m_BuiltInButton.transform.GetComponentInChildren<UIWidget>();
        }
        else if (curStep == EGUIDE_STEP.LearnSkill_UI_Skill_Click_EditQuickSlotButton)
        {
            go = m_ActiveIcon[2].gameObject;
            widget = m_ActiveIcon[2].transform.GetComponentInChildren<UIWidget>();

            var btn = m_ActiveIcon[2].GetComponent<UIButton>();
            // The delegate is added only while exactly one handler is present, so repeating this
            // step does not stack handlers. The other steps add a handler on every call.
            if (btn != null && btn.onClick.Count == 1)
            {
                var ev = new EventDelegate(target, FunctionName);
                btn.onClick.Add(ev);
            }
        }
        else if (curStep == EGUIDE_STEP.LearnSkill_UI_Skill_Click_ActiveSkill2)
        {
            OnSkillIconClick(m_ActiveIcon[2]);
            go = m_BuiltInIcon[2].gameObject;
            widget = m_BuiltInIcon[2].transform.GetComponentInChildren<UIWidget>();

            var btn = m_BuiltInIcon[2].GetComponent<UIButton>();
            if (btn != null)
            {
                var ev = new EventDelegate(target, FunctionName);
                btn.onClick.Add(ev);
            }
        }
        else if (curStep == EGUIDE_STEP.LearnSkill_UI_Skill_Click_Empty_QuickSlotButton)
        {
            // Selects active icon 2's def directly and places it into slot 2, as if the player had
            // picked it and clicked that slot.
            m_CurrentDef = m_ActiveIcon[2].m_SkillDef;
            BuiltInIconClick(m_BuiltInIcon[2]);

            //quick window의 ok button -> this의 m_SkillBuildIn, BuiltInOkButton
            go = m_SkillBuiInOKButton;
            // If the OK child cannot be found, go has already been set but widget stays null when
            // the method returns.
            var child = m_SkillBuiltIn.transform.FindChild("BuiltInOkButton");
            if (child == null)
            {
                Debug.LogError("child == null");
                return;
            }

            var btn = child.GetComponent<UIButton>();
            if (btn != null)
            {
                var ev = new EventDelegate(target, FunctionName);
                btn.onClick.Add(ev);
            }
            widget = child.GetComponentInChildren<UIWidget>();
        }
        else
        {
            Debug.LogError("Out of Range..."+curStep);
            return;
        }
    }
}
