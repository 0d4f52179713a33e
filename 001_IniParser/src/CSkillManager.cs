/*
 * Keeps the hero's learned skills and link-skill positions, checks and fires skill casts, picks
 * and cycles targets, and applies server skill, HP, MP and damage packets to objects in the scene.
 * Learned skills live in one dictionary keyed by skill id. It holds the skills learned directly
 * and the link skills added with them, which point back to their parent. A hero cast runs through
 * ExecuteSkill, ExecuteSkill_Hero, GetHeroLinkSkill, CheckHeroSkill and CheckSkillTarget before
 * the caster's skill action fires, and the target step may retarget through NextTargetSearch,
 * NextTargetUserSearch and CheckPvpState. The target searches share m_CompareTarget with the
 * collider sort and keep their cycle position on the caster, while the packet handlers look
 * objects up by id, update their state and build floating texts in one shared StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Navigation;

public class CSkillManager
{
    /// <summary>
    /// Point the sort distances are measured from. The target searches set it just before
    /// Array.Sort and CompareCollider reads it, so it must be non-null for the whole sort.
    /// </summary>
    private CBaseObject m_CompareTarget = null;

    /// <summary>
    /// Keyed by skill id. Each skill the hero learned directly has a null m_ParentSkill. Each skill
    /// added from that skill's link list has m_ParentSkill set to it.
    /// </summary>
    private Dictionary<ushort, CSkill> m_HeroSkillLearnList = new Dictionary<ushort, CSkill>();//학습한 스킬
    /// <summary>
    /// Maps a link id to the index of the link-list entry that the next hero cast uses. A missing
    /// key is read as index 0.
    /// </summary>
    private Dictionary<ushort, ushort> m_HeroLinkSkillList = new Dictionary<ushort, ushort>();

    /// <summary>
    /// Filled with the character and monster types by Init.
    /// </summary>
    private EOBJECT_TYPE[] m_EnemyType = new EOBJECT_TYPE[2];

    /// <summary>
    /// Shared buffer for the floating texts. Every user clears it before appending, so texts built
    /// by two calls never mix.
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();

    public CSkillManager()
    {
    }
    //초기화
    public void Init()
    {
        // Both tables are emptied, so learned skills and link positions stored before Init are
        // gone. The collections themselves are created together with the object.
        m_HeroSkillLearnList.Clear();
        m_HeroLinkSkillList.Clear();

        m_EnemyType[0] = EOBJECT_TYPE.OBJECT_CHARACTER;
        m_EnemyType[1] = EOBJECT_TYPE.OBJECT_MONSTER;
    }

    //학습한 스킬을 추가해준다.
    public bool AddHeroSkillLearnList(ushort SkillId, uint SkillCoolTime)
    {
        // A duplicate id is rejected and the stored entry stays as it is. This also means an id
        // already present as a link child cannot be added again as a root skill.
        if (m_HeroSkillLearnList.ContainsKey(SkillId) == true) //스킬ID가 학습중이다.
            return false;

        // An id without a skill definition adds nothing and returns false.
        SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(SkillId); //DB 얻어오기
        if (SkillDef == null)
            return false;

        CSkill NewSkill = new CSkill();
        NewSkill.m_SkillId = SkillDef.Value.Id;
        NewSkill.m_SkillDef = SkillDef;
        NewSkill.m_ParentSkill = null;
        // The root entry is stored under the requested id, while its m_SkillId is taken from the
        // definition.
        m_HeroSkillLearnList.Add(SkillId, NewSkill); //리스트에 추가

        // Each skill in the link list is added as a child whose m_ParentSkill is the new root. Ids
        // already in the table are skipped, so a child never overwrites an existing entry.
        if(SkillDef.Value.LinkId > 0) //링크 스킬 추가
        {
            List<SLinkSkill> LinkSkills = Global.DataMgr.GetLinkSkillList(SkillDef.Value.LinkId);
            // A null link list adds no children.
            for (int i = 0; LinkSkills != null && i < LinkSkills.Count; i++)
            {
                // SkillDef is reused for each link entry, so after this loop it no longer holds
                // the root skill's definition. The cooldown code below reads only NewSkill.
                SkillDef = Global.DataMgr.GetSkillDef(LinkSkills[i].SkillId);
                if (SkillDef != null && m_HeroSkillLearnList.ContainsKey(SkillDef.Value.Id) == false)
                {
                    CSkill LinkSkill = new CSkill();
                    LinkSkill.m_SkillId = SkillDef.Value.Id;
                    LinkSkill.m_SkillDef = SkillDef;
                    LinkSkill.m_ParentSkill = NewSkill;

                    m_HeroSkillLearnList.Add(LinkSkill.m_SkillId, LinkSkill);
                }
            }
        }


        //++ 실시간 전직으로응답 쿨타임을 받지 못하는 상황이 발생(실시간 전직 응답에 쿨타임 항목을 보내지 않아서)할수 있으므로 서버가 현재 전직 클래스에 끼워 보내주도록 한다.
        if (SkillCoolTime > 0)
        {
            // Worked example: a value of 2500 sets the deadline to SystemTime + 2500 and shows 2.5
            // on the icon. A value of zero leaves m_CoolTime at whatever CSkill starts with.
            float CoolTimeSecond = (float)SkillCoolTime / 1000.0f;
            NewSkill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + SkillCoolTime;
            if (NewSkill.m_Icon != null)
            {
                NewSkill.m_Icon.SetCoolTime(CoolTimeSecond, true);
            }
            if (NewSkill.m_ParentSkill != null)
            {
                NewSkill.m_ParentSkill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + SkillCoolTime;
                if (NewSkill.m_ParentSkill.m_Icon != null)
                {
                    NewSkill.m_ParentSkill.m_Icon.SetCoolTime(CoolTimeSecond, true);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Puts every entry, roots and link children alike, on the same deadline of SystemTime plus the
    /// value. Entries without a definition are left alone. The icon again gets the value divided by
    /// 1000.
    /// </summary>
    public void SetHeroSkillCoolTime(uint SkillCoolTime)
    {
        Dictionary<ushort, CSkill>.Enumerator Enumerator = m_HeroSkillLearnList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SSkillDEF? SkillDef = Enumerator.Current.Value.m_SkillDef;
            if (SkillDef != null)
            {
                float CoolTimeSecond = (float)SkillCoolTime / 1000.0f;
                Enumerator.Current.Value.m_CoolTime = CSyncTimer.g_Instance.SystemTime + SkillCoolTime;
                if (Enumerator.Current.Value.m_Icon != null)
                {
                    Enumerator.Current.Value.m_Icon.SetCoolTime(CoolTimeSecond, true);
                }
            }
        }
    }

    //학습스킬리스트 벗기기
    public void DeleteHeroSkillLearnList(ushort SkillId)
    {
        // Removing an id that is not in the table does nothing.
        if (m_HeroSkillLearnList.ContainsKey(SkillId) == false) 
            return;

        CSkill NewSkill = m_HeroSkillLearnList[SkillId];
        // The link entries are removed by the ids listed for this skill's link id, whether or not
        // they were added as children of this skill. The root entry is removed last.
        if(NewSkill.m_SkillDef.Value.LinkId > 0)
        {
            List<SLinkSkill> LinkSkills = Global.DataMgr.GetLinkSkillList(NewSkill.m_SkillDef.Value.LinkId);
            for (int i = 0; LinkSkills != null && i < LinkSkills.Count; i++)
            {
                if (m_HeroSkillLearnList.ContainsKey(LinkSkills[i].SkillId) == true)
                {
                    m_HeroSkillLearnList.Remove(LinkSkills[i].SkillId);
                }
            }

        }

        m_HeroSkillLearnList.Remove(SkillId);//삭제
    }

    //학습중인스킬리스트
    public bool IsHeroSkillLearnList(ushort SkillId)
    {
        // Only root entries count. A skill present only as a link child gives false, which keeps
        // link skills out of the rows built by GetSkillLearnList.
        if (m_HeroSkillLearnList.ContainsKey(SkillId) == true)
        {
            CSkill NewSkill = m_HeroSkillLearnList[SkillId];
            if (NewSkill.m_ParentSkill == null)
                return true;
        }

        return false;
    }

    //학습스킬인덱스로 얻어오기
    public CSkill GetHeroSkillLearnList(ushort SkillId)
    {
        // Unlike IsHeroSkillLearnList, this also returns link children. Null means the id is not
        // in the table.
        if (m_HeroSkillLearnList.ContainsKey(SkillId) == true)
            return m_HeroSkillLearnList[SkillId];

        return null;
    }

    //---------------------------------------------------------------------------------------------------
    // 알람처리
    //---------------------------------------------------------------------------------------------------
    public void UpdateSkillNoticeAlarm()
    {
        // No alarm is posted while the learn window is open or while the skill alarm is already
        // posted, so a call adds at most one alarm.
        CSkilllearnWindow SkillLearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (SkillLearnWindow != null && SkillLearnWindow.IsActive() == true)
            return;

        if(Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_SKILL) == true)
            return;

        List<SSkillLearnList> SkillLearnList;
        // GetSkillLearnList may return null, and the loop condition treats that as an empty list.
        GetSkillLearnList(out SkillLearnList);

        // For a NOT_LEARN row the row itself, the group's first step, is tested. For a LEARN row
        // the next step is tested. A MAX_STEP row leaves Data null and is skipped.
        for (int i = 0; SkillLearnList != null && i < SkillLearnList.Count; i++)
        {
            SSkillLearnList? Data = null;
            switch(SkillLearnList[i].m_LearnState)
            {
                case ESKILLLEARN_STATE.NOT_LEARN: //미습득
                    Data = SkillLearnList[i];
                    break;
                case ESKILLLEARN_STATE.LEARN://습득
                    Data = GetNextGroupStepData(SkillLearnList[i].m_SkillGroupId, SkillLearnList[i].m_SkilllGroupStep);
                    break;
            }

            // A step passes only when its learn cost exists and the hero's skill points, money and
            // level all reach it. Example: a cost of 3 points, 1000 money and level 20 against a
            // hero with 5, 800 and 25 fails on money.
            if (Data != null
                && Data.Value.m_SkillLean != null
                && Data.Value.m_SkillLean.Value.SkillPoint <= Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_SKILL)
                && Data.Value.m_SkillLean.Value.Money <= Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY)
                && Data.Value.m_SkillLean.Value.CharLev <= Global.HERO.ObjectInfo.m_Lev)
            {
                Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_SKILL, Global.DataMgr.GetInterFaceText((uint)1302));
                // The first step that passes posts the alarm and ends the scan.
                break;
            }
        }
    }

    /// <summary>
    /// Runs the same test as UpdateSkillNoticeAlarm, without the window and alarm checks, and
    /// returns true on the first step that passes.
    /// </summary>
    public bool IsSkillLearnState()
    {
        List<SSkillLearnList> SkillLearnList;
        GetSkillLearnList(out SkillLearnList);

        for (int i = 0; SkillLearnList != null && i < SkillLearnList.Count; i++)
        {
            SSkillLearnList? Data = null;
            switch (SkillLearnList[i].m_LearnState)
            {
                case ESKILLLEARN_STATE.NOT_LEARN: //미습득
                    Data = SkillLearnList[i];
                    break;
                case ESKILLLEARN_STATE.LEARN://습득
                    Data = GetNextGroupStepData(SkillLearnList[i].m_SkillGroupId, SkillLearnList[i].m_SkilllGroupStep);
                    break;
            }

            if (Data != null
                && Data.Value.m_SkillLean != null
                && Data.Value.m_SkillLean.Value.SkillPoint <= Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_SKILL)
                && Data.Value.m_SkillLean.Value.Money <= Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY)
                && Data.Value.m_SkillLean.Value.CharLev <= Global.HERO.ObjectInfo.m_Lev)
            {
                return true;
            }
        }

        return false;
    }

    public ushort GetSkillLearnCnt()
    {
        // Sums the GroupStep of every entry, link children included, instead of counting entries.
        // Example: a root at step 3 and a child at step 1 give 4.
        ushort LearnCount = 0;
        Dictionary<ushort, CSkill>.Enumerator Enumerator = m_HeroSkillLearnList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            if (Enumerator.Current.Value.m_SkillDef != null)
            {
                LearnCount += Enumerator.Current.Value.m_SkillDef.Value.GroupStep;
            }
        }

        return LearnCount;
    }

    /// <summary>
    /// Builds one row for each skill group of the hero's class. A hero whose class is 0 gets null
    /// rather than an empty list. A class without groups gets an empty list.
    /// </summary>
    public void GetSkillLearnList(out List<SSkillLearnList> LearnList)
    {
        if (Global.HERO.m_CharacterDef.Value.Class == 0)
        {
            LearnList = null;
            return;
        }

        LearnList = new List<SSkillLearnList>();
        List<ushort> GroupIds;
        Global.DataMgr.FindSkillLearnGroupOfClass(Global.HERO.m_CharacterDef.Value.Class, out GroupIds);
        if (GroupIds == null)
            return;

        for (int iGroup = 0; iGroup < GroupIds.Count; iGroup++)
        {
            // Definitions are read in list order, and the last one is treated as the group's top
            // step.
            List<SSkillDEF?> SkillDefs = Global.DataMgr.GetGroupSkillDefList(GroupIds[iGroup]);
            bool bFind = false;
            for (int i = 0; SkillDefs != null && i < SkillDefs.Count; i++)
            {
                // The first definition learned as a root skill gives the row. The row is MAX_STEP
                // when that definition is last in the list and LEARN otherwise.
                if (IsHeroSkillLearnList(SkillDefs[i].Value.Id) == true)
                {
                    SSkillLearnList Data = new SSkillLearnList();
                    Data.m_SkillGroupId = SkillDefs[i].Value.GroupId;
                    Data.m_SkilllGroupStep = SkillDefs[i].Value.GroupStep;
                    Data.m_SkillDef = SkillDefs[i].Value;
                    Data.m_SkillLean = Global.DataMgr.GetSkillLearnBySkillId(SkillDefs[i].Value.Id);
                    Data.m_LearnState = i == SkillDefs.Count - 1 ? ESKILLLEARN_STATE.MAX_STEP : ESKILLLEARN_STATE.LEARN;
                    LearnList.Add(Data);
                    bFind = true;
                    break;
                }
            }
            // A group with no learned step gets a NOT_LEARN row for its first definition. A group
            // whose list is null or empty gets no row at all.
            if (bFind == false && SkillDefs != null && SkillDefs.Count > 0)
            {
                SSkillLearnList Data = new SSkillLearnList();
                Data.m_SkillGroupId = SkillDefs[0].Value.GroupId;
                Data.m_SkilllGroupStep = SkillDefs[0].Value.GroupStep;
                Data.m_SkillDef = SkillDefs[0].Value;
                Data.m_SkillLean = Global.DataMgr.GetSkillLearnBySkillId(SkillDefs[0].Value.Id);
                Data.m_LearnState = ESKILLLEARN_STATE.NOT_LEARN;
                LearnList.Add(Data);
            }
        }
    }

    /// <summary>
    /// Returns the GroupStep of the last definition in the group's list.
    /// </summary>
    public ushort GetMaxGroupStep(ushort GroupId)
    {
        List<SSkillDEF?> SkillDefs = Global.DataMgr.GetGroupSkillDefList(GroupId);

        return SkillDefs[SkillDefs.Count - 1].Value.GroupStep;
    }

    /// <summary>
    /// Looks for the definition one step below GroupStep and returns its id, or 0 when there is
    /// none. The ushort values are compared as int, so GroupStep 0 looks for -1 and finds nothing.
    /// </summary>
    public ushort GetBeforeGroupStepSkillId(ushort GroupId, ushort GroupStep)
    {
        List<SSkillDEF?> SkillDefs = Global.DataMgr.GetGroupSkillDefList(GroupId);
        if (SkillDefs == null)
            return 0;

        for (int i = 0; i < SkillDefs.Count; i++)
        {
            if (GroupStep - 1 == SkillDefs[i].Value.GroupStep)
                return SkillDefs[i].Value.Id;
        }

        return 0;
    }

    /// <summary>
    /// Returns a row for the step one above GroupStep, or null when the group or that step is
    /// missing. Example: with steps 1, 2 and 3, GroupStep 1 gives step 2 as LEARN, and GroupStep 2
    /// gives step 3 as MAX_STEP.
    /// </summary>
    public SSkillLearnList? GetNextGroupStepData(ushort GroupId, ushort GroupStep)
    {
        List<SSkillDEF?> SkillDefs = Global.DataMgr.GetGroupSkillDefList(GroupId);
        if (SkillDefs != null)
        {
            for (int i = 0; i < SkillDefs.Count; i++)
            {
                if (GroupStep + 1 == SkillDefs[i].Value.GroupStep)
                {
                    SSkillLearnList Data = new SSkillLearnList();
                    Data.m_SkillGroupId = SkillDefs[i].Value.GroupId;
                    Data.m_SkilllGroupStep = SkillDefs[i].Value.GroupStep;
                    Data.m_SkillDef = SkillDefs[i].Value;
                    Data.m_SkillLean = Global.DataMgr.GetSkillLearnBySkillId(SkillDefs[i].Value.Id);
                    // MAX_STEP is chosen by comparing with the step of the last definition in the
                    // list, not with the list's length.
                    if (GroupStep + 1 == SkillDefs[SkillDefs.Count - 1].Value.GroupStep)
                        Data.m_LearnState = ESKILLLEARN_STATE.MAX_STEP;
                    else
                        Data.m_LearnState = ESKILLLEARN_STATE.LEARN;

                    return Data;
                }
            }
        }
        return null;
    }

    //---------------------------------------------------------------------------------------------------
    // 스킬
    //---------------------------------------------------------------------------------------------------

    //---------------------------------------------------------------------------------------------------
    // 스킬 사용
    //---------------------------------------------------------------------------------------------------
    public bool ExecuteSkill(CBaseObject Caster, ushort SkillId)
    {
        if (Caster == null)
            return false;

        if (Caster.SkillAct == null)
            return false;

        SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(SkillId);
        if (SkillDef == null)
            return false;

        // Only the hero goes through link resolution and CheckHeroSkill. Every other caster runs
        // the definition directly.
        if (Caster.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
            return ExecuteSkill_Hero(Caster, SkillDef);

        return ExecuteSkill(Caster, SkillDef);
    }

    /// <summary>
    /// Hands the definition straight to the caster's skill action with link id 0. None of the hero
    /// checks or link resolution run.
    /// </summary>
    public bool ExecuteInvokeSkill(CBaseObject Caster, ushort SkillId)
    {
        if (Caster == null)
            return false;

        if (Caster.SkillAct == null)
            return false;

        SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(SkillId);
        if (SkillDef == null)
            return false;

        return Caster.SkillAct.ExecuteInvokeSkill(SkillDef, 0);
    }

    protected bool ExecuteSkill(CBaseObject Caster, SSkillDEF? SkillDef)
    {
        if (Caster == null)
            return false;

        if (Caster.SkillAct == null)
            return false;

        if (SkillDef == null)
            return false;

        //유닛라이프타임
        if (Caster.Unit != null && Caster.Unit.LoadModelComplete == false)
            return true;

        // Reached only when the caster has no unit or its model has finished loading. A caster
        // whose model is still loading returns true above without the skill running, so the caller
        // sees success.
        Caster.SkillAct.ExecuteSkill(SkillDef.Value, 0);

        return true;
    }

    protected bool ExecuteSkill_Hero(CBaseObject Caster, SSkillDEF? SkillDef)
    {
        if (Caster == null)
            return false;

        if (Caster.SkillAct == null)
            return false;

        if (SkillDef == null)
            return false;

        // For a skill with a link id, the cast uses whatever skill the link's stored index points
        // at, not the requested one. The link id is still passed on to the skill action.
        ushort LinkId = SkillDef.Value.LinkId;
        if (LinkId > 0)
        {
            SkillDef = GetHeroLinkSkill(LinkId);//링크 스킬 찾아오기
            if (SkillDef == null)
                return false;
        }

        // The checks use the id of the resolved skill, so that skill itself must be in the learned
        // table and off cooldown.
        if (CheckHeroSkill(Caster, SkillDef.Value.Id, SkillDef) == false)
            return false;
        
        if (Caster.SkillAct.ExecuteSkill(SkillDef.Value, LinkId) == true)
            return true;

        return false;
    }

    /// <summary>
    /// Index 0 is used until UpdateHeroLinkSkill stores a position for the link id.
    /// </summary>
    public SSkillDEF? GetHeroLinkSkill(ushort LinkId)
    {
        if (LinkId > 0)
        {
            List<SLinkSkill> LinkSkills = Global.DataMgr.GetLinkSkillList(LinkId);
            if (LinkSkills != null)
            {
                ushort Link_Index = 0;
                if (m_HeroLinkSkillList.ContainsKey(LinkId) == true)
                {
                    Link_Index = m_HeroLinkSkillList[LinkId];
                }

                return Global.DataMgr.GetSkillDef(LinkSkills[Link_Index].SkillId);
            }
        }

        return null;
    }

    //다음 링크스킬
    public void UpdateHeroLinkSkill(ushort LinkId)
    {
        // A link id of 0, or one without a link list, leaves the stored positions unchanged.
        if (LinkId > 0)
        {
            List<SLinkSkill> LinkSkills = Global.DataMgr.GetLinkSkillList(LinkId);
            if (LinkSkills != null)
            {
                ushort Link_Index = 0;
                if (m_HeroLinkSkillList.ContainsKey(LinkId) == true)
                {
                    Link_Index = m_HeroLinkSkillList[LinkId];
                    Link_Index++;
                    // The index wraps so the link chain repeats. Example: 3 linked skills give the
                    // order 0, 1, 2, 0.
                    if (Link_Index >= LinkSkills.Count)
                    {
                        Link_Index = 0;
                    }
                    m_HeroLinkSkillList[LinkId] = Link_Index;
                }
                else
                {
                    // The first use was index 0, so the chain goes on at 1 (a single skill stays at 0).
                    m_HeroLinkSkillList.Add(LinkId, (ushort)(LinkSkills.Count > 1 ? 1 : 0));
                }
            }
        }
    }

    /// <summary>
    /// Checks run in this order, each failing with false: the hero's state allows the skill, the
    /// skill is learned, the weapon is equipped, MP is enough, the cooldown is over, and the target
    /// is usable. The target step comes last because it may change the caster's target, so that
    /// only happens for a cast that passed every other check.
    /// </summary>
    protected bool CheckHeroSkill(CBaseObject Caster, ushort SkillId, SSkillDEF? SkillDef)
    {
        if (Caster == null)
            return false;

        //상태체크
        if (Global.HERO.CheckStateSkill(SkillId) == false)
            return false;

        CSkill HeroSkill = Global.SkillMgr.GetHeroSkillLearnList(SkillId);
        if (HeroSkill == null) //없는 스킬
            return false;

        //무기체크
        if (Global.ItemMgr.IsEquipWeapon(Global.HERO, SkillDef.Value.Weapon) == false)
            return false;

        //마나체크
        if (SkillDef.Value.Mp > 0)
        {
            // Only an MP shortage shows a popup. All the other failures return silently.
            if (SkillDef.Value.Mp > Global.HERO.ObjectStatus.m_MP)
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((short)EERROR_CODE.NOTENOUGH_CHARACTERMP));
                return false;
            }
        }

        // The cooldown lasts while the deadline is at or after SystemTime. Example: a deadline of
        // 5000 blocks at 5000 and allows at 5001.
        if (HeroSkill.m_CoolTime >= CSyncTimer.g_Instance.SystemTime)//쿨타임 체크
            return false;

        //타겟체크
        if (CheckSkillTarget(Caster, SkillDef) == false)
            return false;

        return true;
    }

    public bool CheckSkillTarget(CBaseObject Caster, SSkillDEF? SkillDef)
    {
        if (Caster == null)
            return false;

        CBaseObject Target = Caster.GetTarget();
        // A dead target is cleared on the caster and in the local Target used below.
        if (Target != null && Target.ObjectState.IsDie == true)
        {
            Caster.SetTarget(null);
            Target = null;
        }

        //타겟을 지정햐야 하는 스킬과 일반스킬
        if ((SkillDef.Value.Target & (int)ETARGET_BIT.ETARGET_ALLY) != 0) //지정하고 아군 타입
        {
            if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
            {
                return true;
            }
            else
            {
                // Any target other than the hero is kept in FixedTarget and the hero becomes the
                // target, so an ally skill without a hero target lands on the hero.
                Caster.FixedTarget = Target;
                Caster.SetTarget(Global.HERO);
                return true;
            }
        }
		else if ((SkillDef.Value.Target & (int)ETARGET_BIT.ETARGET_ENEMY) != 0)//지정해야 하는 적 스킬
		{
            // An enemy skill accepts any live target that is not the hero, with no PvP check.
            // Otherwise a new target is searched.
            if (Target != null && Target.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            {
                return true;
            }
            else
            {
                return NextTargetSearch(Caster);
            }
		}
        else if (SkillDef.Value.Target == (int)ETARGET_BIT.ETARGET_NONE)//자동으로 잡을 녀석이 타겟인 경우
        {
            // Outside PvP maps only monsters are accepted. The current target is tried first, then
            // FixedTarget if RecoveryFixedTarget succeeds, then a search.
            if (Global.SceneMgr.IsPvpMap() == false)
            {
                if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) //몬스터
                {
                    return true;
                }
                else if (Caster.FixedTarget != null && Caster.FixedTarget.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER && Caster.RecoveryFixedTarget() == true)
                {
                    return true;
                }
                else
                {
                    return NextTargetSearch(Caster);
                }
            }else//inpvp
            {
                // On a PvP map, having no target or a hero target first tries to restore
                // FixedTarget, and a search runs only when that fails.
                if (Target == null || Target.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
                {
                    if (Caster.RecoveryFixedTarget() == false)
                    {
                        return NextTargetSearch(Caster);
                    }
                    return true;
                }

                // From here the target is a live non-hero object. Monsters are accepted in every
                // mode and characters are judged by the caster's PvP mode. Any other type breaks
                // out and ends in false.
                switch (Caster.ObjectState.PVPState)
                {
                    case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE://평화모드
                        {
                            if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) //몬스터
                            {
                                return true;
                            }
                            else if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER) //PC(STATE)
                            {
                                // In peace mode the target's own PvP mode decides, through
                                // CheckPvpState called without a guild id.
                                if (CheckPvpState(Caster.ObjectState.PVPState, Target) == true)
                                {
                                    return true;
                                }
                                else
                                {
                                    return NextTargetSearch(Caster);
                                }
                            }
                        }
                        break;
                    case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY://파티모드
                        {
                            if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) //몬스터
                            {
                                return true;
                            }
                            else if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER) //PC(STATE)
                            {
                                // Party mode accepts any character outside the hero's party.
                                if (Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) == false)
                                {
                                    return true;
                                }
                                else
                                {
                                    return NextTargetSearch(Caster);
                                }
                            }
                        }
                        break;
                    case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD://길드모드
                        {
                            if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) //몬스터
                            {
                                return true;
                            }
                            else if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER) //PC(STATE)
                            {
                                // A caster without a guild accepts every character. A caster with
                                // a guild accepts characters of other guilds.
                                if (Caster.ObjectIdentity.m_GuildId == 0)
                                {
                                    return true;
                                }
                                else if (Caster.ObjectIdentity.m_GuildId != 0 && Caster.ObjectIdentity.m_GuildId != Target.ObjectIdentity.m_GuildId)
                                {
                                    return true;
                                }
                                else
                                {
                                    return NextTargetSearch(Caster);
                                }
                            }
                        }
                        break;
                    case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM://팀모드
                        {
                            if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) //몬스터
                            {
                                return true;
                            }
                            else if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER) //PC(STATE)
                            {
                                // Team mode accepts any character outside the hero's team.
                                if (Global.PvpMgr.IsTeamMember(Target.ObjectIdentity.m_Idx) == false)
                                {
                                    return true;
                                }
                                else
                                {
                                    return NextTargetSearch(Caster);
                                }
                            }
                        }
                        break;
                    case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL: //전체모드
                        {
                            if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) //몬스터
                            {
                                return true;
                            }
                            else if (Target != null && Target.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER) //PC(STATE)
                            {
                                // Free-for-all accepts every character.
                                return true;
                            }
                        }
                        break;
                }
            }
        }
        // Reached for target bits that match none of ally, enemy or none. Also reached for an
        // object type with no branch in the PvP switch.
        return false;
    }

    /// <summary>
    /// Every mode except free-for-all searches for players through the PvP filter first and falls
    /// back to monsters. Peace mode outside PvP maps searches monsters only. It returns true when a
    /// search sets a target.
    /// </summary>
    public bool NextTargetSearch(CBaseObject Caster)
    {
        switch (Caster.ObjectState.PVPState)
        {
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE://평화모드
                {
                    // On a PvP map, peace mode looks for players first and returns true when that
                    // player search sets a target.
                    if (Global.SceneMgr.IsPvpMap())
                    {
                        if (Global.SkillMgr.NextTargetUserSearch(Caster, Caster.ObjectState.PVPState, Caster.ObjectIdentity.m_GuildId) == false)
                        {
                            return Global.SkillMgr.NextTargetSearch(Caster, EOBJECT_TYPE.OBJECT_MONSTER);
                        }
                    }
                    else
                    {
                        return Global.SkillMgr.NextTargetSearch(Caster, EOBJECT_TYPE.OBJECT_MONSTER);
                    }
                }
                return true;
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY://파티모드
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD://길드모드
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM://팀모드
                {
                    if (Global.SkillMgr.NextTargetUserSearch(Caster, Caster.ObjectState.PVPState, Caster.ObjectIdentity.m_GuildId) == false)
                    {
                        return Global.SkillMgr.NextTargetSearch(Caster, EOBJECT_TYPE.OBJECT_MONSTER);
                    }
                }
                return true;
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL: //전체모드
                {
                    if (Global.SkillMgr.NextTargetSearch(Caster, EOBJECT_TYPE.OBJECT_CHARACTER) == false)
                    {
                        return Global.SkillMgr.NextTargetSearch(Caster, EOBJECT_TYPE.OBJECT_MONSTER);
                    }
                }
                return true;
        }
        // A PvP state outside these five cases finds nothing.
        return false;
    }

    /// <summary>
    /// Makes the nearest live object of ObjType within 20 units that is not already the target into
    /// the caster's target. Repeated calls that see the same number of nearby colliders step
    /// through the sorted list, so each call moves on to the next object.
    /// </summary>
    public bool NextTargetSearch(CBaseObject Caster, EOBJECT_TYPE ObjType)
    {
        float fRadius = 20.0f;
        int nVisibleMask = 0;

        switch (ObjType)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
                nVisibleMask = GlobalValue.MaskHero;
                break;
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                nVisibleMask = GlobalValue.MaskUnit;
                break;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                nVisibleMask = GlobalValue.MaskMonster;
                break;
            case EOBJECT_TYPE.OBJECT_NPC:
                nVisibleMask = GlobalValue.MaskNpc;
                break;
            default:
                // Any other type searches all four layers. The type check below still requires an
                // exact match, so nothing of another type is picked.
                nVisibleMask |= GlobalValue.MaskMonster;
                nVisibleMask |= GlobalValue.MaskNpc;
                nVisibleMask |= GlobalValue.MaskHero;
                nVisibleMask |= GlobalValue.MaskUnit;
                break;
        }
    
        //타겟 탐색
        Collider[] NearbyObjects = Physics.OverlapSphere(Caster.Unit.ModelTransform.position, fRadius, nVisibleMask);

        // m_CompareTarget must be set before the sort because CompareCollider measures every
        // distance from it.
        m_CompareTarget = Caster;
        if (NearbyObjects.Length > 0)
            Array.Sort(NearbyObjects, CompareCollider);// 소팅해서 목록 만들기
        else
            return false;

        m_CompareTarget = null;
        // A changed collider count is taken as a new list and restarts at index 0. An unchanged
        // count moves one step further and wraps. Example: 4 colliders and a stored index of 3
        // give index 0.
        if (Caster.m_TargetCount != NearbyObjects.Length)
        {
            Caster.m_TargetCount = NearbyObjects.Length;
            Caster.m_TargetIndex = 0;
        }
        else//이전 목록에 인덱스로 다음 거 찾기
        {
            Caster.m_TargetIndex++;
            if (Caster.m_TargetIndex >= NearbyObjects.Length)
            {
                Caster.m_TargetIndex = 0;
            }
        }

        // The scan runs from the stored index to the end without wrapping. Objects before that
        // index are not tried in this call, so the result can be false even when a match exists.
        for (int i = Caster.m_TargetIndex; i < NearbyObjects.Length; i++)
        {
            CBaseModelControl MonsterModelControl = NearbyObjects[i].gameObject.GetComponent<CBaseModelControl>();
            if (MonsterModelControl == null || MonsterModelControl.BaseObject == null)
                continue;

            if (MonsterModelControl.BaseObject.ObjectState.IsDie == false) //생존
            {
                if (MonsterModelControl.BaseObject.GetObjectType() == ObjType)//로직타입이 우리가 찾는 것과 같다.
                {  
                    // The current target is skipped, so a successful search always moves to a
                    // different object.
                    if (Caster.GetTarget() != MonsterModelControl.BaseObject)//타겟이 아니면
                    {
                        Caster.SetTarget(MonsterModelControl.BaseObject);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same cycling search, restricted to the character layer. It also skips any character that
    /// CheckPvpState rejects for the given mode and guild id. It shares m_TargetCount and
    /// m_TargetIndex on the caster with NextTargetSearch, so alternating the two moves one shared
    /// index.
    /// </summary>
    public bool NextTargetUserSearch(CBaseObject Caster, EOBJECT_PVPSTATE pvpstate, ulong GuildID)
    {
        float fRadius = 20.0f;
        int nVisibleMask = GlobalValue.MaskUnit;

        //타겟 탐색
        Collider[] NearbyObjects = Physics.OverlapSphere(Caster.Unit.ModelTransform.position, fRadius, nVisibleMask);

        m_CompareTarget = Caster;
        if (NearbyObjects.Length > 0)
            Array.Sort(NearbyObjects, CompareCollider);// 소팅해서 목록 만들기
        else
            return false;

        m_CompareTarget = null;
        if (Caster.m_TargetCount != NearbyObjects.Length)
        {
            Caster.m_TargetCount = NearbyObjects.Length;
            Caster.m_TargetIndex = 0;
        }
        else//이전 목록에 인덱스로 다음 거 찾기
        {
            Caster.m_TargetIndex++;
            if (Caster.m_TargetIndex >= NearbyObjects.Length)
            {
                Caster.m_TargetIndex = 0;
            }
        }

        for (int i = Caster.m_TargetIndex; i < NearbyObjects.Length; i++)
        {
            CBaseModelControl MonsterModelControl = NearbyObjects[i].gameObject.GetComponent<CBaseModelControl>();
            if (MonsterModelControl == null || MonsterModelControl.BaseObject == null)
                continue;

            if (MonsterModelControl.BaseObject.ObjectState.IsDie == false) //생존
            {
                if (MonsterModelControl.BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER)//로직타입이 우리가 찾는 것과 같다.
                {
                    if (Caster.GetTarget() != MonsterModelControl.BaseObject)//타겟이 아니면
                    {
                        // A rejected character is passed over and the scan goes on to the next
                        // collider.
                        if (CheckPvpState(pvpstate, MonsterModelControl.BaseObject, GuildID) == false)
                        {
                            continue;
                        }

                        Caster.SetTarget(MonsterModelControl.BaseObject);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when the target must not be attacked under PvpState, and true otherwise. A
    /// mode not listed falls through to true.
    /// </summary>
    public bool CheckPvpState(EOBJECT_PVPSTATE PvpState, CBaseObject Target, ulong GuildID = 0)
    {
        switch (PvpState)
        {
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE://평화모드
                {
                    // In peace mode the target's mode decides. A peaceful target is never
                    // attackable. A target in party, guild or team mode is spared only if it is in
                    // the hero's party, in the same guild, or in the hero's team.
                    switch (Target.ObjectState.PVPState)
                    {
                        case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE://평화모드
                            {
                                return false;
                            }
                        case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY://파티모드
                            {
                                if (Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) == true)
                                {
                                    return false;
                                }
                            }
                            break;
                        case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD://길드모드
                            {
                                // A GuildID of 0, the default, never matches, so a caller that
                                // passes no guild id excludes no one in the guild cases.
                                if (GuildID != 0 && GuildID == Target.ObjectIdentity.m_GuildId)
                                {
                                    return false;
                                }
                            }
                            break;
                        case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM://팀모드
                            {
                                if (Global.PvpMgr.IsTeamMember(Target.ObjectIdentity.m_Idx) == true)
                                {
                                    return false;
                                }
                            }
                            break;
                    }
                }
                break;
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY://파티모드
                {
                    if (Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) == true)
                    {
                        return false;
                    }
                }
                break;
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD://길드모드
                {
                    if (GuildID != 0 && GuildID == Target.ObjectIdentity.m_GuildId)
                    {
                        return false;
                    }
                }
                break;
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM://팀모드
                {
                    if (Global.PvpMgr.IsTeamMember(Target.ObjectIdentity.m_Idx) == true)
                    {
                        return false;
                    }
                }
                break;
            case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL: //전체모드
                {
                   return true;
                }
        }

        return true;
    }

    /// <summary>
    /// Sorts colliders nearest first by the squared distance from m_CompareTarget minus twice the
    /// object's radius. Example: a squared distance of 9 with radius 0.5 gives 8, which sorts
    /// before a squared distance of 10 with radius 0.5, which gives 9.
    /// </summary>
    private int CompareCollider(Collider x, Collider y)
    {
        CBaseModelControl XModelControl = x.gameObject.GetComponent<CBaseModelControl>();
        CBaseModelControl YModelControl = y.gameObject.GetComponent<CBaseModelControl>();

        // A pair where either side lacks a model control or a base object returns 1.
        if (XModelControl == null || YModelControl == null)
            return 1;

        if (XModelControl.BaseObject == null || YModelControl.BaseObject == null)
            return 1;

        float Cx = (m_CompareTarget.Unit.ModelTransform.position - XModelControl.ModelTransform.position).sqrMagnitude - (XModelControl.BaseObject.ObjectRadius() * 2.0f);
        float Cy = (m_CompareTarget.Unit.ModelTransform.position - YModelControl.ModelTransform.position).sqrMagnitude - (YModelControl.BaseObject.ObjectRadius() * 2.0f);

        if (Cx > Cy)
            return 1;
        else if (Cx == Cy)
            return 0;

        return -1;
    }
    
    //동기화---------------------------------------------------------------------------------------------------------------------동기화

    //패킷
    public bool Net_SynCharacterUseSKill(PacketDef.ANS_CHARACTERUSESKILL Data, PacketDataDef.TARGET_INFO[] TargetInfo)
    {
        // Only characters are looked up. An unknown id skips every step and still returns true.
        CBaseObject Caster = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
        if (Caster != null)
        {
            // A position of (0, 0) means no move. Otherwise the caster is sent toward (PosX, 0,
            // PosY) on the packet's navigation cell, with an empty arrival callback.
            if(Data.PosX != 0 || Data.PosY != 0)
            {
                if(Caster.Unit != null)
                {
                    Vector3 TargetPos = new Vector3(Data.PosX, 0, Data.PosY);
                    CNaviCell TargetNaviCell = Caster.Unit.GetCell(Data.CellIdx);
                    Caster.Unit.MoveToPosition(TargetPos, TargetNaviCell, (isArrived) => { 
                    });
                }
            }

            if(TargetInfo != null)
            {
                // Only the first target id that resolves to an object becomes the caster's target.
                // Later ids are ignored.
                for(int i = 0; i < TargetInfo.Length; i++)
                {
                    CBaseObject TargetObject = Global.ObjectMgr.GetObject(((EOBJECT_TYPE)TargetInfo[i].Type), TargetInfo[i].Id);
                    if(TargetObject != null)
                    {
                        Caster.SetTarget(TargetObject);
                        break;
                    }
                }
            }

            // The skill runs only when the position from GetMoveWorldPos, read after the move
            // request, lies inside the PC rectangle. A caster outside it only gets the move and
            // the target update.
            if (Caster.Unit != null) //PC쪽에 있는지
            {
                Vector3 TargetPos = Caster.Unit.GetMoveWorldPos();
                if (Global.ObjectMgr.GetPCRect().ContainsFromSkill(TargetPos.x, TargetPos.z))
                {
                    Global.SkillMgr.ExecuteSkill(Caster, Data.SkillId);
                }
            }
           
        }

        return true;
    }

    //몬스터 스킬 사용
    public bool Net_SynMonsterUseSKill(PacketDef.SYN_MONSTERUSESKILL Data, PacketDataDef.TARGET_INFO[] TargetInfo)
    {
        // Same steps as the character packet, for a monster caster. The packet's skill id is cast
        // to ushort before the lookup.
        CBaseObject Caster = Global.ObjectMgr.GetObject(global::EOBJECT_TYPE.OBJECT_MONSTER, Data.Id);
        if (Caster != null)
        {
            if (Data.PosX != 0 || Data.PosY != 0)
            {
                if (Caster.Unit != null)
                {
                    Vector3 TargetPos = new Vector3(Data.PosX, 0, Data.PosY);
                    CNaviCell TargetNaviCell = Caster.Unit.GetCell(Data.CellIdx);
                    Caster.Unit.MoveToPosition(TargetPos, TargetNaviCell, (isArrived) => {
                    });
                }
            }

            if (TargetInfo != null)
            {
                for (int i = 0; i < TargetInfo.Length; i++)
                {
                    CBaseObject TargetObject = Global.ObjectMgr.GetObject(((EOBJECT_TYPE)TargetInfo[i].Type), TargetInfo[i].Id);
                    if (TargetObject != null)
                    {
                        Caster.SetTarget(TargetObject);
                        break;
                    }
                }
            }

            if (Caster.Unit != null) //PC쪽에 있는지
            {
                Vector3 TargetPos = Caster.Unit.GetMoveWorldPos();
                if (Global.ObjectMgr.GetPCRect().ContainsFromSkill(TargetPos.x, TargetPos.z))
                {
                    Global.SkillMgr.ExecuteSkill(Caster, (ushort)Data.SkillId);
                }
            }

        }

        return true;

    }

    //체력변화
    public bool Net_SynCharacterHp(PacketDef.SYN_CHARACTERHP Data)
    {
        CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
        if (Obj != null)
        {
            // The old HP is kept to size the gain text. Example: a change from 100 to 130 appends
            // 30 after the interface text. A drop or no change shows nothing.
            int nTempHp = Obj.ObjectStatus.m_HP;
            Obj.ObjectStatus.m_HP = Data.CurHp;
            Obj.ObjectStatus.m_MaxHP = Data.MaxHp;

            if (Data.CurHp > nTempHp)
            {
                m_StringBuilder.Clear();
                m_StringBuilder.Append(Global.DataMgr.GetInterFaceText(70));
                m_StringBuilder.Append(Data.CurHp - nTempHp);

                // The gain text appears only with the EffectDamage option on, and only over the
                // hero or over a party member that has a unit.
                if (Global.GameMgr.m_Option.EffectDamage) //게임 옵션
                {
                    if (Data.Id == Global.HERO.GetId()) //논타겟
                    {
                        Global.HERO.Unit.NameCard.DamageText(m_StringBuilder.ToString(), (ENAME_CARD_COLOR_TYPE.DamageOrHP));
                    }
                    else if (Global.PartyMgr.IsParty)//파티맴버
                    {
                        if (Global.PartyMgr.IsPartyMember(Obj.ObjectIdentity.m_Idx) && Obj.Unit != null)
                        {
                            Obj.Unit.NameCard.DamageText(m_StringBuilder.ToString(), (ENAME_CARD_COLOR_TYPE.DamageOrHP));
                        }
                    }
                }

            }

        }

        return true;
    }

    //마나변화
    public bool Net_SynCharacterMp(PacketDef.SYN_CHARACTERMP Data)
    {
        CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
        if (Obj != null)
        {
            // Mirrors the HP handler, using interface text 72 and the MP color.
            int nTempMp = Obj.ObjectStatus.m_MP;
            Obj.ObjectStatus.m_MP = Data.CurMp;
            Obj.ObjectStatus.m_MaxMP = Data.MaxMp;

            if (Data.CurMp > nTempMp)
            {
                m_StringBuilder.Clear();
                m_StringBuilder.Append(Global.DataMgr.GetInterFaceText(72));
                m_StringBuilder.Append(Data.CurMp - nTempMp);

                if (Global.GameMgr.m_Option.EffectDamage) //게임 옵션
                {
                    if (Data.Id == Global.HERO.GetId()) //논타겟
                    {
                        Global.HERO.Unit.NameCard.DamageText(m_StringBuilder.ToString(), (ENAME_CARD_COLOR_TYPE.MP));
                    }
                    else if (Global.PartyMgr.IsParty)//파티맴버
                    {
                        if (Global.PartyMgr.IsPartyMember(Obj.ObjectIdentity.m_Idx) && Obj.Unit != null)
                        {
                            Obj.Unit.NameCard.DamageText(m_StringBuilder.ToString(), (ENAME_CARD_COLOR_TYPE.MP));
                        }
                    }
                }
            }
        }

        return true;
    }

    //피격 처리
    public bool Net_SynCharacterDamage(PacketDef.SYN_CHARACTERDAMAGE Data)
    {
        // The low seven bits of Rtn give the attack result, so 0x85 gives 5. UpdateHp still
        // receives the full Rtn.
        EATTACK_RESULT AttackResult = (EATTACK_RESULT)(Data.Rtn & 0x7F);

        //Target
        CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.TargetId);
        if (Target != null)
        {
            // Zero damage skips the HP update, the hit effects and the HIDING removal. The damage
            // text, the death check and the attacker handling below still run.
            if (Data.Damage != 0)
            {
                Target.UpdateHp(Data.Damage, Data.Rtn);

                if (AttackResult != EATTACK_RESULT.ATTACK_MISS) //피해량이 0이고 회피가 아닐 때만
                {
                    // 통타게팅 안되는
                    bool bTargeting = true;
                    SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(Data.SkillId);
                    if (SkillDef != null)
                    {
                        if ((SkillDef.Value.Attrib & (int)ESKILL_ATTRIB.NON_TARGETING) != 0)
                        {
                            bTargeting = false;
                        }
                    }

                    // With EffectOtherUser off, a hit from anyone but the hero neither shakes the
                    // camera nor shows the hit effect.
                    if (Global.GameMgr.m_Option.EffectOtherUser == false && Global.HERO != null)
                    {
                        if (Global.HERO.ObjectIdentity.m_Id != Data.Id)
                        {
                            bTargeting = false;
                        }
                    }

                    // hitting is set only for a target that has a unit inside the PC rectangle.
                    // The hit animation needs only hitting, while the camera shake and hit effect
                    // also need bTargeting.
                    bool hitting = false;
                    if (Target.Unit != null) //있으면 PC만
                    {
                        Vector3 TargetPos = Target.Unit.GetMoveWorldPos();
                        PCRect PCRect = Global.ObjectMgr.GetPCRect();
                        if (PCRect.ContainsFromSkill(TargetPos.x, TargetPos.z))// PC타겟
                        {
                            hitting = true;
                        }
                    }

                    if (bTargeting && hitting)
                    {
                        // A critical shakes the camera and sets the hit effect with true. Any
                        // other result uses false.
                        if (AttackResult == EATTACK_RESULT.ATTACK_CRITICAL)//치명타
                        {
                            CommonValue.g_DollyCam.SetDollyCameraRotationEffect(CommonValue.g_DollyCam.m_ShakingValue, true);
                            Target.SetHitEffect(true);
                        }
                        else
                        {
                            CommonValue.g_DollyCam.SetDollyCameraRotationEffect(CommonValue.g_DollyCam.m_ShakingValue, false);
                            Target.SetHitEffect(false);
                        }
                    }

                    if (hitting)//안보이는 대상 타격 연출 취소
                        Target.PlayHitAnimation();
                }

                // After nonzero damage, any HIDING influence on the target is removed, whatever
                // the result.
                Global.InfluenceMgr.DeletebyAttrib(EINFLUENCE_ATTRIB.HIDING, Target);

            }

            if (Global.GameMgr.m_Option.EffectDamage)
            {
                // For a character attacker, text shows when the hero attacks or is hit, or when a
                // party member attacks or is hit. A party attacker hitting a party member shows
                // both texts.
                if (Data.Type == (int)EOBJECT_TYPE.OBJECT_CHARACTER)
                {//내가 공격자일 때 or 내가 타겟일 때
                    if (Data.Id == Global.HERO.GetId())
                    {
                        ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, true);
                    }
                    else if (Data.TargetId == Global.HERO.GetId())
                    {
                        ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, false);
                    }
                    else if (Global.PartyMgr.IsParty)//파티맴버에 대해서
                    {
                        CBaseObject Attacker = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
                        if (Attacker != null && Global.PartyMgr.IsPartyMember(Attacker.ObjectIdentity.m_Idx) == true) //파티원이고
                        {
                            ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, true);
                        }
                        if (Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) == true)
                        {
                            ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, false);
                        }
                    }
                }
                else//몬스터는 타겟만 나온다.
                {//내가 타겟일 때
                    // For other attackers, text shows only when the hero or a party member is the
                    // target.
                    if (Data.TargetId == Global.HERO.GetId())
                    {
                        ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, false);
                    }
                    else if (Global.PartyMgr.IsParty)
                    {//파티맴버에 대해서
                        if(Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) == true) //파티원이고
                        {
                            ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, false);
                        }
                    }
                }
            }

            // A dead state calls Die and removes any DRAIN influence on the target.
            EOBJECT_STATE TargetState = (EOBJECT_STATE)Data.TargetState;
            if (TargetState == EOBJECT_STATE.EOBJECT_STATE_DIE)
            {
                Target.Die();
                Global.InfluenceMgr.DeletebyAttrib(EINFLUENCE_ATTRIB.DRAIN, Target);
            }
        }


        //Attacker
        CBaseObject Attacker1 = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
        // The attacker is looked up separately, so its result is handled even when the target is
        // unknown. Only attackers inside the PC rectangle reach ShowAttackResult.
        if (Attacker1 != null)
        {
            if (Attacker1.Unit != null)
            {
                Vector3 TargetPos = Attacker1.Unit.GetMoveWorldPos();
                if (Global.ObjectMgr.GetPCRect().ContainsFromSkill(TargetPos.x, TargetPos.z))// PC타겟
                {
                    ShowAttackResult(Attacker1, Data.Damage, AttackResult);
                }
            }
        }


        //PVP 
        if (Data.TargetId == Global.HERO.GetId())//널값 체크 안함
        {
            // When a character hits the hero on a PvP map, the hero targets that attacker if the
            // attacker is alive, the hero has no target or a monster target, and CheckPvpState
            // allows the attack.
            if (Global.SceneMgr.IsPvpMap() == true && Data.Type == (int)EOBJECT_TYPE.OBJECT_CHARACTER)
            {
                CBaseObject TargetHotList = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
                if (TargetHotList != null)
                {
                    if (TargetHotList.ObjectState.IsDie == false)
                    {
                        CBaseObject HeroTarget = Global.HERO.GetTarget();
                        if (HeroTarget == null || HeroTarget.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER)
                        {
                            //줄수 있는 상태인가
                            if (Global.SkillMgr.CheckPvpState(Global.HERO.ObjectState.PVPState, TargetHotList, Global.HERO.ObjectIdentity.m_GuildId)
                                == true)
                            {
                                Global.HERO.SetTarget(TargetHotList);
                            }
                        }
                    }
                }
            }
        }

        return true;
    }

    //몬스터 HP 변화
    public bool Net_SynMonsterHp(PacketDef.SYN_MONSTERHP Data)
    {
        // A monster's HP gain uses interface text 72 and shows over the monster whatever the
        // EffectDamage option is.
        CBaseObject Obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id);
        if (Obj != null)
        {
            int nTempHp = Obj.ObjectStatus.m_HP;
            Obj.ObjectStatus.m_HP = Data.CurHp;
            Obj.ObjectStatus.m_MaxHP = Data.MaxHp;

            if (Data.CurHp > nTempHp)
            {
                m_StringBuilder.Clear();
                m_StringBuilder.Append(Global.DataMgr.GetInterFaceText(72));
                m_StringBuilder.Append(Data.CurHp - nTempHp);

                if (Obj.Unit != null)
                {
                    Obj.Unit.NameCard.DamageText(m_StringBuilder.ToString(), (ENAME_CARD_COLOR_TYPE.DamageOrHP));
                }
            }
        }

        return true;
    }

    //몬스터 피격
    public bool Net_SynMonsterDamage(PacketDef.SYN_MONSTERDAMAGE Data)
    {
        EATTACK_RESULT AttackResult = (EATTACK_RESULT)(Data.Rtn & 0x7F);

        // bSkill records that the hurt sound already played in the hero-attacker branch, so the
        // fallback below does not play it a second time.
        bool bSkill = false;

        //Target
        CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.TargetId);
        if (Target != null)
        {
            if (Data.Damage != 0)
            {
                Target.UpdateHp(Data.Damage, Data.Rtn);

                if (AttackResult != EATTACK_RESULT.ATTACK_MISS) //피해량이 0이고 회피가 아닐 때만
                {
                    // 통타게팅 안되는
                    bool bTargeting = true;
                    SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(Data.SkillId);
                    if (SkillDef != null)
                    {
                        if ((SkillDef.Value.Attrib & (int)ESKILL_ATTRIB.NON_TARGETING) != 0)
                        {
                            bTargeting = false;
                        }
                    }

                    if (Global.GameMgr.m_Option.EffectOtherUser == false && Global.HERO != null)
                    {
                        if (Global.HERO.ObjectIdentity.m_Id != Data.Id)
                        {
                            bTargeting = false;
                        }
                    }

                    // The monster plays its hit animation only inside the PC rectangle. bTargeting
                    // is passed into the animation call instead of gating it.
                    if (Target.Unit != null) //있으면 PC만
                    {
                        Vector3 TargetPos = Target.Unit.GetMoveWorldPos();
                        PCRect PCRect = Global.ObjectMgr.GetPCRect();
                        if (PCRect.ContainsFromSkill(TargetPos.x, TargetPos.z))// PC타겟
                        {
                            if (AttackResult == EATTACK_RESULT.ATTACK_CRITICAL)//치명타
                            {
                                CommonValue.g_DollyCam.SetDollyCameraRotationEffect(CommonValue.g_DollyCam.m_ShakingValue, true);
                                Target.PlayMonsterHitAnimation(true, bTargeting);
                                
                            }
                            else
                            {
                                CommonValue.g_DollyCam.SetDollyCameraRotationEffect(CommonValue.g_DollyCam.m_ShakingValue, false);
                                Target.PlayMonsterHitAnimation(false, bTargeting);
                            }
                        }
                    }
           
                }

                Global.InfluenceMgr.DeletebyAttrib(EINFLUENCE_ATTRIB.HIDING, Target);
            }

            // Only character attackers get text: the hero's own hit, or a party member's hit.
            if (Global.GameMgr.m_Option.EffectDamage && Data.Type == (int)EOBJECT_TYPE.OBJECT_CHARACTER) //몬스터에서 온 건 불필요
            {//내가 공격자일 때
                if (Data.Id == Global.HERO.GetId())
                {
                    ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, true);

                    bSkill = true;

                    //몬스터 피격사운드
                    CMonster MonsterData = ((CMonster)Target);
                    if (MonsterData.m_MonsterDef.Value.HurtSoundId != 0)
                    {
                        SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(Data.SkillId);
                        if (SkillDef != null)
                        {
                            // For the hero's hit, a skill whose scope is not NON_COMBAT plays the
                            // hurt sound through PlaySFXFromSkill with 1.0f. A NON_COMBAT skill or
                            // an unknown skill id uses PlaySFX instead.
                            if (SkillDef.Value.Scope != (int)ESKILL_SCOPE.NON_COMBAT)
                            {
                                Global.SoundAction.PlaySFXFromSkill(MonsterData.m_MonsterDef.Value.HurtSoundId, 1.0f);
                            }
                            else //NPC 호출
                            {
                                Global.SoundAction.PlaySFX(MonsterData.m_MonsterDef.Value.HurtSoundId, false);
                            }
                        }
                        else
                        {
                            Global.SoundAction.PlaySFX(MonsterData.m_MonsterDef.Value.HurtSoundId, false);
                        }
                    }
                }
                else if(Global.PartyMgr.IsParty)
                {//파티맴버에 대해서
                    CBaseObject Attacker = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
                    if (Attacker != null && Global.PartyMgr.IsPartyMember(Attacker.ObjectIdentity.m_Idx)== true) //파티원이고
                    {
                        ShowAttackResultTargetGradient(Target, Data.Damage, AttackResult, true);
                    }
                }
            }

            //타겟 피격 사운드
            if(bSkill == false)
            {
                // Every other hit plays the plain hurt sound when the monster has one, including
                // the hero's own hit when EffectDamage is off.
                CMonster MonsterData = ((CMonster)Target);
                if (MonsterData.m_MonsterDef.Value.HurtSoundId != 0)
                {
                    Global.SoundAction.PlaySFX(MonsterData.m_MonsterDef.Value.HurtSoundId, false);
                }
            }

            EOBJECT_STATE TargetState = (EOBJECT_STATE)Data.TargetState;
            if (TargetState == EOBJECT_STATE.EOBJECT_STATE_DIE)
            {
                Target.Die();
                Global.InfluenceMgr.DeletebyAttrib(EINFLUENCE_ATTRIB.DRAIN, Target);
            }
        }


        //Attacker
        CBaseObject Attacker1 = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Data.Id);
        if (Attacker1 != null)
        {
            if (Attacker1.Unit != null)
            {
                Vector3 TargetPos = Attacker1.Unit.GetMoveWorldPos();
                if (Global.ObjectMgr.GetPCRect().ContainsFromSkill(TargetPos.x, TargetPos.z))// PC타겟
                {
                    ShowAttackResult(Attacker1, Data.Damage, AttackResult);
                }
            }
        }

        return true;
    }

    public void ShowAttackResult(CBaseObject Object, int Damage, EATTACK_RESULT Result)
    {
        if (Object == null || Object.Unit == null)  // 해당 유닛이 있으면 PC 위치 안에 있을 수 밖에 없다.
            return;
        switch (Result)
        {
            case EATTACK_RESULT.ATTACK_BLOCK:
                {
                }
                break;
            case EATTACK_RESULT.ATTACK_SUCCESS: //전부 보여줌
                {
                }
                break;
            case EATTACK_RESULT.EAR_ABSORB:
                {
                    if (Damage != 0)
                    {
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Picks an interface text base and a color value, then shows one text over the target. The
    /// text base is 60 for the hero's attack and 50 otherwise. The color base is 0 when it is not
    /// the hero's attack; otherwise it is 11 for a critical and 5 for any other result.
    /// </summary>
    public void ShowAttackResultTargetGradient(CBaseObject Target, int Damage, EATTACK_RESULT Result, bool bHeroAttack)
    {
        if (Target == null || Target.Unit == null)
            return;

        uint unWindowUniqueCode = 0;
        if (bHeroAttack == true)
        {
            unWindowUniqueCode = 60;
        }
        else
        {
            unWindowUniqueCode = 50;
        }

        int nValue = 0;
        if (Result == EATTACK_RESULT.ATTACK_CRITICAL)//해일월참, 정령의 분노시 
        {
            if (bHeroAttack == false)//몬스터 값
            {
                nValue = 0; //기본 데미지
            }
            else//네임 카드 값
            {
                nValue = 11;//공격 데미지
            }
        }
        else
        {
            if (bHeroAttack == false)
            {
                nValue = 0; //기본 데미지
            }
            else
            {
                nValue = 5;//공격 데미지
            }
        }

        // Example: the hero's successful hit of 120 shows text 62 followed by 120, with color 6. A
        // block by anyone else shows text 51 alone, with color 0. Results outside the six cases
        // show nothing.
        m_StringBuilder.Clear();
        switch (Result)
        {
            case EATTACK_RESULT.ATTACK_BLOCK:
                {
                    m_StringBuilder.Append(Global.DataMgr.GetInterFaceText(unWindowUniqueCode + 1));
                    Target.Unit.NameCard.DamageText(m_StringBuilder.ToString(), nValue);
                }
                break;
            case EATTACK_RESULT.ATTACK_SUCCESS: //전부 보여줌
                {
                    m_StringBuilder.Append(Global.DataMgr.GetInterFaceText(unWindowUniqueCode + 2));
                    // A success with zero damage shows the text without a number.
                    if (Damage != 0)
                    {
                        m_StringBuilder.Append(Damage);
                    }
                    Target.Unit.NameCard.DamageText(m_StringBuilder.ToString(), nValue + 1);
                }
                break;
            case EATTACK_RESULT.ATTACK_CRITICAL:
                {
                    // A critical shows only the number, in the base color, and shows nothing at
                    // zero.
                    if (Damage != 0)//치명타
                    {
                        m_StringBuilder.Append(Damage);
                        Target.Unit.NameCard.DamageText(m_StringBuilder.ToString(), nValue);
                    }
                }
                break;
            case EATTACK_RESULT.EAR_ABSORB: //흡수
                {
                    if (Damage != 0)
                    {
                        m_StringBuilder.Append(Global.DataMgr.GetInterFaceText(unWindowUniqueCode + 3));
                        m_StringBuilder.Append(Damage);
                        Target.Unit.NameCard.DamageText(m_StringBuilder.ToString(), nValue + 2);
                    }
                }
                break;
            case EATTACK_RESULT.EAR_RESTORE: //힐
                {
                    if (Damage != 0)
                    {
                        // Restore values are negated before they are shown, so -40 is shown as 40.
                        Damage = -1 * Damage;
                        m_StringBuilder.Append(Damage);
                        Target.Unit.NameCard.DamageText(m_StringBuilder.ToString(), nValue + 3);
                    }
                }
                break;
            case EATTACK_RESULT.ATTACK_REFLECT: //반사
                {
                    if (Damage != 0)
                    {
                        // A reflect shows only the number, with the color base plus 4.
                        m_StringBuilder.Append(Damage);
                        Target.Unit.NameCard.DamageText(m_StringBuilder.ToString(), nValue + 4);
                    }
                }
                break;
        }
    }
}
