/*
 * Fills an item tooltip window from either a bare item definition or an owned item instance, and
 * turns its action buttons into calls on other windows and managers. Both SetItemToolTip overloads
 * start with Clear, fill the header through SetInfo_Item and the price through SetOther, and then
 * pick an ability view or plain description text by item type. Only the instance overload stores
 * the item in m_Item, opens the tab bar, starts the lifetime countdown and adds buttons. Tab
 * toggles call OnTab0 to OnTab3, which redraw the ability panel from m_Item, and each button
 * carries an EBUTTON_FUNC in m_TempData that OnBtnTip passes to TipButtonFunction. One
 * StringBuilder is shared by all text building, including the once-per-second lifetime coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// InitWindow has to run before any SetItemToolTip call, because the icon instances it creates are
/// used by every clear and fill method below.
/// </summary>
public class CItemToolTip : CWindow
{
    // Group
    public CItemInfoWindow m_ItemInfoWindow = null;

    // Inspector
    public UILabel      m_ItemName      = null;
    /// <summary>
    /// Position holder only: InitWindow creates the real item icon as a child of this sprite's
    /// GameObject.
    /// </summary>
    public UISprite     m_ItemIconPos   = null;
    private CIcon2D     m_ItemIcon      = null;
    public UILabel      m_ItemType      = null;
    public UILabel      m_ItemClass     = null;
    public UILabel      m_ItemLv        = null;
    public UILabel      m_ItemItemGearscore = null;
    public UILabel      m_ItemText      = null;
    public UILabel      m_ItemGrade     = null;

    public GameObject   m_Tap           = null;
    /// <summary>
    /// ResetTab enables index 1 for enhance, index 2 for polishing, reforge or decompose, and index
    /// 3 for craft, then re-selects m_SelectTapIdx, the index that OnTab0 to OnTab3 store. The
    /// array therefore needs at least four entries.
    /// </summary>
    public UIToggle[]   m_TabBtn        = null;

    public GameObject   m_Ability       = null;
    public UILabel      m_AbilityTitle  = null;
    public UILabel      m_AbilityLabel  = null;

    public GameObject   m_Socket        = null;
    /// <summary>
    /// m_SocketLabel, m_SocketIconPos and m_SocketIcon are indexed together in ClearAbility and
    /// SetCraftAbility, so the two inspector arrays must have the same length.
    /// </summary>
    public UILabel[]    m_SocketLabel   = null;
    public UISprite[]   m_SocketIconPos = null;
    private CIcon2D[]   m_SocketIcon    = null;

    public GameObject   m_Other         = null;
    public UILabel      m_PriceLabel    = null;
    public UILabel      m_LifeTimeLabel = null;

    public GameObject   m_Buttons       = null;
    /// <summary>
    /// SetButton addresses slots by fixed index 0 to 3. Each slot it turns on must be assigned,
    /// while ClearButton skips null entries.
    /// </summary>
    public CButtonControl[] m_TipButtons = null;
    public CButtonControl   m_Delete    = null;

    /// <summary>
    /// Written by the OnTab handlers and re-selected by ResetTab for the next item. The same tab
    /// therefore stays open across tooltips until ClearTabIdx sets it back to 0.
    /// </summary>
    private int m_SelectTapIdx      = 0;
    /// <summary>
    /// Item instance being shown. It is null after Clear and stays null on the definition-only
    /// path. Button actions, tab handlers and the lifetime coroutine all read it.
    /// </summary>
    private CItem m_Item = null;
    /// <summary>
    /// Each formatting method clears this builder before using it. The lifetime coroutine uses it
    /// too, but it only runs between frames, so its text never interleaves with the synchronous
    /// builders.
    /// </summary>
    protected System.Text.StringBuilder SB = new System.Text.StringBuilder();

    /// <summary>
    /// SetButton stores one of these codes in a button's m_TempData, and OnBtnTip reads it back.
    /// NONE marks a button with no action; it falls into the default branch of TipButtonFunction.
    /// </summary>
    public enum EBUTTON_FUNC
    {
        NONE = 0,
        USE,
        SELL,
        REMOVE,
        SELECT,
        CRAFT,
        CRAFTATTACH,
        CRAFTDETACH,
        QUICKSLOT1,
        QUICKSLOT2,
        UPGRADE,
        ALCHEMY,
        DECOMPOSE,
        DESCENT,
        DESCENTMATERIAL,
        ENHANCED,
    }

    public CItem mItem { get { return m_Item; } }

    protected override void InitWindow()
    {
        // 아이템 Icon.
        m_ItemIcon      = Global.WindowMgr.CreateIcon2D(m_ItemIconPos.gameObject).GetComponent<CIcon2D>();
        m_ItemIcon.SetEquipSprite();
        // One socket icon is created per position sprite and each is resized to 40 by 40, so
        // m_SocketIcon always matches m_SocketIconPos in length.
        m_SocketIcon    = new CIcon2D[m_SocketIconPos.Length];
        for (int i = 0; i < m_SocketIconPos.Length; ++i)
        {
            m_SocketIcon[i] = Global.WindowMgr.CreateIcon2D(m_SocketIconPos[i].gameObject).GetComponent<CIcon2D>();
            m_SocketIcon[i].SetSize(40, 40);
        }

        // Clear runs last because it resets icons that exist only once the instances above are
        // created, and it leaves every label blank for the first tooltip.
        Clear();

    }

    /// <summary>
    /// Makes the next instance tooltip open on tab 0 instead of the tab that was last viewed.
    /// </summary>
    public void ClearTabIdx()
    {
        m_SelectTapIdx = 0;
    }

    // Interface
    private void Clear()
    {
        // The lifetime countdown reads m_Item, so it stops with it.
        StopCoroutine("Coroutine_LifeTime");
        // Only the instance overload assigns m_Item again. A definition-only tooltip therefore
        // leaves it null, and nothing there reads it.
        m_Item = null;
        ClearInfo();
        ClearAbility(true);
        ClearOther();
        ClearButton();
        // The tab bar starts hidden. Only the equipment branch of the instance overload turns it
        // back on.
        m_Tap.gameObject.SetActive(false);
    }

    private void ClearInfo()
    {
        m_ItemName.text         = string.Empty;
        m_ItemType.text         = string.Empty;
        m_ItemClass.text        = string.Empty;
        m_ItemLv.text           = string.Empty;
        m_ItemItemGearscore.text      = string.Empty;
        m_ItemText.text         = string.Empty;
        m_ItemGrade.text        = string.Empty;

        // Resets the icon image, clears the "+N" enhance text and drops the equipped mark set by a
        // compare view.
        m_ItemIcon.SetDefaultSprite();
        m_ItemIcon.SetTopTextLabel(string.Empty);
        m_ItemIcon.SetEquip(false);
    }

    /// <summary>
    /// SetCraftAbility passes false because it sets the socket panel's visibility itself after
    /// filling it. Socket texts and icons are blanked in both cases.
    /// </summary>
    private void ClearAbility(bool DisableSocket)
    {
        m_AbilityTitle.text     = string.Empty;
        m_AbilityLabel.text     = string.Empty;
        if (DisableSocket)
            m_Socket.SetActive(false);
        for (int i = 0; i < m_SocketLabel.Length; ++i)
        {
            m_SocketLabel[i].text   = string.Empty;
            m_SocketIcon[i].SetDefaultSprite();
        }
    }

    private void ClearOther()
    {
        m_PriceLabel.text       = string.Empty;
        m_LifeTimeLabel.text    = string.Empty;
    }

    private void ClearButton()
    {
        // Null slots are skipped. Every assigned slot is hidden and reset to NONE, so a button
        // left over from the previous item cannot fire its old action.
        for (int i = 0; i < m_TipButtons.Length; ++i)
        {
            if (m_TipButtons[i] != null)
            {
                m_TipButtons[i].gameObject.SetActive(false);
                m_TipButtons[i].m_TempData = EBUTTON_FUNC.NONE;
            }
        }
        // Hides the button bar and the separate delete button. SetButton turns back on only what
        // the current item and tooltip type need.
        m_Buttons.gameObject.SetActive(false);
        m_Delete.gameObject.SetActive(false);
        m_Delete.m_TempData = EBUTTON_FUNC.NONE;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
    }

    /// <summary>
    /// Shows a bare definition: header, ability list or description, and price. There are no tabs,
    /// buttons or lifetime countdown, and no item is remembered.
    /// </summary>
    public void SetItemToolTip(SItemDEF? Def, EITEM_TOOL_TIP_TYPE Type, bool bCompare)
    {
        Clear();

        SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def));

        if (Def.HasValue)
        {
            // Weapon, armour, accessory and costume definitions list their fixed ability table.
            // SetBaseAbility also hides the tab bar.
            if (Def.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_WEAPON || Def.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_ARMOR
                || Def.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_ACCESSORY || Def.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_COSTUME)
            {
                m_Ability.gameObject.SetActive(true);
                SetBaseAbility(Def);
            }
            else
            {
                // Shop items that carry an ability table show those stats.
                if (Def.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_BOX && Def.Value.AbilityId > 0)
                {
                    m_Tap.gameObject.SetActive(false);
                    m_Ability.gameObject.SetActive(true);
                    SetBaseAbility(Def);
                }
                else
                {
                    // Other items show the tooltip text followed by the sub tooltip instead of an
                    // ability panel.
                    m_Ability.gameObject.SetActive(false);
                    SetSubToolTip(Def);
                }
            }
        }
        else
        {
            m_Ability.gameObject.SetActive(false);
        }

        SetOther(Def);
        // The definition view ends with every button hidden and set to NONE.
        ClearButton();
    }

    /// <summary>
    /// bCompare marks the icon as equipped and keeps the action buttons off. A locked item also
    /// gets no buttons.
    /// </summary>
    public void SetItemToolTip(CItem Item, EITEM_TOOL_TIP_TYPE Type, bool bCompare)
    {
        Clear();
        m_Item = Item;

        SetInfo_Item(Item);
        if (bCompare)
        {
            m_ItemIcon.SetEquip(true);
        }

        SetOther(Item);
        ClearButton();

        // Equipment opens the tab bar and lets ResetTab pick the view. A box with an ability table
        // shows combined totals through SetAllAbility without tabs. Any other item shows its
        // description text only.
        if (Item.ItemDef != null)
        {
            if (Item.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_WEAPON || Item.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_ARMOR
                || Item.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_ACCESSORY || Item.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_COSTUME)
            {
                m_Tap.gameObject.SetActive(true);
                m_Ability.gameObject.SetActive(true);
                // ResetTab only sets the toggles. The ability text is drawn by the OnTab handler
                // for the selected tab, not in this method.
                ResetTab(Item.ItemDef);
            }
            else
            {
                if (Item.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_BOX && Item.ItemDef.Value.AbilityId > 0)
                {
                    m_Tap.gameObject.SetActive(false);
                    m_Ability.gameObject.SetActive(true);
                    SetAllAbility(m_Item);
                }
                else
                {
                    m_Tap.gameObject.SetActive(false);
                    m_Ability.gameObject.SetActive(false);
                    SetSubToolTip(Item.ItemDef);
                }
            }
        }
        else
        {
            m_Ability.gameObject.SetActive(false);
            m_Tap.gameObject.SetActive(false);
        }

        // Buttons are added after ClearButton has reset every slot, so only the actions for this
        // item and tooltip type remain.
        if (bCompare == false)
        {
            if (m_Item.IsLock() == false)
            {
                SetButton(Item.ItemDef, Item, Type);
            }
        }
    }

    /// <summary>
    /// After the common header, an enhanced item gets its level as top text on the icon. For
    /// example, an enhance level of 7 shows "+7"; level 0 leaves the text empty.
    /// </summary>
    private void SetInfo_Item(CItem Item)
    {
        SetInfo_Item(Item.ItemDef, Global.ItemMgr.Calculate_ItemGearscore(Item));
        if (Item.GetEnhanced() > 0)
        {
            SB.Clear();
            SB.AppendFormat("+{0}", Item.GetEnhanced());
            m_ItemIcon.SetTopTextLabel(SB.ToString());
        }
    }
    /// <summary>
    /// Gearscore here comes from the definition alone, without any per-instance enhancement.
    /// </summary>
    private void SetInfo_Item(SItemDEF? Def)
    {
        SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def));
    }

    /// <summary>
    /// Clears the header first so that lines which are skipped below stay blank. The grade line is
    /// written only for weapons, armour and accessories; costumes get no grade.
    /// </summary>
    private void SetInfo_Item(SItemDEF? Def, float ItemGearscore)
    {
        ClearInfo();

        SB.Clear();
        m_ItemName.text = Global.DataMgr.GetNameText(Def.Value.NameId);
        m_ItemIcon.SetSprite(Def.Value.IconId);

        EITEM_TYPE Type = (EITEM_TYPE)Def.Value.Type;
        if (Type == EITEM_TYPE.ITEM_TYPE_WEAPON || Type == EITEM_TYPE.ITEM_TYPE_ARMOR || Type == EITEM_TYPE.ITEM_TYPE_ACCESSORY)
        {
            m_ItemGrade.text = SetItemGrade((EITEM_GRADE)Def.Value.Grade);
        }
        else
        {
            m_ItemGrade.text = string.Empty;
        }

        SB.Clear();
        // The type, class and level lines come from the limit record named by LimitId. Without a
        // limit record, equipment shows no type line and other items fall back to the generic type
        // text.
        SItemLimit? Limit = Global.DataMgr.GetItemLimit(Def.Value.LimitId);
        if (Limit != null)
        {
            // Each family maps its sub-type onto a block of interface texts by its offset from the
            // family's first sub-type. For example, an armour whose SubType is ARMGEAR + 2 reads
            // text 502. The default case uses 550 plus the item type instead.
            switch (Type)
            {
                case EITEM_TYPE.ITEM_TYPE_ARMOR:
                    SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(500 + Def.Value.SubType - (int)ESUBITEM_TYPE.ARMGEAR)));
                    m_ItemType.text = SB.ToString();
                    break;
                case EITEM_TYPE.ITEM_TYPE_ACCESSORY:
                    SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(510 + Def.Value.SubType - (int)ESUBITEM_TYPE.ARMLEATHER)));
                    m_ItemType.text = SB.ToString();
                    break;
                case EITEM_TYPE.ITEM_TYPE_COSTUME:
                    SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(520 + Def.Value.SubType - (int)ESUBITEM_TYPE.ARMCLOTH)));
                    m_ItemType.text = SB.ToString();
                    break;
                case EITEM_TYPE.ITEM_TYPE_POTION:
                    SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(530 + Def.Value.SubType - (int)ESUBITEM_TYPE.CONSUMABLE_POTION_HP_MP)));
                    m_ItemType.text = SB.ToString();
                    break;
                case EITEM_TYPE.ITEM_TYPE_TICKET:
                    SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(540 + Def.Value.SubType - (int)ESUBITEM_TYPE.CASH)));
                    m_ItemType.text = SB.ToString();
                    break;
                default:
                    SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(550 + Def.Value.Type)));
                    m_ItemType.text = SB.ToString();
                    break;
            }

            // A Class of 0 leaves the class line blank. Otherwise the name text id is 100 × Class
            // + 10000, so Class 3 reads name 10300.
            if (Limit.Value.Class != 0)
            {
                SB.Clear();
                SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(11), Global.DataMgr.GetNameText((uint)(100 * Limit.Value.Class + 10000)));
                m_ItemClass.text = SB.ToString();
            }

            // There are four cases. MinLev 10 with MaxLev 0 gives "label : 10". MinLev 0 with
            // MaxLev 20 gives "label : ~ 20". Both set give "label : 10 ~ 20". Both 0 leaves the
            // level line empty.
            if (Limit.Value.MinLev != 0 && Limit.Value.MaxLev == 0)
            {
                SB.Clear();
                SB.AppendFormat("{0} : {1}", Global.DataMgr.GetInterFaceText(200), Limit.Value.MinLev);
                m_ItemLv.text = SB.ToString();
            }
            else if (Limit.Value.MinLev == 0 && Limit.Value.MaxLev != 0)
            {
                SB.Clear();
                SB.AppendFormat("{0} : ~ {1}", Global.DataMgr.GetInterFaceText(200), Limit.Value.MaxLev);
                m_ItemLv.text = SB.ToString();
            }
            else if (Limit.Value.MinLev != 0 && Limit.Value.MaxLev != 0)
            {
                SB.Clear();
                SB.AppendFormat("{0} : {1} ~ {2}", Global.DataMgr.GetInterFaceText(200), Limit.Value.MinLev, Limit.Value.MaxLev);
                m_ItemLv.text = SB.ToString();
            }
            else
            {
                m_ItemLv.text = string.Empty;
            }
        }
        else
        {
            if (Type == EITEM_TYPE.ITEM_TYPE_WEAPON || Type == EITEM_TYPE.ITEM_TYPE_ARMOR || Type == EITEM_TYPE.ITEM_TYPE_ACCESSORY || Type == EITEM_TYPE.ITEM_TYPE_COSTUME)
            {
                m_ItemType.text = string.Empty;
            }
            else
            {
                SB.Clear();
                SB.AppendFormat("{0} : {1}\n", Global.DataMgr.GetInterFaceText(499), Global.DataMgr.GetInterFaceText((uint)(550 + Def.Value.Type)));
                m_ItemType.text = SB.ToString();
            }
        }

        // A gearscore of exactly zero leaves the line blank. Otherwise interface text 199 is
        // itself used as the format string, with the score as argument {0}.
        if(ItemGearscore !=0.0f) {
            SB.Clear();
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(199), ItemGearscore);
            m_ItemItemGearscore.text = SB.ToString();
        }
        
        // SetSubToolTip may later overwrite this label with the same text plus the sub tooltip.
        m_ItemText.text = Global.DataMgr.GetGameText(Def.Value.ToolTipId);
    }

    /// <summary>
    /// The three AppendLine calls end the main text's line and leave two blank lines before the sub
    /// tooltip. A SubToolTipId of 0 shows the main text alone.
    /// </summary>
    private void SetSubToolTip(SItemDEF? Def)
    {
        SB.Clear();
        SB.Append(Global.DataMgr.GetGameText(Def.Value.ToolTipId));
        if (Def.Value.SubToolTipId != 0)
        {
            SB.AppendLine();
            SB.AppendLine();
            SB.AppendLine();
            SB.Append(Global.DataMgr.GetGameText(Def.Value.SubToolTipId));
        }
        m_ItemText.text = SB.ToString();
    }

    /// <summary>
    /// Only the four listed grades map to interface texts 480 to 483. Any other grade returns an
    /// empty string without a lookup.
    /// </summary>
    private string SetItemGrade(EITEM_GRADE Grade)
    {
        uint TextID = 0;
        switch (Grade)
        {
            case EITEM_GRADE.ITEM_GRADE_NORMAL:        TextID = 480; break;
            case EITEM_GRADE.ITEM_GRADE_RARE:   TextID = 481; break;
            case EITEM_GRADE.ITEM_GRADE_UNIQUE: TextID = 482; break;
            case EITEM_GRADE.ITEM_GRADE_LEGEND: TextID = 483; break;
            default:                        return string.Empty;
        }

        return Global.DataMgr.GetInterFaceText(TextID);
    }

    /// <summary>
    /// Each stored value is multiplied by its type's scale before formatting. For example, a stored
    /// 12 with a scale text that parses to 0.5 is shown as 6. The title is set only when at least
    /// one line was written, and the tab bar is hidden.
    /// </summary>
    private void SetBaseAbility(SItemDEF? Def)
    {
        ClearAbility(true);
        SB.Clear();
        Dictionary<EITEMABILITY_TYPE, float> Ability = Global.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
        if (Ability != null)
        {
            // Every ability index from 0 up to MAX is read straight from the dictionary, so the
            // table must hold a key for each type or the indexer throws. Index i picks format text
            // 3300+i and scale text 3500+i; the scale is parsed as a float with Convert.ToSingle
            // in the invariant culture.
            for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEMABILITY_TYPE_END; ++i)
            {
                float Abl = Ability[((EITEMABILITY_TYPE)i)];
                if (Abl != 0)
                {
                    float point = Convert.ToSingle(Global.DataMgr.GetInterFaceText((uint)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText((uint)(3300 + i)), (Abl * point));
                    // The separator is skipped only after the final index. A non-zero value at an
                    // earlier index therefore still leaves a trailing newline when all later
                    // values are zero.
                    if ((i + 1) < (int)EITEMABILITY_TYPE.ITEMABILITY_TYPE_END)
                    {
                        SB.Append("\n");
                    }
                }
            }
        }

        m_AbilityLabel.text = SB.ToString();
        if (m_AbilityLabel.text.Length > 0)
        {
            m_AbilityTitle.text = Global.DataMgr.GetInterFaceText(145);
        }
        m_Tap.gameObject.SetActive(false);
    }

    /// <summary>
    /// Drawn by OnTab1 for the instance's base stats. With base 10, enhance 4 and scale 1, the line
    /// is format 3300 with 14, then format 3700 with 10, then format 3400 with 4. Types whose base
    /// is zero are skipped, even when their enhance value is non-zero.
    /// </summary>
    private void SetBaseAbility(CItem Item)
    {
        ClearAbility(true);

        SB.Clear();
        for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEMABILITY_TYPE_END; ++i)
        {
            float BaseAbl       = Item.GetItemBaseAbility((EITEMABILITY_TYPE)i);
            float EnhanceAbl    = Item.GetItemEnhanceAbility((EITEMABILITY_TYPE)i);
            if (BaseAbl != 0)
            {
                float point = Convert.ToSingle(Global.DataMgr.GetInterFaceText(3500 + (uint)i), System.Globalization.CultureInfo.InvariantCulture);
                if (EnhanceAbl != 0)
                {
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3300 + (uint)i), ((BaseAbl + EnhanceAbl) * point));
                    // NGUI colour tags in brackets switch the colour of the text that follows, so
                    // the base and enhance parts render in different colours within one label.
                    SB.Append("[FFFFFF] ");
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3700 + (uint)i), (BaseAbl * point));
                    SB.Append("[00FF00] ");
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3400 + (uint)i), (EnhanceAbl * point));
                }
                else
                {
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3300 + (uint)i), (BaseAbl * point));
                }
                // Every written line ends with a newline, so the label always ends with one when
                // any type is listed.
                SB.AppendFormat("\n");
            }
        }

        m_AbilityLabel.text = SB.ToString();
        // Unlike the definition overload, this title is set even when no type had a base value.
        m_AbilityTitle.text = Global.DataMgr.GetInterFaceText(146);
    }

    /// <summary>
    /// Drawn by OnTab2. The title is set before the null check, so a missing polishing table shows
    /// the title over an empty list. The table must hold a key for every ability type, because the
    /// indexer reads each one.
    /// </summary>
    private void SetAddAbility(CItem Item)
    {
        ClearAbility(true);
        m_AbilityTitle.text = Global.DataMgr.GetInterFaceText(147);

        Dictionary<EITEMABILITY_TYPE, float> PolishingAbility = Item.GetItemPolishingAbility();
        if (PolishingAbility == null)
            return;
        SB.Clear();
        for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEMABILITY_TYPE_END; ++i)
        {
            float PolAbl    = PolishingAbility[(EITEMABILITY_TYPE)i];
            // The reforge part is read from m_Item. For polishing 5, reforge 2 and scale 1, the
            // line shows 7, then format 3400 with 2 in its own colour. Types without polishing are
            // skipped, even when they have reforge.
            float re_Abl    = m_Item.GetReforgeAbility((EITEMABILITY_TYPE)i);
            if (PolAbl != 0)
            {
                float point = Convert.ToSingle(Global.DataMgr.GetInterFaceText(3500 + (uint)i), System.Globalization.CultureInfo.InvariantCulture);
                if(re_Abl != 0)
                {
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3300 + (uint)i), ((PolAbl + re_Abl) * point));
                    SB.Append("[5CD1E5]");
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3400 + (uint)i), (re_Abl * point));
                }
                else
                {
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3300 + (uint)i), (PolAbl * point));
                }
                SB.AppendFormat("\n");
            }
        }
        m_AbilityLabel.text = SB.ToString();
    }

    /// <summary>
    /// Drawn by OnTab3. Each socket that holds a known option item gets its icon and its own list
    /// of craft abilities. The socket panel is shown only when at least one socket resolved.
    /// </summary>
    private void SetCraftAbility(CItem Item)
    {
        ClearAbility(false);

        bool bVisible = false;
        SB.Clear();
        for (int i = 0; i < m_SocketIcon.Length; ++i)
        {
            // A socket with no option, or whose option id has no definition, keeps the cleared
            // icon and text.
            CItem.OptionItem? Option = Item.GetOptionItem(i);
            if (!Option.HasValue)
                continue;

            ushort OptionItemDefId = Option.Value.OptionItemId;
            SItemDEF? CaftItem = Global.DataMgr.GetItemDef(OptionItemDefId);
            if (!CaftItem.HasValue)
                continue;

            m_SocketIcon[i].SetSprite(CaftItem.Value.IconId);
            bVisible = true;

            // Ability
            if (SB.Length > 0)
                SB.Remove(0, SB.Length);
            for (int j = 0; j < (int)EITEMABILITY_TYPE.ITEMABILITY_TYPE_END; ++j)
            {
                float CaftAbl = Item.GetCraftAbility((EITEMABILITY_TYPE)j, i);
                if (CaftAbl != 0)
                {
                    float point = Convert.ToSingle(Global.DataMgr.GetInterFaceText(3500 + (uint)j), System.Globalization.CultureInfo.InvariantCulture);
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(3300 + (uint)j), (CaftAbl * point));
                    SB.Append("\n");
                }
            }

            if (SB.Length > 0)
                m_SocketLabel[i].text = SB.ToString();
        }
        m_Socket.SetActive(bVisible);

        m_AbilityTitle.text = Global.DataMgr.GetInterFaceText(148);
    }

    /// <summary>
    /// The polishing table is fetched only to check that it exists. When it is null, the panel
    /// stays cleared with no title. Totals come from GetItemAllAbility and are scaled like the
    /// other views.
    /// </summary>
    private void SetAllAbility(CItem Item)
    {
        ClearAbility(true);

        Dictionary<EITEMABILITY_TYPE, float> AllAbility = Item.GetItemPolishingAbility();
        if (AllAbility == null)
            return;
        SB.Clear();
        for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEMABILITY_TYPE_END; ++i)
        {
            float Abl = Item.GetItemAllAbility((EITEMABILITY_TYPE)i);
            // The scale text is parsed for every index, even when the value is zero, so every text
            // from 3500 up to the last type must parse as a float.
            float point = Convert.ToSingle(Global.DataMgr.GetInterFaceText(3500 + (uint)i), System.Globalization.CultureInfo.InvariantCulture);
            if (Abl != 0)
            {
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(3300 + (uint)i), (Abl * point));
                SB.AppendFormat("\n");
            }
        }
        m_AbilityLabel.text = SB.ToString();

        m_AbilityTitle.text = Global.DataMgr.GetInterFaceText(145);
    }

    /// <summary>
    /// The price uses the n0 format: group separators and no decimals. For example, 12345 shows as
    /// 12,345 under a culture that groups with commas.
    /// </summary>
    private void SetOther(CItem Item)
    {
        ClearOther();

        SB.Clear();                
        SB.AppendFormat("{0} : {1:n0}", Global.DataMgr.GetInterFaceText(117), Item.ItemDef.Value.Price);
        m_PriceLabel.text = SB.ToString();

        // For items with a span type, the countdown is stopped and restarted by name, so only one
        // Coroutine_LifeTime runs and it reads the newly assigned m_Item.
        if (Item.ItemDef.Value.SpanType != (byte)EITEM_SPAN_TYPE.ITEMSPAN_TYPE_NONE)
        {
            m_LifeTimeLabel.gameObject.SetActive(true);
            StopCoroutine("Coroutine_LifeTime");
            StartCoroutine("Coroutine_LifeTime");
        }
    }

    /// <summary>
    /// The definition view shows the price only. No countdown is started, because there is no
    /// instance to read the remaining time from.
    /// </summary>
    private void SetOther(SItemDEF? Def)
    {
        ClearOther();
        SB.Clear();
        SB.AppendFormat("{0} : {1:n0}", Global.DataMgr.GetInterFaceText(117), Def.Value.Price);
        m_PriceLabel.text = SB.ToString();
    }

    /// <summary>
    /// Reads the group from the first toggle only. ResetTabGroup keeps all toggles in the same
    /// group.
    /// </summary>
    public int GetTabGroup()
    {
        return m_TabBtn[0].group;
    }

    /// <summary>
    /// In NGUI, toggles that share a non-zero group act as a radio set, so turning one on turns the
    /// others off.
    /// </summary>
    public void ResetTabGroup(int Group)
    {
        for (int i = 0; i < m_TabBtn.Length; ++i)
        {
            m_TabBtn[i].group = Group;
        }
    }

    /// <summary>
    /// Changes the component's enabled flag rather than the GameObject's active state, so the tab
    /// stays in place.
    /// </summary>
    private void SetTabEnabled(UIToggle Toggle, bool bEnabled)
    {
        Toggle.enabled = bEnabled;
    }

    /// <summary>
    /// Every toggle is first set off, so the final Set(true) is a real change to the remembered
    /// tab. Tab 0 is never disabled here.
    /// </summary>
    private void ResetTab(SItemDEF? ItemDef)
    {
        for (int i = 0; i < m_TabBtn.Length; ++i)
        {
            m_TabBtn[i].Set(false);
        }

        if (ItemDef.Value.EnhanceId > 0)
        {
            SetTabEnabled(m_TabBtn[1], true);
        }
        else
        {
            SetTabEnabled(m_TabBtn[1], false);
        }

        // Tab 2 is enabled when the definition has any one of polishing, reforge or decompose
        // data.
        if (ItemDef.Value.PolishingId > 0 || ItemDef.Value.ReforgeId > 0 || ItemDef.Value.DecomposeId > 0)
        {
            SetTabEnabled(m_TabBtn[2], true);
        }
        else
        {
            SetTabEnabled(m_TabBtn[2], false);
        }

        if (ItemDef.Value.CraftId > 0)
        {
            SetTabEnabled(m_TabBtn[3], true);
        }
        else
        {
            SetTabEnabled(m_TabBtn[3], false);
        }

        // Re-selects whichever tab was last chosen through an OnTab handler, or tab 0 after
        // ClearTabIdx.
        m_TabBtn[(m_SelectTapIdx)].Set(true);
    }

    /// <summary>
    /// Each tab handler ignores calls that are not raised by a toggle, as well as the turning-off
    /// event from the previously selected tab. This way only the newly selected tab redraws the
    /// panel.
    /// </summary>
    public void OnTab0()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;
        m_SelectTapIdx = 0;
        SetAllAbility(m_Item);
    }

    public void OnTab1()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;
        m_SelectTapIdx = 1;
        SetBaseAbility(m_Item);
    }

    public void OnTab2()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;
        m_SelectTapIdx = 2;
        SetAddAbility(m_Item);
    }

    public void OnTab3()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;
        m_SelectTapIdx = 3;
        SetCraftAbility(m_Item);
    }

    /// <summary>
    /// Slot use by convention: index 0 holds upgrade; index 1 holds enhance, quick slot or descent
    /// material; index 2 holds alchemy, decompose, sell, attach or detach; index 3 holds use, craft
    /// or descent. m_Delete always carries REMOVE.
    /// </summary>
    private void SetButton(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
    {
        switch (Type)
        {
            case EITEM_TOOL_TIP_TYPE.EQUIP:
                m_Buttons.gameObject.SetActive(true);
                // Costumes in the equip view get no upgrade button, but still get enhance and use.
                if (Def.Value.Type != (int)EITEM_TYPE.ITEM_TYPE_COSTUME)
                {
                    m_TipButtons[0].gameObject.SetActive(true);
                    m_TipButtons[0].SetText(Global.DataMgr.GetInterFaceText(863));
                    m_TipButtons[0].m_TempData = EBUTTON_FUNC.UPGRADE;
                }

                m_TipButtons[1].gameObject.SetActive(true);
                m_TipButtons[1].SetText(Global.DataMgr.GetInterFaceText(202));
                m_TipButtons[1].m_TempData = EBUTTON_FUNC.ENHANCED;

                m_TipButtons[3].gameObject.SetActive(true);
                m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(115));
                m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;
                break;
            case EITEM_TOOL_TIP_TYPE.USE:
                m_Buttons.gameObject.SetActive(true);

                switch ((EITEM_TYPE)Def.Value.Type)
                {
                    case EITEM_TYPE.ITEM_TYPE_MATERIAL:
                        m_Delete.gameObject.SetActive(true);
                        m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;
                        break;
                    case EITEM_TYPE.ITEM_TYPE_BOX:
                        m_Delete.gameObject.SetActive(true);
                        m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;
                        // Only boxes of the alchemy sub-type get extra buttons. Other boxes show
                        // just delete.
                        if (m_Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.ITEM_SUBTYPE_ALUMENT_ALCHEMY)
                        {
                            SItemAlchemy? AlchemyDef = Global.DataMgr.GetItemAlchemy(Item.ItemDef.Value.Id);
                            if (AlchemyDef != null)
                            {
                                // The alchemy button appears only when the owned count of this
                                // definition meets the recipe amount. For example, Amount 5 with 4
                                // owned shows no alchemy button, but the craft button still
                                // appears.
                                if (AlchemyDef.Value.Amount <= Global.ItemMgr.GetItemCount(Item.ItemDef.Value.Id))
                                {
                                    m_TipButtons[2].gameObject.SetActive(true);
                                    m_TipButtons[2].SetText(Global.DataMgr.GetInterFaceText(928));
                                    m_TipButtons[2].m_TempData = EBUTTON_FUNC.ALCHEMY;
                                }
                            }

                            m_TipButtons[3].gameObject.SetActive(true);
                            m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(113));
                            m_TipButtons[3].m_TempData = EBUTTON_FUNC.CRAFT;
                        }
                        break;
                    case EITEM_TYPE.ITEM_TYPE_WEAPON:
                    case EITEM_TYPE.ITEM_TYPE_ARMOR:
                    case EITEM_TYPE.ITEM_TYPE_ACCESSORY:
                        m_TipButtons[0].gameObject.SetActive(true);
                        m_TipButtons[0].SetText(Global.DataMgr.GetInterFaceText(863));
                        m_TipButtons[0].m_TempData = EBUTTON_FUNC.UPGRADE;

                        m_TipButtons[1].gameObject.SetActive(true);
                        m_TipButtons[1].SetText(Global.DataMgr.GetInterFaceText(202));
                        m_TipButtons[1].m_TempData = EBUTTON_FUNC.ENHANCED;

                        m_TipButtons[2].gameObject.SetActive(true);
                        m_TipButtons[2].SetText(Global.DataMgr.GetInterFaceText(929));
                        m_TipButtons[2].m_TempData = EBUTTON_FUNC.DECOMPOSE;

                        m_TipButtons[3].gameObject.SetActive(true);
                        m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(114));
                        m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;

                        m_Delete.gameObject.SetActive(true);
                        m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;
                        break;
                    case EITEM_TYPE.ITEM_TYPE_COSTUME:
                        m_Delete.gameObject.SetActive(true);
                        m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;

                        m_TipButtons[3].gameObject.SetActive(true);
                        m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(114));
                        m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;
                        break;
                    case EITEM_TYPE.ITEM_TYPE_POTION:
                        // HP/MP potions also get quick slot 1, and SP or EXP point items get quick
                        // slot 2. Plain HP or MP potions get use and delete, and other sub-types
                        // get delete only.
                        if (Def.Value.SubType == (int)ESUBITEM_TYPE.CONSUMABLE_POTION_HP_MP)
                        {
                            m_Delete.gameObject.SetActive(true);
                            m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;

                            m_TipButtons[1].gameObject.SetActive(true);
                            m_TipButtons[1].SetText(Global.DataMgr.GetInterFaceText(99));
                            m_TipButtons[1].m_TempData = EBUTTON_FUNC.QUICKSLOT1;

                            m_TipButtons[3].gameObject.SetActive(true);
                            m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(113));
                            m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;

                        }
                        else if (Def.Value.SubType == (int)ESUBITEM_TYPE.CONSUMABLE_POTION_HP ||
                            Def.Value.SubType == (int)ESUBITEM_TYPE.CONSUMABLE_POTION_MP)
                        {
                            m_Delete.gameObject.SetActive(true);
                            m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;

                            m_TipButtons[3].gameObject.SetActive(true);
                            m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(113));
                            m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;

                        }
                        else if (Def.Value.SubType == (int)ESUBITEM_TYPE.CONSUMABLE_SP_POINT ||
                                 Def.Value.SubType == (int)ESUBITEM_TYPE.CONSUMABLE_EXP_POINT)
                        {
                            m_Delete.gameObject.SetActive(true);
                            m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;

                            m_TipButtons[1].gameObject.SetActive(true);
                            m_TipButtons[1].SetText(Global.DataMgr.GetInterFaceText(236));
                            m_TipButtons[1].m_TempData = EBUTTON_FUNC.QUICKSLOT2;

                            m_TipButtons[3].gameObject.SetActive(true);
                            m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(113));
                            m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;
                        }
                        else
                        {
                            m_Delete.gameObject.SetActive(true);
                            m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;
                        }
                        break;
                    case EITEM_TYPE.ITEM_TYPE_TICKET:
                        m_Delete.gameObject.SetActive(true);
                        m_Delete.m_TempData = EBUTTON_FUNC.REMOVE;

                        m_TipButtons[3].gameObject.SetActive(true);
                        m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(113));
                        m_TipButtons[3].m_TempData = EBUTTON_FUNC.USE;
                        break;
                    default:
                        break;
                }
                break;
            // Selling offers only the sell action, in slot 2.
            case EITEM_TOOL_TIP_TYPE.SELL:
                m_Buttons.gameObject.SetActive(true);

                m_TipButtons[2].gameObject.SetActive(true);
                m_TipButtons[2].SetText(Global.DataMgr.GetInterFaceText(111));
                m_TipButtons[2].m_TempData = EBUTTON_FUNC.SELL;
                break;

            case EITEM_TOOL_TIP_TYPE.CRAFTATTACH:
                m_Buttons.gameObject.SetActive(true);
                m_TipButtons[2].gameObject.SetActive(true);
                m_TipButtons[2].SetText(Global.DataMgr.GetInterFaceText(401));
                m_TipButtons[2].m_TempData = EBUTTON_FUNC.CRAFTATTACH;
                break;

            case EITEM_TOOL_TIP_TYPE.CRAFTDETACH:
                m_Buttons.gameObject.SetActive(true);
                m_TipButtons[2].gameObject.SetActive(true);
                m_TipButtons[2].SetText(Global.DataMgr.GetInterFaceText(402));
                m_TipButtons[2].m_TempData = EBUTTON_FUNC.CRAFTDETACH;
                break;

            // Descent buttons appear only for an instance that has a definition and is a weapon,
            // armour or accessory. In every other case, even the button bar stays hidden.
            case EITEM_TOOL_TIP_TYPE.DESCENT:
                {
                    if (Item != null)
                    {
                        if (Item.ItemDef != null)
                        {
                            switch ((EITEM_TYPE)Item.ItemDef.Value.Type)
                            {
                                case EITEM_TYPE.ITEM_TYPE_WEAPON:
                                case EITEM_TYPE.ITEM_TYPE_ARMOR:
                                case EITEM_TYPE.ITEM_TYPE_ACCESSORY:
                                    m_Buttons.gameObject.SetActive(true);

                                    m_TipButtons[1].gameObject.SetActive(true);
                                    m_TipButtons[1].SetText(Global.DataMgr.GetInterFaceText(934));
                                    m_TipButtons[1].m_TempData = EBUTTON_FUNC.DESCENTMATERIAL;

                                    m_TipButtons[3].gameObject.SetActive(true);
                                    m_TipButtons[3].SetText(Global.DataMgr.GetInterFaceText(932));
                                    m_TipButtons[3].m_TempData = EBUTTON_FUNC.DESCENT;
                                    break;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    // Interface Event Function
    public void OnBtnClose()
    {
        // 뒤에 있는 윈도우도 닫는다.
        SetActiveWindow(false);
        m_ItemInfoWindow.SetActiveWindow(false);
    }

    /// <summary>
    /// The action comes from the clicked button's m_TempData, so one handler serves every tip
    /// button and the delete button.
    /// </summary>
    public void OnBtnTip(CButtonControl Btn)
    {
        EBUTTON_FUNC Function = (EBUTTON_FUNC)Btn.m_TempData;
        TipButtonFunction(Function);
    }

    /// <summary>
    /// Runs the action for m_Item. Most cases close the parent info window after handing the item
    /// to another window.
    /// </summary>
    public void TipButtonFunction(EBUTTON_FUNC Function)
    {
        switch (Function)
        {
            case EBUTTON_FUNC.USE:
                // After a successful use, the info window closes when the item count read
                // afterwards is 1 or less.
                if (Global.ItemMgr.ItemUse(m_Item.m_SlotPos, true) == true)
                {
                    if (1 >= m_Item.GetItemCount())
                        m_ItemInfoWindow.Close();
                }
                break;
            case EBUTTON_FUNC.REMOVE:
                // Removal waits for a yes/no message box. The callback removes m_Item and closes
                // the info window only when the answer is yes and the removal succeeds.
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(127), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                {
                    if (bResult == true)
                    {
                        if (Global.ItemMgr.ItemRemove(m_Item))
                        {
                            m_ItemInfoWindow.Close();
                        }
                    }
                });
                break;
            case EBUTTON_FUNC.SELL:
                // Selling needs an open NPC store. Without one, nothing happens and the window
                // stays open.
                CNpcStoreWindow Store = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
                if (Store != null && Store.IsActive())
                {
                    Store.AddSellItem(m_Item);
                    m_ItemInfoWindow.Close();
                } 
                break;
            case EBUTTON_FUNC.SELECT:
                CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                Workshop.SetItem(m_Item);
                m_ItemInfoWindow.Close();
                break;
            case EBUTTON_FUNC.CRAFT:
                CHeroMenuWindow CraftHeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != CraftHeroWindow && CraftHeroWindow.IsActive())
                {
                    CraftHeroWindow.OnShowCraft();
                }
                break;
            case EBUTTON_FUNC.CRAFTATTACH:
                m_ItemInfoWindow.Close();
                CItemWorkshopWindow WorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                // m_Item is passed by ref, so the workshop's attach and detach calls can replace
                // this tooltip's item reference.
                WorkshopWindow.Craft.ToolTipAttach(ref m_Item);
                break;
            case EBUTTON_FUNC.CRAFTDETACH:
                m_ItemInfoWindow.Close();
                CItemWorkshopWindow WorkshopWindow2 = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                WorkshopWindow2.Craft.ToolTipDetach(ref m_Item);
                break;
            case EBUTTON_FUNC.QUICKSLOT1:
                // The info window closes before the duplicate check, so a rejected registration
                // shows only the error popup.
                m_ItemInfoWindow.Close();
                {
                    if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1, m_Item.m_ItemDefID))
                    {
                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(2002));
                        return;
                    }
                    // The quick slot is updated locally, then sent to the server as slot 5 here
                    // and slot 6 in QUICKSLOT2.
                    Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1, m_Item.m_ItemDefID);
                    Global.NetworkMgr.ReqRegisterQuickSlot(5, m_Item.m_ItemDefID);
                }
                break;
            case EBUTTON_FUNC.QUICKSLOT2:
                m_ItemInfoWindow.Close();
                {
                    if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM2, m_Item.m_ItemDefID))
                    {
                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(2002));
                        return;
                    }
                    Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_ITEM2, m_Item.m_ItemDefID);
                    Global.NetworkMgr.ReqRegisterQuickSlot(6, m_Item.m_ItemDefID);
                }
                break;
            case EBUTTON_FUNC.UPGRADE:
                // Upgrade opens the workshop menu with this item and closes the info window, even
                // when the menu could not be obtained.
                CItemWorkshopMenuWindow WMenu = Global.WindowMgr.GetDynamicWindow<CItemWorkshopMenuWindow>(EWINDOW_ID.ItemWorkshopMenuWindow);
                if (null != WMenu)
                {
                    WMenu.SetActiveWindow(true);
                    WMenu.SetItem(m_Item);
                }

                m_ItemInfoWindow.Close();
                break;
            case EBUTTON_FUNC.ALCHEMY:
                CHeroMenuWindow AlchemyHeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != AlchemyHeroWindow && AlchemyHeroWindow.IsActive())
                {
                    AlchemyHeroWindow.OnShowAlchemy();

                    CAlchemyWindow Alchemy = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
                    if (null != Alchemy)
                    {
                        Alchemy.SetItem(m_Item);
                    }
                }
                m_ItemInfoWindow.Close();
                break;
            case EBUTTON_FUNC.DECOMPOSE:
                // Decompose and enhance need an active hero menu and workshop window. The early
                // returns leave the info window open, and neither path closes it.
                CHeroMenuWindow DecomposeHeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (DecomposeHeroWindow == null)
                    return;
                if (DecomposeHeroWindow.IsActive() == false)
                    return;
                DecomposeHeroWindow.OnShowDecompose();

                CItemWorkshopWindow WindowObj = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                if (WindowObj == null)
                    return;
                WindowObj.SetItem(m_Item);
                break;
            case EBUTTON_FUNC.DESCENT:
                {
                    CItemWorkshopWindow WindowObj2 = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                    if (WindowObj2 != null)
                    {
                        // The item is placed only while the descent panel is active and does not
                        // already hold it. The workshop menu popup is queued in either case.
                        if ((WindowObj2.Descent.IsActive() == true) && (WindowObj2.Descent.IsDescentItem(m_Item) == false))
                        {
                            WindowObj2.Descent.SetDescentItem(m_Item);
                        }

                        Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ItemWorkshopMenuWindow, null);
                    }
                }
                break;
            case EBUTTON_FUNC.DESCENTMATERIAL:
                {
                    CItemWorkshopWindow WindowObj3 = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                    if (WindowObj3 != null)
                    {
                        if ((WindowObj3.Descent.IsActive() == true) && (WindowObj3.Descent.IsMaterialItem(m_Item) == false))
                        {
                            WindowObj3.Descent.SetMaterialItem(m_Item);
                        }

                        Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ItemWorkshopMenuWindow, null);
                    }
                }
                break;
            case EBUTTON_FUNC.ENHANCED:
                CHeroMenuWindow EnhancedHeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (EnhancedHeroWindow == null)
                    return;
                if (EnhancedHeroWindow.IsActive() == false)
                    return;
                EnhancedHeroWindow.OnShowEnhanced();

                CItemWorkshopWindow WindowObj1 = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                if (WindowObj1 == null)
                    return;
                WindowObj1.SetItem(m_Item);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Refreshes the remaining-lifetime label once per second until the item's lifetime reaches
    /// zero, or until Clear or SetOther stops it. The format text is chosen by the largest non-zero
    /// unit.
    /// </summary>
    private IEnumerator Coroutine_LifeTime()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while (true)
        {
            // Examples: 90061 seconds is 1 day and 1 hour, shown with text 325. 3725 seconds is 1
            // hour and 2 minutes, shown with text 326. 59 seconds falls through to text 323.
            TimeSpan TS = TimeSpan.FromSeconds(m_Item.GetLifeTime());

            int d = TS.Days;
            int h = TS.Hours;
            int m = TS.Minutes;
            int s = TS.Seconds;

            SB.Clear();
            SB.Append(Global.DataMgr.GetInterFaceText(118));
            SB.Append(": ");

            if (d != 0)
            {
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(325), d, h);
            }
            else if(h != 0)
            {
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(326), h, m);
            }
            else if (m != 0)
            {
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(327), m, s);
            }
            else
            {
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(323), s);
            }

            m_LifeTimeLabel.text = SB.ToString();

            // The loop ends only after the zero time has been written, so the label keeps showing
            // the expired value.
            if (m_Item.GetLifeTime() == 0)
                break;

            yield return Wait;
        } // while (true)
    }
} // public class CItemToolTip : CWindow
