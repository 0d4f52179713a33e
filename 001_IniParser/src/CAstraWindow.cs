/*
 * Lets the player place up to three booty definitions, taken from one dictionary, into numbered
 * quick slots. Opening the window rebuilds the grid of entries and reads the current slot contents
 * from the slot manager. Closing it sends all three slot ids back as one quick-slot registration.
 * Equipping takes two steps: TryEquipAstra stores a selected id and shows the equip buttons, then
 * EquipSlot writes that id into the pressed button's slot and returns the window to its idle
 * state. m_iEquipAstraId is the slot state shared by EquipSlotMove, IsTryEquip and the close-time
 * request, and the guide methods add and remove an extra click handler on the help button.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAstraWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public CButtonControl[] m_EquipBtns;
    public TweenAlpha[] m_EquipBtnBack;
    public TweenScale[] m_EquipArrow;
    public CButtonControl[] m_RemovalBtns;
    public UI2DSprite[] m_EquipSprite;
    public UISprite[] m_EquipGrade;
    public UILabel[] m_LevelLabel;
    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;
    public CAstraToolTip m_AstraToolTip;
    public TweenPosition[] m_AstraTween;


    /// <summary>
    /// Set by TryEquipAstra and consumed by the next EquipSlot call; 0 means nothing is selected.
    /// </summary>
    private ushort m_iSelectAtraId = 0;
    /// <summary>
    /// One entry per equip slot; 0 means the slot is empty, and the index maps to
    /// EQUICK_SLOT.EQUICK_SLOT_ASTRA1 plus the index.
    /// </summary>
    private ushort[] m_iEquipAstraId = new ushort[3] { 0, 0, 0 };
    /// <summary>
    /// Refilled by the data manager on each load; each key's list is scanned from last to first to
    /// find an entry the player holds.
    /// </summary>
    private Dictionary<ushort, List<SBootyDEF>> m_AstraDic = new Dictionary<ushort, List<SBootyDEF>>();

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
        m_HelpPanel.gameObject.SetActive(false);
    }

    public override void OnActive(bool bActive)
    {
        if (bActive == true)
        {
            // When the advice was already seen, making to equal from leaves the color tween on one
            // still color instead of animating.
            if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ASTRA) == false)
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }

            LoadAstraData();
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_ASTRA, true);
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_ASTRA_OPEN, true);
        }
        else
        {
            // Slot edits exist only in m_iEquipAstraId while the window is open, so closing is the
            // point where they reach the slot manager and the network request.
            ReqRegisterAstraSlot();
        }
    }

    void ReqRegisterAstraSlot()
    {
        PacketDataDef.QUICKSLOT_INFO[] QuickSlotList = new PacketDataDef.QUICKSLOT_INFO[m_iEquipAstraId.Length];
        for (int i = 0; i < m_iEquipAstraId.Length; ++i)
        {
            // Slot index 0 maps to EQUICK_SLOT_ASTRA1, index 1 to the next enum value, and so on;
            // an empty slot is sent with ObjectId 0.
            QuickSlotList[i].SlotId = (ushort)(i + (int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1);
            QuickSlotList[i].ObjectId = m_iEquipAstraId[i];
            Global.SlotMgr.AddQuitSlot(QuickSlotList[i]);
        }

        if (0 < QuickSlotList.Length)
        {
            Global.NetworkMgr.ReqRegisterQuickSlotList(QuickSlotList);
        }
    }

    void LoadAstraData()
    {
        // Clear must run first because it zeroes the slot ids and hides the buttons; LoadSetSlot
        // then refills only the slots the slot manager reports.
        Clear();
        LoadAstraList();
        LoadSetSlot();
    }

    void Clear()
    {
        m_Grid.ClearItem(true);

        for (int i = 0; i < m_EquipBtns.Length; ++i)
        {
            // m_TempData carries the slot index, so EquipSlot and RemovalSlot know which slot the
            // pressed button belongs to.
            m_EquipBtns[i].m_TempData = (ushort)i;
            m_EquipBtns[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_RemovalBtns.Length; ++i)
        {
            m_RemovalBtns[i].m_TempData = (ushort)i;
            m_RemovalBtns[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_iEquipAstraId.Length; ++i)
            m_iEquipAstraId[i] = 0;

        // Slot tweens stay off here; LoadSetSlot turns them back on for the slots it fills.
        EquipSlotMove(false);
        m_iSelectAtraId = 0;
    }

    void LoadAstraList()
    {
        Global.DataMgr.GetBootyAstraDic(out m_AstraDic);

        List<SBootyDEF?> AstraEmptyList = new List<SBootyDEF?>();

        if (m_AstraDic != null)
        {
            var AstraEnumerator = m_AstraDic.GetEnumerator();

            while (AstraEnumerator.MoveNext())
            {
                // Walks each list backwards and adds only the first entry whose amount is
                // positive, so one key yields at most one grid cell.
                for (int i = AstraEnumerator.Current.Value.Count - 1; i >= 0; --i)
                {
                    var Booty = Global.BootyMgr.GetBooty(AstraEnumerator.Current.Value[i].Id);

                    if (Booty != null)
                    {
                        if (0 < Booty.GetAmount())
                        {
                            CAstradata newItem = new CAstradata();

                            newItem.m_Win = this;
                            newItem.m_BootyDef = AstraEnumerator.Current.Value[i];

                            m_Grid.AddItem(newItem, false);
                            break;
                        }
                    }
                    else if(i == 0)
                    {
                        // Reached only when the index-0 entry has no booty instance; such entries
                        // are added after all held ones, so they appear at the end of the grid.
                        AstraEmptyList.Add(AstraEnumerator.Current.Value[i]);
                    }
                }
            }

            for (int i = 0; i < AstraEmptyList.Count; ++i)
            {
                CAstradata newItem = new CAstradata();
                newItem.m_Win = this;
                newItem.m_BootyDef = AstraEmptyList[i];

                m_Grid.AddItem(newItem, false);
            }
        }

        m_Grid.UpdateAllCellData();
    }

    void LoadSetSlot()
    {
        for (int i = ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1); i <= (int)EQUICK_SLOT.EQUICK_SLOT_ASTRA3; ++i)
        {
            ushort BootyId = Global.SlotMgr.GetAstra((EQUICK_SLOT)i);
            SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(BootyId);

            if(BootyDef != null)
            {
                // The array index is i minus ASTRA1, so ASTRA1 gives 0 and each later slot the
                // next index; every array write has its own length guard.
                if (m_iEquipAstraId.Length > i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1))
                {
                    m_iEquipAstraId[i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)] = BootyId;
                }

                if (m_RemovalBtns.Length > i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1))
                {
                    m_RemovalBtns[i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)].gameObject.SetActive(true);
                    m_RemovalBtns[i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)].m_Button.isEnabled = true;
                }

                if (m_EquipSprite.Length > i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1))
                {
                    Global.DataMgr.SetAtlasSprite2D((uint)BootyDef.Value.ModelId, m_EquipSprite[i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)], true);
                    // m_EquipGrade and m_LevelLabel rely on the m_EquipSprite length guard, so
                    // they must be at least as long as that array.
                    Global.DataMgr.SetAtlasSprite((uint)(UIAtlasIdDef.ItemGrade + BootyDef.Value.Grade), m_EquipGrade[i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)]);

                    CBooty Booty = Global.BootyMgr.GetBooty(BootyDef.Value.Id);

                    if (Booty != null)
                    {
                        m_LevelLabel[i - ((int)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)].text = string.Format("{0}", Booty.GetLevel());
                    }
                }
            }
        }

        EquipSlotMove(true);
    }

    public void OnHelpButtonClick()
    {
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;

        // The first press of help marks the advice as seen, so later openings skip the tween
        // replay in OnActive.
        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ASTRA))
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_ASTRA);
        }

        if (m_HelpPanel.gameObject.activeSelf)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);
            // Opening the help panel also hides any item tooltip.
            Global.ItemMgr.HideToolTip();
        }
    }


    public void EquipSlot(CButtonControl BtnCtrl)
    {
        if (null == BtnCtrl)
            return;

        // Rejects a slot index past the end of either array before any indexing happens.
        if (m_EquipBtns.Length - 1 < BtnCtrl.m_TempData)
            return;

        if (m_EquipSprite.Length - 1 < BtnCtrl.m_TempData)
            return;

        SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_iSelectAtraId);
        // The selection is cleared before the null check, so a failed lookup also ends it; another
        // equip needs a new TryEquipAstra call.
        m_iSelectAtraId = 0;

        if (BootyDef == null)
            return;

        // Overwrites whatever id the slot held; IsTryEquip is the check that can keep one id out
        // of two slots.
        m_iEquipAstraId[BtnCtrl.m_TempData] = BootyDef.Value.Id;
        m_RemovalBtns[BtnCtrl.m_TempData].gameObject.SetActive(true);
        m_RemovalBtns[BtnCtrl.m_TempData].m_Button.normalSprite2D = null;

        Global.DataMgr.SetAtlasSprite2D((uint)BootyDef.Value.ModelId, m_EquipSprite[BtnCtrl.m_TempData], true);
        Global.DataMgr.SetAtlasSprite((uint)(UIAtlasIdDef.ItemGrade + BootyDef.Value.Grade), m_EquipGrade[BtnCtrl.m_TempData]);

        CBooty Booty = Global.BootyMgr.GetBooty(BootyDef.Value.Id);
        if (Booty != null)
        {
            m_LevelLabel[BtnCtrl.m_TempData].text = string.Format("{0}", Booty.GetLevel());
        }


        // Restores the idle state that TryEquipAstra left: removal buttons usable, equip buttons
        // hidden, tweens running for filled slots.
        RemovalBtnEnable(true);

        SetActiveEquipBtn(false);

        EquipSlotMove(true);
    }

    public void RemovalSlot(CButtonControl BtnCtrl)
    {
        if (null == BtnCtrl)
            return;

        if (m_EquipBtns.Length - 1 < BtnCtrl.m_TempData)
            return;

        if (m_EquipSprite.Length - 1 < BtnCtrl.m_TempData)
            return;

        if (m_iEquipAstraId.Length - 1 < BtnCtrl.m_TempData)
            return;

        // The confirmation only opens when the slot's id resolves to a definition; otherwise the
        // click does nothing.
        SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_iEquipAstraId[BtnCtrl.m_TempData]);

        if (BootyDef != null)
        {
            string Msg = string.Format(Global.DataMgr.GetInterFaceText(936), Global.DataMgr.GetNameText(BootyDef.Value.NameId));

            // The callback captures BtnCtrl, so the slot index is read when the player answers,
            // not when the box opens.
            Global.WindowMgr.CreateMsgBox(Msg, EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
            {
                if (bResult == true)
                {
                    m_iEquipAstraId[BtnCtrl.m_TempData] = 0;
                    m_RemovalBtns[BtnCtrl.m_TempData].gameObject.SetActive(false);

                    m_iSelectAtraId = 0;

                    RemovalBtnEnable(true);

                    SetActiveEquipBtn(false);

                    EquipSlotMove(true);
                }

            });
        }
    }

    public void SetAstraToolTip(SBootyDEF? BootyDef)
    {
        if (BootyDef != null)
        {
            // Showing a tooltip also leaves equip-selection mode and restores the idle slot
            // display.
            SetActiveEquipBtn(false);
            RemovalBtnEnable(true);
            EquipSlotMove(true);

            m_AstraToolTip.show((SBootyDEF?)BootyDef, this);
        }
    }

    /// <summary>
    /// Enters selection mode; EquipSlot reads m_iSelectAtraId when an equip button is then pressed.
    /// </summary>
    public void TryEquipAstra(ushort Id)
    {
        m_iSelectAtraId = Id;

        // Removal buttons are disabled so that a removal cannot run while an equip is pending.
        RemovalBtnEnable(false);

        SetActiveEquipBtn(true);

        for (int i = 0; i < m_EquipBtnBack.Length; ++i)
        {
            m_EquipBtnBack[i].ResetToBeginning();
            m_EquipBtnBack[i].PlayForward();
        }

        for (int i = 0; i < m_EquipArrow.Length; ++i)
        {
            m_EquipArrow[i].ResetToBeginning();
            m_EquipArrow[i].PlayForward();
        }

        EquipSlotMove(false);
    }

    /// <summary>
    /// Returns false when Id already sits in any slot, otherwise true; with slots {5, 0, 0}, Id 5
    /// gives false and Id 7 gives true.
    /// </summary>
    public bool IsTryEquip(ushort Id)
    {
        for (int i = 0; i < m_iEquipAstraId.Length; ++i)
        {
            if (m_iEquipAstraId[i] == Id)
            {
                return false;
            }
        }

        return true;
    }

    void SetActiveEquipBtn(bool bActive)
    {
        for (int i = 0; i < m_EquipBtns.Length; ++i)
        {
            m_EquipBtns[i].gameObject.SetActive(bActive);
        }
    }

    void RemovalBtnEnable(bool bEnable)
    {
        for (int i = 0; i < m_RemovalBtns.Length; ++i)
        {
            // Hidden removal buttons belong to empty slots and are left untouched.
            if (m_RemovalBtns[i].gameObject.activeSelf)
            {
                m_RemovalBtns[i].m_Button.isEnabled = bEnable;
            }
        }
    }
    void EquipSlotMove(bool bMove)
    {
        if (bMove)
        {
            for (int i = 0; i < m_AstraTween.Length; ++i)
            {
                if (i < m_iEquipAstraId.Length)
                {
                    // Only filled slots get their tween enabled, with the delay forced to 0 so it
                    // starts at once.
                    if (m_iEquipAstraId[i] != 0)
                    {
                        m_AstraTween[i].enabled = true;
                        if (m_AstraTween[i].delay != 0)
                        {
                            m_AstraTween[i].delay = 0;
                        }
                    }
                    else
                    {
                        m_AstraTween[i].enabled = false;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < m_AstraTween.Length; ++i)
            {
                m_AstraTween[i].enabled = false;
            }
        }
    }
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;

        switch (step)
        {
            case EGUIDE_STEP.Astra_UI_End:
                {
                    // Finds the help button and its Background widget; the caller receives them
                    // through the out parameters.
                    UIButton btn = FindButton("WindowBack/Help/HelpBtn", out widget);

                    if (btn != null)
                    {
                        var del = new EventDelegate(target, FunctionName);

                        // The guide delegate is appended after any existing handlers, and
                        // DisableGuide relies on that position.
                        btn.onClick.Add(del);

                        go = btn.gameObject;
                    }
                }
                break;
            default:
                Debug.LogError("Astra Guide Out of Range..." + step.ToString());
                return;
        }
    }
    public void DisableGuide(EGUIDE_STEP curStep)
    {
        UIWidget widget;

        switch (curStep)
        {
            case EGUIDE_STEP.Astra_UI_Close:
                {
                    UIButton btn = FindButton("WindowBack/Help/HelpBtn", out widget);

                    if (btn != null)
                    {
                        // Removes the second onClick entry, where EnableGuide's delegate sits if
                        // the button had exactly one handler before; with fewer than two entries
                        // nothing is removed.
                        if (btn.onClick.Count >= 2)
                            btn.onClick.RemoveAt(1);
                    }
                }
                break;
        }
        return;
    }
    UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;

        // Returns null and logs an error when either the named child or its Background child is
        // missing, leaving widget null.
        var child = transform.FindChild(childName);

        if (child == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        var btn = child.GetComponent<UIButton>();
        var back = btn.transform.FindChild("Background");

        if (back == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = back.GetComponent<UIWidget>();
        return btn;
    }
}
