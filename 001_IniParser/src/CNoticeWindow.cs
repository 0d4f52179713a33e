/*
 * Drives three independent notices in one window: a centre popup for obtained items and booty, a
 * right-side sliding text notice, and a stack of point counters. PushItem and PushBooty queue item
 * and booty entries, and PopItem or PopBooty starts showing them one at a time. A chain of
 * coroutines plays the scale tween forward, holds it, reverses it, and then CheckShowObj takes the
 * next entry, draining items before booty. When an item outscores the one already equipped, the
 * chain pauses until OnBtnPass or OnBtnEquip resumes it. Right notices advance from the tween's
 * finish callback, and point counters expire three seconds after their last update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


//=================================================================================

//获得物品通知窗口

//=================================================================================
public class CNoticeWindow : CWindow
{
    /// <summary>
    /// Quest notices carry an Id so that a later quest notice with the same nonzero Id can rewrite
    /// the one on screen instead of queuing behind it.
    /// </summary>
    public enum ENoticType
    {
        None,
        Quest,
    };
    /// <summary>
    /// One right-side notice; a SpriteId of 0 selects the text-only layout that uses
    /// m_RightNoticeText2.
    /// </summary>
    public struct SNoticInfo
    {
        public ENoticType Type;
        public ushort Id;
        public uint SpriteId;
        public string Notic;
    };
    public GameObject m_IconPos;
    CIcon2D m_ItemIcon;
    public TweenScale m_ItemTweenScale;                                                         // 物品显示动画
   
    public UILabel m_ItemName;
    public UILabel m_ItemFightingPower;
    public UISprite m_ItemBack;
    public GameObject m_ItemEquip;
    public TweenPosition m_RightNoticeTweenPosition;                                            // 右边通知用

    public UISprite m_RightNoticeSprite;
    public UI2DSprite m_RightNoticeSprite2D;
    public UILabel m_RightNoticeText1;
    public UILabel m_RightNoticeText2;

    public GameObject m_PointNotice;
    public GameObject m_PointNotice_Prefab;

    /// <summary>
    /// True while the centre popup chain is running, so a second PopItem or PopBooty call does not
    /// restart it; only CheckShowObj (when both lists are empty) and Clear set it back to false.
    /// </summary>
    bool m_ItemShow;
    /// <summary>
    /// True from the first ShowRightNotic until CheckShowRightNotic finds the queue empty; the Add
    /// methods use it to decide whether to start showing.
    /// </summary>
    bool m_NoticShow;
    SNoticInfo m_CurNotic;

    /// <summary>
    /// Set when the shown item is an upgrade; while true, Coroutine_ItemShowStart does not schedule
    /// the auto-hide, so the popup stays until RestartItemShow clears it.
    /// </summary>
    bool m_WaitingInputNoticeItem;
    ushort m_EquipItemPos;
    /// <summary>
    /// Last layout applied by ChangeItemNoticeType. It starts at ItemGetInfo (value 0), so a first
    /// request for that layout leaves the prefab's own layout in place.
    /// </summary>
    EITEM_NOTIC_TYPE m_CurItemNoticeType;

    public struct SNoticItemInfo
    {
        public SItemDEF? Def;
        public UInt16 ItemCount;
        public UInt16 ItemPos;
    };
    public struct SNoticeBootyCollectInfo
    {
        public SBootyDEF? Def;
        public UInt16 ItemCount;
    };
    /// <summary>
    /// Pending centre-popup entries, read from index 0; items and booty with equal Id are merged
    /// rather than duplicated.
    /// </summary>
    List<SNoticItemInfo> m_NoticItemInfo = new List<SNoticItemInfo>();
    List<SNoticeBootyCollectInfo> m_NoticBootyInfo = new List<SNoticeBootyCollectInfo>();
    Queue<SNoticInfo> m_NoticInfo = new Queue<SNoticInfo>();

    protected override void InitWindow()
    {
        GameObject IconObject;

        // One icon is created under m_IconPos and reused for every item and booty entry.
        IconObject = Global.WindowMgr.CreateIcon2D(m_IconPos, null, null);
        m_ItemIcon = IconObject.GetComponent<CIcon2D>();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            // Activation drops all queued notices and destroys the point counters, so nothing from
            // a previous activation reappears.
            Clear();
            PointNoticeCler();
        }
    }

    public void Clear()
    {
        m_NoticItemInfo.Clear();
        m_NoticBootyInfo.Clear();
        m_NoticInfo.Clear();
        if (gameObject.activeSelf)
        {
            m_ItemTweenScale.ResetToBeginning();
            m_ItemTweenScale.gameObject.SetActive(false);

            m_RightNoticeTweenPosition.ResetToBeginning();
            m_RightNoticeTweenPosition.gameObject.SetActive(false);
        }
        // The flags are reset whether or not the window is active, so the next Pop or Add call
        // starts a fresh chain.
        m_ItemShow = false;
        m_NoticShow = false;
        m_WaitingInputNoticeItem = false;
        m_PointNotice.gameObject.SetActive(false);

    }

    /// <summary>
    /// Entries whose def has Amount &gt; 1 merge into a pending entry with the same Id and keep
    /// that entry's slot; for example, pushing 3 and then 2 of one stackable item leaves a single
    /// entry with count 5. Other items always get their own entry. Def must hold a value, since
    /// Amount is read from it directly.
    /// </summary>
    public void PushItem(SItemDEF? Def, UInt16 ItemCount, UInt16 SlotPos)
    {
        if (Def.Value.Amount > 1)
        {
            for (int i = 0; i < m_NoticItemInfo.Count; ++i)
            {
                SNoticItemInfo info = m_NoticItemInfo[i];
                if (info.Def.Value.Id == Def.Value.Id)
                {
                    info.ItemCount += ItemCount;
                    m_NoticItemInfo[i] = info;
                    return;
                }
            }
        }

        SNoticItemInfo NewInfo;
        NewInfo.Def = Def;
        NewInfo.ItemCount = ItemCount;
        NewInfo.ItemPos = SlotPos;
        m_NoticItemInfo.Add(NewInfo);
    }

    /// <summary>
    /// Empty defs are ignored. Unlike PushItem, booty always merges by Id regardless of stack size.
    /// </summary>
    public void PushBooty(SBootyDEF? Def, UInt16 ItemCount)
    {
        if (!Def.HasValue)
        {
            return;
        }

        for (int i = 0; i < m_NoticBootyInfo.Count; ++i)
        {
            SNoticeBootyCollectInfo info = m_NoticBootyInfo[i];
            if (info.Def.Value.Id == Def.Value.Id)
            {
                info.ItemCount += ItemCount;
                m_NoticBootyInfo[i] = info;
                return;
            }
        }

        SNoticeBootyCollectInfo NewInfo;
        NewInfo.Def = Def;
        NewInfo.ItemCount = ItemCount;
        m_NoticBootyInfo.Add(NewInfo);
    }
    /// <summary>
    /// Starts the popup only when nothing is showing. ShowItem removes the first entry even when it
    /// returns false, and in that case m_ItemShow stays false.
    /// </summary>
    public void PopItem()
    {
        if (!m_ItemShow)
        {
            if (m_NoticItemInfo.Count > 0)
            {
                if (ShowItem())
                {
                    m_ItemShow = true;
                }
            }
        }
    }
    
    public void PopBooty()
    {
        if (!m_ItemShow)
        {
            if (m_NoticBootyInfo.Count > 0)
            {
                if (ShowBooty())
                {
                    m_ItemShow = true;
                }
            }
        }
    }

    enum EITEM_NOTIC_TYPE
    {
        ItemGetInfo,
        ItemEquip,
    };
    /// <summary>
    /// Takes the first pending item and decides between the plain layout and the equip prompt. A
    /// limit Class of 0 makes weapons, armour, accessories and costumes equippable by anyone;
    /// otherwise the item counts as equippable only when the hero's class matches. Equippable items
    /// at or below the hero's level are compared by gearscore with the item at the limit's Equip
    /// position. For example, an old score of 120 and a new score of 150 shows the prompt with a
    /// difference of 30.
    /// </summary>
    public bool ShowItem()
    {
        if (m_NoticItemInfo.Count == 0)
        {
            return false;
        }
        SNoticItemInfo info = m_NoticItemInfo[0];
        m_NoticItemInfo.RemoveAt(0);
        if (info.Def.HasValue)
        {
            SItemLimit? Limit = Global.DataMgr.GetItemLimit(info.Def.Value.LimitId);

            if (Limit != null)
            {
                bool IsEquip;
                if (Limit.Value.Class == 0)
                {
                    EITEM_TYPE eType = (EITEM_TYPE)info.Def.Value.Type;
                    switch (eType)
                    {
                        case EITEM_TYPE.ITEM_TYPE_WEAPON:
                        case EITEM_TYPE.ITEM_TYPE_ARMOR:
                        case EITEM_TYPE.ITEM_TYPE_ACCESSORY:
                        case EITEM_TYPE.ITEM_TYPE_COSTUME:
                            IsEquip = true;
                            break;
                        default:
                            IsEquip = false;
                            break;
                    }
                }
                else
                {
                    if (Global.HERO.ObjectInfo.m_Class == Limit.Value.Class)
                    {
                        IsEquip = true;
                    }
                    else
                    {
                        IsEquip = false;
                    }
                }

                // While the guide completion ID is below 2, the equip prompt is suppressed.
                if(Global.GameMgr.m_GuideData != null && Global.GameMgr.m_GuideData.GuideDefComplteID < 2)
                {//引导1到2要干掉这个东西
                    IsEquip = false;
                }
                if (Global.HERO.ObjectInfo.m_Lev >= Limit.Value.MinLev && IsEquip)
                {
                    CItem item = Global.ItemMgr.FindItem(info.ItemPos);
                    if (item != null)
                    {
                        float OldGearscore = 0;
                        // The limit's Equip value is used as the slot position of the currently
                        // worn item. If nothing is there, the old score stays 0, so any positive
                        // score prompts.
                        CItem OldItem = Global.ItemMgr.FindItem((ushort)(Limit.Value.Equip));
                        if (OldItem != null)
                        {
                            OldGearscore = Global.ItemMgr.Calculate_ItemGearscore(OldItem);
                        }
                        CItem DropItem = Global.ItemMgr.FindItem(info.ItemPos);
                        float DropGearscore = Global.ItemMgr.Calculate_ItemGearscore(DropItem);

                        if (DropGearscore > OldGearscore)
                        {
                            m_WaitingInputNoticeItem = true;
                            float GearscoreSub = DropGearscore - OldGearscore;
                            // ChangeItemNoticeType overwrites this label with format 20010 only
                            // when the layout actually switches, so after two prompts in a row the
                            // 20009 text set here remains.
                            m_ItemFightingPower.text = string.Format(Global.DataMgr.GetInterFaceText(20009), (int)(GearscoreSub));
                            m_EquipItemPos = info.ItemPos;
                            ChangeItemNoticeType(EITEM_NOTIC_TYPE.ItemEquip, DropGearscore, GearscoreSub);
                        }
                    }
                }

            }
            // The flag is cleared only by RestartItemShow and Clear, so the plain layout is
            // applied only when no prompt is pending.
            if (!m_WaitingInputNoticeItem)
            {
                ChangeItemNoticeType(EITEM_NOTIC_TYPE.ItemGetInfo, 0, 0);
            }

            m_ItemIcon.SetSprite(info.Def.Value.IconId);
            m_ItemIcon.SetCount(info.ItemCount);
            // Format 20000 receives the item's name text and its count.
            m_ItemName.text = string.Format(Global.DataMgr.GetInterFaceText(20000), Global.DataMgr.GetNameText((uint)info.Def.Value.NameId), info.ItemCount);
            m_ItemTweenScale.gameObject.SetActive(true);
            m_ItemTweenScale.PlayForward();

            // Restarting by name restarts the popup timing from zero; false selects the forward
            // phase of Coroutine_ItemShowStart.
            StopCoroutine("Coroutine_ItemShowTime");
            StopCoroutine("Coroutine_ItemShowStart");
            StartCoroutine("Coroutine_ItemShowStart", false);
            return true;
        }
        // Reached when the entry had no def; the entry has already been removed.
        return false;
    }

    /// <summary>
    /// Booty always uses the plain layout. If BootyMgr does not know the Id, the entry is discarded
    /// and false is returned.
    /// </summary>
    public bool ShowBooty()
    {
        if (m_NoticBootyInfo.Count == 0)
        {
            return false;
        }
        SNoticeBootyCollectInfo info = m_NoticBootyInfo[0];
        m_NoticBootyInfo.RemoveAt(0);
        if (info.Def.HasValue)
        {
            ChangeItemNoticeType(EITEM_NOTIC_TYPE.ItemGetInfo, 0, 0);
            CBooty booty = Global.BootyMgr.GetBooty((UInt16)info.Def.Value.Id);
            if (booty != null)
            {
                m_ItemIcon.SetSprite(info.Def.Value.IconId);
                m_ItemIcon.SetCount(info.ItemCount);
                m_ItemName.text = string.Format(Global.DataMgr.GetInterFaceText(20000), Global.DataMgr.GetNameText((uint)info.Def.Value.NameId), info.ItemCount);
                m_ItemTweenScale.gameObject.SetActive(true);
                m_ItemTweenScale.PlayForward();

                StopCoroutine("Coroutine_ItemShowTime");
                StopCoroutine("Coroutine_ItemShowStart");
                StartCoroutine("Coroutine_ItemShowStart", false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shared by both prompt buttons: it clears the wait, hides the popup and, after the start
    /// delay, moves to the next entry.
    /// </summary>
    void RestartItemShow()
    {
        m_WaitingInputNoticeItem = false;
        m_ItemTweenScale.PlayReverse();

        StopCoroutine("Coroutine_ItemShowStart");
        StartCoroutine("Coroutine_ItemShowStart", true);
    }

    /// <summary>
    /// After 0.2 s, a reverse pass shows the next entry; a forward pass schedules the auto-hide
    /// unless an equip prompt is waiting.
    /// </summary>
    private IEnumerator Coroutine_ItemShowStart(bool bReverse)
    {
        yield return new WaitForSeconds(0.2f);
        if (bReverse)
        {
            CheckShowObj();
        }
        else
        {
            if (!m_WaitingInputNoticeItem)
            {
                StopCoroutine("Coroutine_ItemShowTime");
                StartCoroutine("Coroutine_ItemShowTime");
            }
        }
    }

    /// <summary>
    /// Holds the popup 0.5 s beyond the 0.2 s start delay, then reverses it and queues the next
    /// entry.
    /// </summary>
    private IEnumerator Coroutine_ItemShowTime()
    {
        yield return new WaitForSeconds(0.5f);
        m_ItemTweenScale.PlayReverse();

        StopCoroutine("Coroutine_ItemShowStart");
        StartCoroutine("Coroutine_ItemShowStart", true);
    }

    /// <summary>
    /// Loops because ShowItem and ShowBooty return false for entries they discard. Each call
    /// removes one entry, so the loops end. When both lists are empty, the popup is hidden and the
    /// chain stops.
    /// </summary>
    void CheckShowObj()
    {
        while (m_NoticItemInfo.Count > 0)
        {
            if (ShowItem())
            {
                return;
            }
        }
        while (m_NoticBootyInfo.Count > 0)
        {
            if (ShowBooty())
            {
                return;
            }
        }
        m_ItemShow = false;
        m_ItemTweenScale.gameObject.SetActive(false);
    }

    //显示状态切换
    void ChangeItemNoticeType(EITEM_NOTIC_TYPE type, float DropGearScore, float SubGearScore)
    {
        if (m_CurItemNoticeType == type)
        {
            return;
        }
        m_CurItemNoticeType = type;

        switch (type)
        {
            case EITEM_NOTIC_TYPE.ItemGetInfo:
                // The plain layout is a 95-high background at y 30; the equip layout is 145 high
                // at y 5 with the equip controls shown.
                m_ItemBack.transform.localPosition = new Vector3(0, 30, 0);
                m_ItemBack.height = 95;
                m_ItemEquip.SetActive(false);
                break;
            case EITEM_NOTIC_TYPE.ItemEquip:
                m_ItemBack.transform.localPosition = new Vector3(0, 5, 0);
                m_ItemBack.height = 145;
                m_ItemEquip.SetActive(true);
                m_ItemFightingPower.text = string.Format(Global.DataMgr.GetInterFaceText(20010), (int)(DropGearScore), (int)(SubGearScore));
                break;
        }

    }
    public void OnBtnPass()
    {
        RestartItemShow();
    }

    /// <summary>
    /// Resumes the chain first, then equips whatever item is now at the remembered position; if the
    /// slot is empty, nothing is equipped.
    /// </summary>
    public void OnBtnEquip()
    {
        RestartItemShow();
        CItem item = Global.ItemMgr.FindItem(m_EquipItemPos);
        if (item != null)
        {
            Global.ItemMgr.UseEquip(item);
        }

    }


    /// <summary>
    /// If the notice on screen is a quest with the same nonzero Id, only its second text is
    /// replaced. Otherwise the notice is queued. Note the argument order (SpriteId, Id), which
    /// differs from AddRightNotic.
    /// </summary>
    public void AddRightNotic_Quest(uint SpriteId, ushort Id, string Notic)
    {
        if (m_NoticShow && m_CurNotic.Type == ENoticType.Quest && m_CurNotic.Id != 0 && m_CurNotic.Id == Id)
        {
            m_RightNoticeText2.text = Notic;
            return;
        }
        SNoticInfo info;
        info.Type = ENoticType.Quest;
        info.Id = Id;
        info.Notic = Notic;
        info.SpriteId = SpriteId;
        m_NoticInfo.Enqueue(info);

        // Showing starts only when idle and this is the sole queued entry; later entries wait for
        // CheckShowRightNotic.
        if (!m_NoticShow && m_NoticInfo.Count == 1)
        {
            m_NoticShow = true;
            ShowRightNotic();
        }
    }

    public void AddRightNotic(ushort Id, uint SpriteId, string Notic)
    {
        SNoticInfo info;
        info.Type = ENoticType.None;
        info.Id = Id;
        info.Notic = Notic;
        info.SpriteId = SpriteId;
        m_NoticInfo.Enqueue(info);

        if (!m_NoticShow && m_NoticInfo.Count == 1)
        {
            m_NoticShow = true;
            ShowRightNotic();
        }
    }

    /// <summary>
    /// Dequeues without checking, so callers must ensure the queue is non-empty. A nonzero sprite
    /// is tried in the atlas first, then as a 2D sprite, and both are hidden if neither lookup
    /// succeeds.
    /// </summary>
    public void ShowRightNotic()
    {
        m_CurNotic = m_NoticInfo.Dequeue();
        switch (m_CurNotic.Type)
        {
            case ENoticType.None:
            case ENoticType.Quest:
                {
                    if (m_CurNotic.SpriteId != 0)
                    {
                        if (!Global.DataMgr.SetAtlasSprite(m_CurNotic.SpriteId, m_RightNoticeSprite))
                        {
                            m_RightNoticeSprite.gameObject.SetActive(false);

                            if (!Global.DataMgr.SetAtlasSprite2D(m_CurNotic.SpriteId, m_RightNoticeSprite2D, true))
                            {
                                m_RightNoticeSprite2D.gameObject.SetActive(false);
                            }
                            else
                            {
                                m_RightNoticeSprite2D.gameObject.SetActive(true);
                            }
                            
                        }
                        else
                        {
                            m_RightNoticeSprite.gameObject.SetActive(true);
                            m_RightNoticeSprite2D.gameObject.SetActive(false);
                        }
                        m_RightNoticeText1.gameObject.SetActive(true);
                        m_RightNoticeText1.text = m_CurNotic.Notic;
                        m_RightNoticeText2.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_RightNoticeSprite.gameObject.SetActive(false);
                        m_RightNoticeSprite2D.gameObject.SetActive(false);
                        m_RightNoticeText1.gameObject.SetActive(false);
                        m_RightNoticeText2.gameObject.SetActive(true);
                        m_RightNoticeText2.text = m_CurNotic.Notic;
                    }
                }
                break;
        }

        m_RightNoticeTweenPosition.gameObject.SetActive(true);
        m_RightNoticeTweenPosition.PlayForward();
    }


    /// <summary>
    /// Tween finish callback. A positive amountPerDelta means the slide-in finished, so the notice
    /// is held for 1.5 s; a negative one means the slide-out finished, so the next notice is shown
    /// or the panel is closed.
    /// </summary>
    public void OnRightNoticTweenFinish()
    {
        if (UITweener.current.amountPerDelta > 0)
        {
            StartCoroutine("Coroutine_RightNoticShowTime");
        }
        else
        {
            CheckShowRightNotic();
        }
    }

    private IEnumerator Coroutine_RightNoticShowTime()
    {
        yield return new WaitForSeconds(1.5f);
        m_RightNoticeTweenPosition.PlayReverse();
    }

    void CheckShowRightNotic()
    {
        if (m_NoticInfo.Count > 0)
        {
            ShowRightNotic();
        }
        else
        {
            m_NoticShow = false;
            m_RightNoticeTweenPosition.gameObject.SetActive(false);

            // Resetting the current notice stops a later quest notice from matching the one that
            // has just closed.
            m_CurNotic.Type = ENoticType.None;
            m_CurNotic.Id = 0;
            m_CurNotic.SpriteId = 0;
            m_CurNotic.Notic = null;
        }
    }

    /*
     * Point Add Notics...
     */
    public enum EPointNoticType
    {
        Cristal,
        Money,
        Ian,
        Skill,          // 기술점수
        Action,         // 액션점수
        Achieve,        // 업적
        Guild,          // 길드점수
        Arena,          // 아레나
        Chaos,          // 카오스배틀
        Exp,
        Max,
    };
    
    public struct SPointNotice
    {
        public EPointNoticType Type;
        public GameObject PointNotice;
        public TweenCountPoint Point;
        /// <summary>
        /// Time.time deadline after which the sweep coroutine destroys the counter.
        /// </summary>
        public float ShowEndTime;
    };

    Dictionary<EPointNoticType, SPointNotice> m_PointNoticeList = new Dictionary<EPointNoticType, SPointNotice>();
        
    /// <summary>
    /// Any EPOINT_TYPE without a case maps to Max.
    /// </summary>
    EPointNoticType TypeToNoticType(EPOINT_TYPE Type)
    {
        switch (Type)
        {
            case EPOINT_TYPE.POINT_TYPE_CRISTAL:
                return EPointNoticType.Cristal;
            case EPOINT_TYPE.POINT_TYPE_MONEY:
                return EPointNoticType.Money;
            case EPOINT_TYPE.POINT_TYPE_IAN:
                return EPointNoticType.Ian;
            case EPOINT_TYPE.POINT_TYPE_SKILL:
                return EPointNoticType.Skill;
            case EPOINT_TYPE.POINT_TYPE_ACTION:
                return EPointNoticType.Action;
            case EPOINT_TYPE.POINT_TYPE_ACHIEVE:
                return EPointNoticType.Achieve;
            case EPOINT_TYPE.POINT_TYPE_GUILD:
                return EPointNoticType.Guild;
            case EPOINT_TYPE.POINT_TYPE_ARENA:
                return EPointNoticType.Arena;
            case EPOINT_TYPE.POINT_TYPE_CHAOS:
                return EPointNoticType.Chaos;
        }
        return EPointNoticType.Max;
    }

    /// <summary>
    /// Exp and Max map to POINT_TYPE_MAX, which SetPointNotice treats as the experience icon.
    /// </summary>
    EPOINT_TYPE NoticTypeToType(EPointNoticType Type)
    {
        switch (Type)
        {
            case EPointNoticType.Cristal:
                return EPOINT_TYPE.POINT_TYPE_CRISTAL;
            case EPointNoticType.Money:
                return EPOINT_TYPE.POINT_TYPE_MONEY;
            case EPointNoticType.Ian:
                return EPOINT_TYPE.POINT_TYPE_IAN;
            case EPointNoticType.Skill:
                return EPOINT_TYPE.POINT_TYPE_SKILL;
            case EPointNoticType.Action:
                return EPOINT_TYPE.POINT_TYPE_ACTION;
            case EPointNoticType.Achieve:
                return EPOINT_TYPE.POINT_TYPE_ACHIEVE;
            case EPointNoticType.Guild:
                return EPOINT_TYPE.POINT_TYPE_GUILD;
            case EPointNoticType.Arena:
                return EPOINT_TYPE.POINT_TYPE_ARENA;
            case EPointNoticType.Chaos:
                return EPOINT_TYPE.POINT_TYPE_CHAOS;
        }
        return EPOINT_TYPE.POINT_TYPE_MAX;
    }
    
    /// <summary>
    /// Returns true at once if a counter of this type exists. Otherwise it instantiates the prefab
    /// under m_PointNotice, sets its icon, and starts the counter at 0 with a 3 s deadline. The
    /// prefab must contain a TweenCountPoint. Returns false only when the prefab or the child is
    /// null.
    /// </summary>
    public bool SetPointNotice(EPointNoticType Type)
    {
        if (m_PointNoticeList.ContainsKey(Type))
        {
            return true;
        }

        GameObject Notic;
        Notic = m_PointNotice_Prefab;
        if (Notic != null)
        {
            Notic = NGUITools.AddChild(m_PointNotice, Notic);
            if (Notic != null)
            {
                NGUITools.SetChildLayer(m_PointNotice.transform, m_PointNotice.layer);
                Notic.SetActive(true);
                UI2DSprite Sprite = Notic.GetComponentInChildren<UI2DSprite>();
                if (Sprite != null)
                {
                    EPOINT_TYPE Index = NoticTypeToType(Type);
                    if (Index != EPOINT_TYPE.POINT_TYPE_MAX)
                    {
                        Global.DataMgr.SetPointSprite2D(Index, Sprite);
                    }
                    else
                    {
                        Global.DataMgr.SetExpSprite2D(Sprite);
                    }
                }
                SPointNotice info;
                info.Type = Type;
                info.PointNotice = Notic;
                info.ShowEndTime = Time.time + 3.0f;
                info.Point = Notic.GetComponentInChildren<TweenCountPoint>();
                info.Point.from = 0;
                info.Point.to = 0;
                m_PointNoticeList.Add(Type, info);
                RePosition();
                return true;
            }
        }
        return false;
    }
    
    public void AddPointNotice(EPOINT_TYPE Type, Int64 AddPoint) 
    {
        AddPointNotice(TypeToNoticType(Type), AddPoint);
    }
    
    /// <summary>
    /// The panel is activated before the counter is created, so the new child appears immediately.
    /// </summary>
    public void AddPointNotice(EPointNoticType Type, Int64 AddPoint) 
    {
        if (!m_PointNotice.gameObject.activeSelf)
        {
            m_PointNotice.gameObject.SetActive(true);
        }
        if(!SetPointNotice(Type))
        {
            return;
        }

        // SPointNotice is a struct, so this is a copy and must be written back to the dictionary
        // after editing. For example, a counter showing 100 plus 50 tweens from 100 to 150, and
        // its deadline moves to now + 3 s.
        SPointNotice info = m_PointNoticeList[Type];
        info.ShowEndTime = Time.time + 3.0f;
        info.Point.from = info.Point.value;
        info.Point.to = info.Point.value + AddPoint;
            
        info.Point.ResetToBeginning();
        info.Point.PlayForward();
        m_PointNoticeList[Type] = info;

        // The sweep coroutine is started only if it is not already running.
        if (!m_bPointCheck)
        {
            m_bPointCheck = true;
            StopCoroutine("Coroutine_PointNotice");
            StartCoroutine("Coroutine_PointNotice");
        }
    }
    
    void PointNoticeCler()
    {
        m_bPointCheck = false;
        StopCoroutine("Coroutine_PointNotice");
        for (int i = 0; i < (int)EPointNoticType.Max; ++i)
        {
            if (m_PointNoticeList.ContainsKey((EPointNoticType)i))
            {
                Destroy(m_PointNoticeList[(EPointNoticType)i].PointNotice);
                m_PointNoticeList.Remove((EPointNoticType)i);
            }
        }
    }
        
    /// <summary>
    /// Stacks counters 30 units apart in enum order; with only Money and Exp present, Money sits at
    /// y 0 and Exp at y 30.
    /// </summary>
    void RePosition()
    {
        int Index = 0;
        for (int i = 0; i < (int)EPointNoticType.Max; ++i)
        {
            if (m_PointNoticeList.ContainsKey((EPointNoticType)i))
            {
                SPointNotice info = m_PointNoticeList[(EPointNoticType)i];
                if (info.PointNotice != null)
                {
                    info.PointNotice.transform.localPosition = new Vector3(0, 30 * Index, 0);
                    Index++;
                }
            }
        }
    }

    bool m_bPointCheck;
    /// <summary>
    /// Every 0.5 s, removes expired counters and restacks the rest. Iterating by enum index rather
    /// than over the dictionary allows removal inside the loop. Once a pass begins with no
    /// counters, the flag is cleared and the loop exits at its next check.
    /// </summary>
    IEnumerator Coroutine_PointNotice()
    {
        WaitForSeconds Wait = new WaitForSeconds(0.5f);
        while (m_bPointCheck)
        {
            if (m_PointNoticeList.Count == 0)
            {
                m_bPointCheck = false;
            }

            for(int i = 0; i<(int)EPointNoticType.Max; ++i)
            {
                if (m_PointNoticeList.ContainsKey((EPointNoticType)i))
                {
                    SPointNotice PointNotice = m_PointNoticeList[(EPointNoticType)i];
                    if (PointNotice.ShowEndTime < Time.time)
                    {
                        Destroy(PointNotice.PointNotice);
                        m_PointNoticeList.Remove((EPointNoticType)i);
                    }
                }
            }
            RePosition();

            yield return Wait;
        }
    }
}
