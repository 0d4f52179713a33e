/*
 * Runs the bottom HUD: the joystick or touch targeting layout, the skill and quick-item slots, the
 * transform button with its TP gauge and duration countdown, the auto-hunt and auto-move labels, a
 * low-potion alarm, the attendance button and a clock/network label. OnActive rebuilds all of
 * these from game state each time the window is shown. Update polls the hero every frame for TP
 * and auto flags. SetTransform, OnActive and Coroutine_CoolTime share the transform timing through
 * m_TransformLifeTime and m_CoolStartTime. Coroutines are started and stopped by name, and the
 * cooldown and clock coroutines are always stopped before they are restarted.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
// <summary>
// 가장 하단 UI 화면 관리
// 무공스킬, 퀵 아이템, 조이스틱,변신판 UI표시
// </summary>
public class CBottomWindow : CWindow
{
    /// <summary>
    /// Handed to Global.InputMgr in InitWindow. In touch mode it is hidden, and its local position
    /// is reused for the targeting button.
    /// </summary>
    public UIJoystick m_UIJoystick;
    /// <summary>
    /// Overlay that LockMoveStop shows while the hero's state forbids movement.
    /// </summary>
    public GameObject m_JoyStickLock;
    /// <summary>
    /// Shown and hidden together with the m_AutoHunting label by Update.
    /// </summary>
    public UISprite m_AutoHuntingHighlight;

    #region 무공 스킬
    public UILabel      m_AutoHunting;
    public UILabel      m_AutoMove;
    /// <summary>
    /// InitWindow tags index 0 with EQUICK_SLOT_ITEM1 and index 1 with ITEM2. Index 0 is the slot
    /// that the potion alarm watches.
    /// </summary>
    public CQuickItemIcon2D[]   m_QuickItemIcon;
    /// <summary>
    /// Lock overlays for the two quick slots. LockQuickSlot only touches indexes 0 and 1.
    /// </summary>
    public GameObject[]         m_QuilckSlotLock;
    /// <summary>
    /// Parallel to m_SkillIcon: spinner i is lit to mark skill icon i as the user's chosen skill
    /// during auto hunting.
    /// </summary>
    public TweenRotation[]      m_TweenRotation;
    public CSkillIcon[]         m_SkillIcon;
    #endregion

    #region 변신
    public GameObject   m_Transform;
    public GameObject   m_TransformLock;
    public UIButton     m_TransformBtn;
    /// <summary>
    /// TP gauge sprites. UpdateTP fills every one of them with the same ratio, index 0 decides when
    /// the gauge counts as full, and index 1 is hidden once it is full.
    /// </summary>
    public UISprite[]   m_TransformFill;
    /// <summary>
    /// Radial countdown of the active transform, drained from 1 to 0 by Coroutine_CoolTime.
    /// </summary>
    public UISprite     m_TransformCoolTime;
    public UISprite     m_TransformActive;
    /// <summary>
    /// Up to two transform skills. Entry i of m_TransformSkillRotation marks entry i here, the same
    /// way m_TweenRotation marks m_SkillIcon.
    /// </summary>
    public CSkillIcon[] m_TransformSkill;
    public TweenRotation[]  m_TransformSkillRotation;

    /// <summary>
    /// Transform duration in seconds. A nonzero value means a countdown is in progress, and
    /// OnActive uses that to restart the coroutine.
    /// </summary>
    private float  m_TransformLifeTime = 0f;

    /// <summary>
    /// Seconds elapsed since m_CoolStartTime, the Time.time value at which the countdown began.
    /// </summary>
    private float m_CoolDeltaTime;
    private float m_CoolStartTime;
    #endregion

    #region 기타
    public Transform      m_Targeting;
    public GameObject     m_TargetingBase;

    public GameObject   m_AttendBtn;
    public TweenScale   m_ATtendTween;

    public GameObject   m_PotionAlarm;
    public GameObject   m_PotionNotice;
    public UILabel      m_DeviceLabel1;

    private bool    m_bPotionNoticeCheck = true;            // 팝업 조건용
    private bool    m_bPotionNoticeReOpenCheck = true;      // 재 활성화 체크
    /// <summary>
    /// The alarm fires when the ITEM1 count is below this value: with 11, a count of 10 triggers it
    /// and a count of 11 does not.
    /// </summary>
    private uint    m_iItemNoticeCnt = 11;                  // 설정된 개수
    private ushort  m_PotionNpcId = 203;                    // 주모 ID
    private ushort  m_PotionNpcFieldId = 1000;              // 주모가 있는 필드ID
    private float   m_fNoticeOffTime = 10f;                 // 꺼지는 시간

    /// <summary>
    /// Hour and minute last written to the clock label. Coroutine_Device1 rewrites the text only
    /// when one of them changes.
    /// </summary>
    private int m_Hour;
    private int m_Minute;
    /// <summary>
    /// Reused by Coroutine_Device1 for every label rebuild.
    /// </summary>
    StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Set only in OnActive. Coroutine_Device1 reads it to pick the network suffix, so it is not
    /// refreshed while the window stays open.
    /// </summary>
    private NetworkReachability m_NetworkReachability = NetworkReachability.NotReachable;
    #endregion

    /// <summary>
    /// Puts every skill and quick slot into an empty state and hides all spinners, auto labels and
    /// transform overlays, then applies the input layout. It needs at least two quick item icons,
    /// because indexes 0 and 1 are tagged.
    /// </summary>
    protected override void InitWindow()
    {
        // 조이스틱 Class 외부에 참조
        Global.InputMgr.m_UIJoystick = m_UIJoystick;

        // 무공 스킬
        for (int i = 0; i < m_SkillIcon.Length; ++i)
            m_SkillIcon[i].UnBindSkill(true);

        // TWEEN
        for (int i = 0; i < m_TweenRotation.Length; ++i)
            m_TweenRotation[i].gameObject.SetActive(false);

        for (int i = 0; i < m_TransformSkillRotation.Length; ++i)
            m_TransformSkillRotation[i].gameObject.SetActive(false);

        // 퀵 아이템
        for (int i = 0; i < m_QuickItemIcon.Length; ++i)
            m_QuickItemIcon[i].UnBindQuickItem();
        
        // These tags tell OnQuickItemIcon which quick slot an icon uses.
        m_QuickItemIcon[0].Data = EQUICK_SLOT.EQUICK_SLOT_ITEM1;
        m_QuickItemIcon[1].Data = EQUICK_SLOT.EQUICK_SLOT_ITEM2;

        // 자동 설정
        m_AutoHunting.gameObject.SetActive(false);
        m_AutoMove.gameObject.SetActive(false);

        for (int i = 0; i < m_TransformSkill.Length;++i )
            m_TransformSkill[i].gameObject.SetActive(false);

        m_TransformCoolTime.gameObject.SetActive(false);
        m_TransformActive.gameObject.SetActive(false);

        ChangeInputSystem();

        // Ends any potion-notice timer that is still running by name.
        StopCoroutine("Coroutine_PotionAlarm");
    }

    /// <summary>
    /// On show, it resets the spinners and re-applies the potion alarm, the transform contents
    /// limit, the state locks and the attendance button from current state.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            ResetTween();

            SetNoticeAlarm();

            CheckContentsLimit();
            CheckState();

            UpdateAttendBtnState();

            // A nonzero lifetime means a transform countdown was in progress. Restarting the
            // coroutine resumes from m_CoolStartTime, so the fill reflects the real elapsed time
            // rather than the time since the window was shown.
            if (0.0f != m_TransformLifeTime)
            {
                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }
            // Reachability is sampled only here, and the clock label's network suffix uses this
            // value.
            if (m_NetworkReachability != Application.internetReachability) m_NetworkReachability = Application.internetReachability;
            EnableViewTimeNetwork();
        }
    }
    /// <summary>
    /// Stops the clock coroutine first so that toggling the option never leaves two running. It
    /// then either shows the label and restarts the coroutine, or hides the label.
    /// </summary>
    public void EnableViewTimeNetwork()
    {
        StopCoroutine("Coroutine_Device1");

        if (Global.GameMgr.m_Option.ViewTimeNetwork)
        {
            m_DeviceLabel1.gameObject.SetActive(true);
            StartCoroutine("Coroutine_Device1");
        }
        else
            m_DeviceLabel1.gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides every selection spinner, for both regular and transform skills, so that OnIconClick
    /// can then light exactly one.
    /// </summary>
    public void ResetTween()
    {
        for (int i = 0; i < m_TweenRotation.Length; ++i)
        {
            if (m_TweenRotation[i].gameObject == null)
                continue;

            m_TweenRotation[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_TransformSkillRotation.Length; ++i)
        {
            if (m_TransformSkillRotation[i].gameObject == null)
                continue;

            m_TransformSkillRotation[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Per-frame poll: refreshes the TP gauge and copies the hero's auto-hunt and auto-move flags
    /// onto their labels. SetActive is called only when the visible state differs. Nothing is done
    /// while Global.HERO is null.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    void Update()
    {
        if (Global.HERO != null)
        {
            UpdateTP();

            if (Global.HERO.ObjectState.IsAutoHunting)
            {
                if (!m_AutoHunting.gameObject.activeSelf)
                    m_AutoHunting.gameObject.SetActive(true);

                if (!m_AutoHuntingHighlight.gameObject.activeSelf)
                    m_AutoHuntingHighlight.gameObject.SetActive(true);
            }
            else
            {
                if (m_AutoHunting.gameObject.activeSelf)
                    m_AutoHunting.gameObject.SetActive(false);

                if (m_AutoHuntingHighlight.gameObject.activeSelf)
                    m_AutoHuntingHighlight.gameObject.SetActive(false);           
            }

            if (Global.HERO.ObjectState.IsAutoMove)
            {
                if (!m_AutoMove.gameObject.activeSelf)
                    m_AutoMove.gameObject.SetActive(true);
            }
            else
            {
                if (m_AutoMove.gameObject.activeSelf)
                    m_AutoMove.gameObject.SetActive(false);
            }
        }
    }

    ///
    /// 스킬 아이콘 클릭 이벤트 처리
    /// 
    public override void OnIconClick(CBaseIcon Icon)
    {
        // Skill clicks are ignored while the hero's state forbids attacking.
        if (Global.HERO.ObjectState.IsAttackStop)
            return;

        CSkillIcon skillIcon = Icon as CSkillIcon;
        if (skillIcon != null && skillIcon.m_Skill != null)
        {
   
            // During auto hunting a click does not cast. It passes the skill id to the auto
            // manager as the user's choice and moves the spinner to the clicked icon.
            if (Global.HERO.ObjectState.IsAutoHunting)
            {
                Global.HERO.AutoManager.SetUserSelectSkill(skillIcon.m_Skill.m_SkillId);
                ResetTween();
                for (int i = 0; i < m_SkillIcon.Length; ++i)
                {
                    if (m_SkillIcon[i] == skillIcon)
                    {
                        m_TweenRotation[i].gameObject.SetActive(true);
                        return;
                    }
                }

                // Transform slots are searched only when the icon is not a regular slot, and the
                // first match returns.
                for (int i = 0; i < m_TransformSkill.Length; ++i)
                {
                    if (m_TransformSkill[i] == skillIcon)
                    {
                        m_TransformSkillRotation[i].gameObject.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                // Manual casts go through CheckStateSkill first and are dropped if it returns
                // false.
                if (!Global.HERO.CheckStateSkill(skillIcon.m_Skill.m_SkillId))
                    return;

                Global.SkillMgr.ExecuteSkill(Global.HERO, skillIcon.m_Skill.m_SkillId);
            }
     
        }
    }

    /// <summary>
    /// Clears slot Idx and then binds Skill if one is given, so passing null empties the slot. An
    /// Idx at or past the array length is ignored.
    /// </summary>
    public void BindSkill(CSkill Skill, int Idx)
    {
        if (Idx >= m_SkillIcon.Length)
            return;

        m_SkillIcon[Idx].UnBindSkill(true);
        if (Skill != null)
            m_SkillIcon[Idx].BindSkill(Skill, true);

    }

    public bool IsBindSkill(ushort SkillId)
    {
        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {
            // Only visible slots count; the method returns on the first active slot whose skill id
            // matches.
            if (m_SkillIcon[i].gameObject.activeSelf && m_SkillIcon[i].m_Skill.m_SkillId == SkillId)
                return true;
        }

        return false;
    }

    public void UnBindSkill(int Idx)
    {
        // Uses the same length guard as BindSkill.
        if (Idx >= m_SkillIcon.Length)
            return;

        m_SkillIcon[Idx].UnBindSkill(true);
    }

    ///
    /// 아이템 보여주기
    /// IDX : 퀵 아이템 아이콘 인덱스
    /// 
    public void BindQuickItem(ushort IDX, ushort ItemDefID)
    {
        // Slot 0 holds the item the low-stock alarm watches, so changing it re-evaluates the
        // alarm.
        m_QuickItemIcon[IDX].BindQuickItem(ItemDefID);

        // 내공 노티스
        if (IDX == 0)
            SetNoticeAlarm();
    }

    public void UnBindQuickItem(ushort IDX)
    {
        m_QuickItemIcon[IDX].UnBindQuickItem();

        // 내공 노티스
        if (IDX == 0)
            SetNoticeAlarm();
    }

    public void OnQuickItemIcon(CQuickItemIcon2D Icon)
    {
        // Nothing happens while item use is blocked. Otherwise the icon's Data tag, set in
        // InitWindow, selects the quick slot passed to UseItem.
        if (Global.HERO.ObjectState.IsItemStop)
            return;

        EQUICK_SLOT ItemIdx = (EQUICK_SLOT)((int)Icon.Data);

        Icon.UseItem(ItemIdx);
    }

    public bool IsQuickSlot(ushort IDX, ushort ItemID)
    {
        // Compares the item definition bound to icon IDX with ItemID.
        if(m_QuickItemIcon[IDX].m_ItemDefID == ItemID)
          return true;
        
        return false;
    }

    ///
    /// 변신
    ///

    public void SetTransform(STransformDEF? Def, STransformExDEF? ClassDef, uint LifeTime)
    {
        // When both definitions are present a transform has started; otherwise the panel falls
        // back to the idle TP gauge.
        if (Def != null && ClassDef != null)
        {
            List<STransformSkillDEF> SkillDefList = Global.DataMgr.GetTransformSkillDef(ClassDef.Value.SkillListId);

            // With no skill list the method returns early, and the slots and countdown keep their
            // previous state.
            if (SkillDefList == null)
                return;

            // At most two ADD_USE entries are taken, in list order, to match the two transform
            // slots. For example, from [other, A, B, C] where A, B and C are ADD_USE, the result
            // is A and B.
            CSkill[] Skill = new CSkill[2];
            int EquipSkillCount = 0;
            for (int i = 0; i < SkillDefList.Count; ++i)
            {
                if (SkillDefList[i].Type != (int)ESKILL_ADD_USE_TYPE.ADD_USE)
                    continue;

                if (EquipSkillCount >= Skill.Length)
                    break;

                // Each skill id is looked up through GetHeroSkillLearnList. If the result is null,
                // SetTransformSkill leaves that slot hidden.
                Skill[EquipSkillCount++] = Global.SkillMgr.GetHeroSkillLearnList(SkillDefList[i].SkillId);
            }

           SetTransformSkill(Skill[0], Skill[1]);

            // The definition's LifeTime only decides whether a countdown starts. The duration
            // comes from the LifeTime argument in milliseconds, so 30000 becomes 30 seconds.
            if (Def.Value.LifeTime != 0)
            {
                m_TransformLifeTime = LifeTime / 1000.0f;
                m_CoolStartTime = Time.time;
                m_CoolDeltaTime = 0.0f;

                // While the countdown runs, the ready sprite and TP fills are hidden and the
                // cooldown sprite starts full.
                m_TransformCoolTime.gameObject.SetActive(true);
                m_TransformActive.gameObject.SetActive(false);

                for (int i = 0; i < m_TransformFill.Length; ++i)
                    m_TransformFill[i].gameObject.SetActive(false);

                m_TransformCoolTime.fillAmount = 1.0f;

                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }
        }
        else
        {
            // Transform ended: clears the skills, stops the countdown and zeroes its timing so
            // that OnActive does not restart it, then shows the TP gauge again.
            SetTransformSkill(null, null);

            StopCoroutine("Coroutine_CoolTime");
            m_TransformLifeTime = 0f;
            m_CoolDeltaTime = 0f;
            m_CoolStartTime = 0f;

            m_TransformCoolTime.gameObject.SetActive(false);
            m_TransformActive.gameObject.SetActive(false);

            for (int i = 0; i < m_TransformFill.Length; ++i)
                m_TransformFill[i].gameObject.SetActive(true);
        }                 
    }

    /// <summary>
    /// Each frame it sets the fill to 1 minus elapsed/lifetime: with a 30-second lifetime, 12
    /// seconds in gives 0.6. Lerp clamps at 0, so once the lifetime has passed, the next pass
    /// clears the timing fields and ends.
    /// </summary>
    private IEnumerator Coroutine_CoolTime()
    {
        while (true)
        {
            if (m_TransformCoolTime.fillAmount <= 0.0f)
            {
                m_TransformLifeTime = 0.0f;
                m_CoolStartTime = 0.0f;
                m_CoolDeltaTime = 0.0f;

                yield break;
            }

            m_CoolDeltaTime = Time.time - m_CoolStartTime;

            m_TransformCoolTime.fillAmount = Mathf.Lerp(1.0f, 0.0f, m_CoolDeltaTime / m_TransformLifeTime);

            yield return null;
        }
    }

    /// <summary>
    /// Clears and hides both transform slots, then shows and binds each non-null skill in its own
    /// slot. Finally it re-applies the locks so that the new icons follow the current attack-stop
    /// state.
    /// </summary>
    private void SetTransformSkill(CSkill Skill1, CSkill Skill2)
    {
        for (int i = 0; i < m_TransformSkill.Length; ++i)
        {
            m_TransformSkill[i].UnBindSkill(false);
            m_TransformSkill[i].gameObject.SetActive(false);
        }
	
        if (null != Skill1)
        {
            m_TransformSkill[0].gameObject.SetActive(true);	
	        m_TransformSkill[0].UnBindSkill(false);
            m_TransformSkill[0].BindSkill(Skill1, true);
        }

        if (null != Skill2)
        {
	        m_TransformSkill[1].gameObject.SetActive(true);
	        m_TransformSkill[1].UnBindSkill(false);
            m_TransformSkill[1].BindSkill(Skill2, true);
        }

        CheckState();
    }

    /// <summary>
    /// Sends the transform request only when attacking is allowed, no transform request is
    /// net-locked, TP is full and the hero is not already transformed.
    /// </summary>
    public void OnTransform()
    {
        if (Global.HERO.ObjectState.IsAttackStop)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TRANSFORM))
            return;

        if (Global.HERO.ObjectStatus.m_TP < Global.HERO.ObjectStatus.m_MaxTP)
            return;

        if (Global.HERO.ObjectState.IsTransform)
            return;

        Global.NetworkMgr.ReqTransform();        
    }

    /// <summary>
    /// While the hero is transformed the gauge is left alone, because the countdown owns the panel.
    /// Otherwise every fill gets TP/MaxTP; for example, 75 of 100 gives 0.75.
    /// </summary>
    public void UpdateTP()
    {
        if (Global.HERO == null)
            return;

        if (Global.HERO.ObjectState.IsTransform)
            return;

        for (int i = 0; i < m_TransformFill.Length; ++i)
            m_TransformFill[i].fillAmount = Global.HERO.ObjectStatus.m_TP / (float)(Global.HERO.ObjectStatus.m_MaxTP);

        // 변신 버튼 활성화 상태표시
        if (m_TransformFill[0].fillAmount >= 1.0f)
        {
            // At full TP the ready sprite is shown and fill 1 is hidden. They are reset by
            // SetTransform, not here.
            if(!m_TransformActive.gameObject.activeSelf)
                m_TransformActive.gameObject.SetActive(true);

            if (m_TransformFill[1].gameObject.activeSelf)
                m_TransformFill[1].gameObject.SetActive(false);
        }
    }

    ///
    /// 자동
    ///
    public void OnAutoHuntingBtn()
    {
        // Clears the quest window's selection highlights, then toggles auto hunting based on the
        // hero's current flag.
        CLeftQuestWindow Window = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);

        if (null != Window)
            Window.AllSelectSpriteOff();

        if (!Global.HERO.ObjectState.IsAutoHunting)
           Global.HERO.AutoManager.AutoHunting();
        else
           Global.HERO.AutoManager.StopAutoHunting();       
    }

    public void SetNoticeAlarm()
    {
        // 활성화 되지 않았을 경우 리턴
        if (!IsActive())
            return;

        // With no item in quick slot 1, both widgets are hidden and both flags are reset, so the
        // next low-stock check pops the notice again.
        if (!Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1))
        {
            m_bPotionNoticeCheck = true;
            m_bPotionNoticeReOpenCheck = true;

            m_PotionAlarm.SetActive(false);
            m_PotionNotice.SetActive(false);
            return;
        }

        // Low stock keeps the alarm icon on. The notice and its timer start only while
        // m_bPotionNoticeCheck is true. Later calls stop the timer and hide the notice only if
        // m_bPotionNoticeReOpenCheck is still true.
        if (m_iItemNoticeCnt > Global.ItemMgr.GetItemCount(Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.EQUICK_SLOT_ITEM1)))
        {
            m_PotionAlarm.SetActive(true);

            // 최초 팝업만 처리
            if (m_bPotionNoticeCheck)
            {
                m_PotionNotice.SetActive(true);
                StartCoroutine("Coroutine_PotionAlarm");
                m_bPotionNoticeCheck = false;
            }
            else
            {
                // ReOpen 시에만 처리
                if (m_bPotionNoticeReOpenCheck)
                    m_PotionNotice.SetActive(false);

                // 코루틴 정지
                StopCoroutine("Coroutine_PotionAlarm");
            }
        }
        else
        {
            // With enough stock, both widgets are hidden and the reopen flag is re-armed. The
            // first-popup flag keeps its current value.
            m_PotionAlarm.SetActive(false);
            m_PotionNotice.SetActive(false);
            m_bPotionNoticeReOpenCheck = true;
        }
    }

    /// <summary>
    /// Toggles the notice. Closing it here stops its timer and clears the reopen flag, so later
    /// low-stock checks leave it alone. Reopening it by click does not start the timer.
    /// </summary>
    public void OnPotionAlarmClick()
    {
        // 켜져있으면 끄자
        if (m_PotionNotice.activeSelf)
        {
            m_PotionNotice.SetActive(false);
            // 코루틴 정지
            StopCoroutine("Coroutine_PotionAlarm");
            // 다시 팝업 되지 않아야 한다
            m_bPotionNoticeReOpenCheck = false;
        }
        else
        {
            m_PotionNotice.SetActive(true);
        }
    }

    /// <summary>
    /// VIP players open the potion NPC's shop from a distance after net-locking NPC requests; a
    /// zero index from the table means nothing happens. Other players walk to the fixed NPC in its
    /// field, except inside a dungeon. Before that walk, auto hunting is stopped and system windows
    /// are hidden.
    /// </summary>
    public void OnPotionAlarmMoveClick()
    {
        // VIP 회원이면 NPC대화
        if (Global.VipMgr.GetVipType() == EVIP_TYPE.VIP)
        {
            ushort vipNpcIndex = Global.DataMgr.GetVIPNpcFuncByType((int)EVIP_NPCFUNC_TYPE.POTION);

            if (0 != vipNpcIndex)
            {
                Global.NetworkMgr.NetLock(ENET_LOCK.NPC);
                Global.NetworkMgr.ReqNpcShopItemList(0, vipNpcIndex);
            }
            return;
        }

        // 던전에서는 이동불가
        if (Global.InDungeonMgr.IsInDun)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(662));
            return;
        }

        // 주모 위치 
        SNpcDEF? npcDef = Global.DataMgr.GetNpcDef(m_PotionNpcId);
        if (null == npcDef)
        {
            Debug.LogError("npcdef == null");
            return;
        }

        if (Global.HERO.ObjectState.IsAutoHunting)
            Global.HERO.AutoManager.StopAutoHunting();
       
        Global.WindowMgr.HideSystemWindow();
        Global.HERO.AutoManager.MoveToNPC(m_PotionNpcId, m_PotionNpcFieldId);		
    }

    private IEnumerator Coroutine_PotionAlarm()
    {
        // Checks every 0.1 seconds and hides the notice once more than m_fNoticeOffTime seconds
        // have passed. Time.time is scaled game time, so a lowered time scale stretches this
        // delay.
        float fStartTime = Time.time;
        WaitForSeconds Wait = new WaitForSeconds(0.1f);

        while (true)
        {
            float fTime = Time.time;

            if (m_fNoticeOffTime < fTime - fStartTime)
            {
                m_PotionNotice.SetActive(false);
                yield break;
            }            
            yield return Wait;
        }
    }

    /// <summary>
    /// Auto hunting uses the default target search. Otherwise the PVP state decides: with no PVP in
    /// field 1000, it picks the next NPC and walks to it; on a PVP map it tries players first, then
    /// monsters; elsewhere it searches only monsters. Any PVP mode uses the default search.
    /// </summary>
    public void OnClickNextTargeting()
    {
        if (Global.HERO == null)
            return;  
      
        if (Global.HERO.ObjectState.IsAutoHunting)
            Global.SkillMgr.NextTargetSearch(Global.HERO);
        else
        {
            switch ((EOBJECT_PVPSTATE)Global.HERO.ObjectState.PVPState)
            {
                case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE:                    
                    if (Global.HERO.ObjectInfo.m_FieldId == 1000)            // 직할령!, 상호 상의하에 변경될 수 있음.
                    {
                        Global.SkillMgr.NextTargetSearch(Global.HERO, EOBJECT_TYPE.OBJECT_NPC);
                     
                        CBaseObject Target = Global.HERO.GetTarget();
                        if (Target != null)
                        {
                            CNpc Npc = Target as CNpc;
                            if (Npc != null)
                                Global.HERO.AutoManager.MoveToNPC(Npc.m_NpcDef.Value.Id, Global.SceneMgr.CurrentFieldID);
                        }                        
                    }
                    else if (Global.SceneMgr.IsPvpMap())
                    {
                        // A false result means no player was picked, so a monster search follows.
                        if (!Global.SkillMgr.NextTargetUserSearch(Global.HERO, Global.HERO.ObjectState.PVPState, Global.HERO.ObjectIdentity.m_GuildId))
                            Global.SkillMgr.NextTargetSearch(Global.HERO, EOBJECT_TYPE.OBJECT_MONSTER);
                    }
                    else
                        Global.SkillMgr.NextTargetSearch(Global.HERO, EOBJECT_TYPE.OBJECT_MONSTER);
                    break;
                case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY:                    
                case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD:                    
                case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM:                    
                case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL:
                    Global.SkillMgr.NextTargetSearch(Global.HERO);
                    break;            
            }
        }
    }

    /// <summary>
    /// Joystick mode shows the stick and places the targeting button at a fixed spot, visible only
    /// if the option enables it. Touch mode hides the stick and moves the targeting button and its
    /// base to the stick's position, leaving the button's own visibility unchanged.
    /// </summary>
    public void ChangeInputSystem()
    {
        switch (Global.GameMgr.m_Option.InputSystem)
        {
            case EINPUT_SYSTEM.Joystick:
                m_UIJoystick.gameObject.SetActive(true);
                m_Targeting.localPosition = new Vector3(468.2f, 153, 0);
                m_Targeting.gameObject.SetActive(Global.GameMgr.m_Option.EnableTargetButton);
                m_TargetingBase.SetActive(false);
                break;
            case EINPUT_SYSTEM.Touch:
                m_UIJoystick.gameObject.SetActive(false);
                m_Targeting.localPosition = m_UIJoystick.transform.localPosition;
                m_TargetingBase.SetActive(true);
                break;
            default:
                Debug.LogError("Out of Range");
                break;
        }
    }

    public void OnClickAttendance()
    {
        Global.AttendanceMgr.OpenAttendUI();
    }

    public void UpdateAttendBtnState()
    {
        // When IsRecv is true, it shows the button and makes sure its scale tween object is active
        // and enabled. Otherwise only the button is hidden.
        if (Global.AttendanceMgr.IsRecv())
        {
            if (!m_AttendBtn.activeSelf)
                m_AttendBtn.SetActive(true);

            if (!m_ATtendTween.gameObject.activeSelf)
                m_ATtendTween.gameObject.SetActive(true);

            if (!m_ATtendTween.enabled)
                m_ATtendTween.enabled = true;
        }
        else
        {
            if (m_AttendBtn.activeSelf)
                m_AttendBtn.SetActive(false);
        }
    }

    #region 가이드
    /// <summary>
    /// Counts skill slots with a bound skill, whether or not the icon is visible.
    /// </summary>
    public int GetSetQuickSlotCnt()
    {
        int nCnt = 0;
        for (int i = 0; i < m_SkillIcon.Length; ++i)
        {           
            if (m_SkillIcon[i].m_Skill != null)
                nCnt++;            
        }        

        return nCnt;
    }

    /// <summary>
    /// TARGET unlocks the transform button and calls SetNew when isNew is set. LOCK shows the
    /// button locked and disabled. DISABLE hides it. Any other value changes nothing.
    /// </summary>
    public void CheckContentsLimit()
    {
        bool isNew;
        ECONTENTS_LIMIT_SUB_TYPE eContentsSubLimitType = Global.ContentsMgr.GetContentsLimtType(ECONTENTS_LIMIT_TYPE.TRANSFORM, out isNew);

        switch (eContentsSubLimitType)
        {
            case ECONTENTS_LIMIT_SUB_TYPE.TARGET:
                {
                    m_Transform.SetActive(true);
                    m_TransformLock.SetActive(false);
                    m_TransformBtn.isEnabled = true;

                    if (isNew)
                        Global.ContentsMgr.SetNew(ECONTENTS_LIMIT_TYPE.TRANSFORM);
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.LOCK:
                {
                    m_Transform.SetActive(true);
                    m_TransformLock.SetActive(true);
                    m_TransformBtn.isEnabled = false;
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.DISABLE:
                {
                    m_Transform.SetActive(false);
                    m_TransformLock.SetActive(false);
                    m_TransformBtn.isEnabled = false;
                }
                break;
        }
    }
    #endregion
    /// <summary>
    /// Re-applies every state-driven lock. It is called on show and after transform skills change,
    /// and does nothing without a hero.
    /// </summary>
    public void CheckState()
    {
        if (Global.HERO != null)
        {
            LockMoveStop();
            LockSkill();
            LockQuickSlot();
            LockTransformBtn();
        }
    }

    private void LockMoveStop()
    {
        if (Global.HERO.ObjectState.IsMoveStop)
        {
            if (!m_JoyStickLock.activeSelf)
                m_JoyStickLock.SetActive(true);
        }
        else
        {
            if (m_JoyStickLock.activeSelf)
                m_JoyStickLock.SetActive(false);
        }
    }
    /// <summary>
    /// When attacking is blocked, visible icons get SetLock(true, false); otherwise they get
    /// (false, true). Hidden icons are skipped.
    /// </summary>
    private void LockSkill()
    {
        bool View = false;
        bool Active = true;

        if (Global.HERO.ObjectState.IsAttackStop)
        {
            View = true;
            Active = false;
        }

        for (int i = 0; i < m_SkillIcon.Length;++i )
        {
            if (m_SkillIcon[i].gameObject.activeSelf)
                m_SkillIcon[i].SetLock(View, Active);
        }

        for (int i = 0; i < m_TransformSkill.Length; ++i)
        {
            if (m_TransformSkill[i].gameObject.activeSelf)
                m_TransformSkill[i].SetLock(View, Active);
        }
    }

    private void LockQuickSlot()
    {
        // A slot's lock shows only when item use is blocked and that slot holds an item.
        if (Global.HERO.ObjectState.IsItemStop &&
            Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1))
        {
            if (!m_QuilckSlotLock[0].gameObject.activeSelf)
                m_QuilckSlotLock[0].gameObject.SetActive(true);
        }
        else
        {
            if (m_QuilckSlotLock[0].gameObject.activeSelf)
                m_QuilckSlotLock[0].gameObject.SetActive(false);
        }

        if (Global.HERO.ObjectState.IsItemStop &&
        Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM2))
        {
            if (!m_QuilckSlotLock[1].gameObject.activeSelf)
                m_QuilckSlotLock[1].gameObject.SetActive(true);
        }
        else
        {
            if (m_QuilckSlotLock[1].gameObject.activeSelf)
                m_QuilckSlotLock[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Skipped while transform contents are inactive, so the state set by CheckContentsLimit stays.
    /// Otherwise the lock follows the attack-stop flag.
    /// </summary>
    private void LockTransformBtn()
    {
        // 변신 잠금
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TRANSFORM))
            return;

        if (Global.HERO.ObjectState.IsAttackStop)
        {
            if (!m_TransformLock.activeSelf)
                m_TransformLock.gameObject.SetActive(true);
        }
        else
        {
            if (m_TransformLock.activeSelf)
                m_TransformLock.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For the transform guide step, it returns the button and the first UIWidget on it or its
    /// children, and appends a click delegate that calls FunctionName on target. Other steps return
    /// false with null outputs.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;
        switch (curStep)
        {
            case EGUIDE_STEP.Trans_Button_UI_GuideNPCTalk_End:
                {
                    go = m_TransformBtn.gameObject;
                    widget = m_TransformBtn.transform.GetComponentInChildren<UIWidget>();

                    UIButton button = m_TransformBtn;
                    if (button != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        button.onClick.Add(eventDelegate);
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Removes the click delegate at index 1, which is where EnableGuide's delegate lands if the
    /// button had one handler before. With one handler or none, nothing is removed.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.Trans_Button_UI_Button:
                {
                    UIButton button = m_TransformBtn;
                    if (button != null && button.onClick.Count > 1)
                        button.onClick.RemoveAt(1);
                }
                break;
        }
    }

    /// <summary>
    /// Checks the clock once a second and rebuilds the text only when the hour or minute changes:
    /// 9:05 on WiFi becomes "09:05 WiFi", and other reachability values add no suffix. The stored
    /// hour and minute survive restarts, so a restart within the same minute keeps the old text.
    /// </summary>
    IEnumerator Coroutine_Device1()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while (true)
        {
            DateTime Time = DateTime.Now;

            bool ChangedDeviceTime = false;
            if (m_Hour != Time.Hour || m_Minute != Time.Minute)
            {
                m_Hour = Time.Hour;
                m_Minute = Time.Minute;
                ChangedDeviceTime = true;
            }

            if (ChangedDeviceTime)
            {
                SB.Clear();
                SB.AppendFormat("{0:00}:{1:00}", m_Hour, m_Minute);

                switch (m_NetworkReachability)
                {
                    case NetworkReachability.ReachableViaCarrierDataNetwork: SB.Append(" 3G/4G"); break;
                    case NetworkReachability.ReachableViaLocalAreaNetwork: SB.Append(" WiFi"); break;
                }
                m_DeviceLabel1.text = SB.ToString();
            }

            yield return Wait;
        }
    }
}
