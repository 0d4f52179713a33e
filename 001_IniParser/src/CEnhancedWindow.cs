/*
 * Shows one item's next enhancement level and sends an enhance request for it. The display covers
 * the current and next icons, the ability text, the cost, the required materials and the success
 * rate. SetItem loads the next-level enhance data and then fills each display part in turn.
 * SetRateItem adds an optional rate item whose Rate raises the shown probability. Material entries
 * have three types: 1 is a currency checked against the hero's money, 0 is an item counted by
 * ItemMgr, and 2 is booty counted by BootyMgr. Send validates through CheckEnhanced before it
 * requests; UpdateResult plays the director effects and then reloads the same item and rate item.
 */
using System.Collections.Generic;
using UnityEngine;

public class CEnhancedWindow : CWindow
{
    #region GameObject Property.
    /// <summary>
    /// The item being enhanced; it stays locked while it is shown.
    /// </summary>
    private CItem m_Item;
    /// <summary>
    /// Optional item that raises the success rate; it stays locked while it is selected.
    /// </summary>
    private CItem m_RateItem;
    /// <summary>
    /// Enhance data for the level after the item's current one; when it is null, the next-level
    /// details stay empty.
    /// </summary>
    private SItemEnhance? m_NextItemEnhanceDef;

    public GameObject m_ItemIconPos;
    public GameObject m_NextItemIconPos;
    public GameObject m_RateItemIconPos;
    /// <summary>
    /// One position for each material icon; their count caps how many materials can be shown.
    /// </summary>
    public GameObject[] m_NeedItemIconPos;

    private CIcon2D m_ItemIcon;
    private CIcon2D m_NextItemIcon;
    private CIcon2D m_RateItemIcon;
    private CIcon2D[] m_NeedItemIcon;

    public UILabel m_ItemInfoLabel;
    public UILabel m_EnhancedCostLabel;
    public UILabel m_EnhancedRate;
    public UILabel m_CurrentEffectLabel;
    public UILabel m_NextEffectLabel;

    public CButtonControl m_Btn;

    private bool m_bResult;

    /// <summary>
    /// Ability values per type: the current ones with enhancement, and the ones from the next
    /// level's ability entry.
    /// </summary>
    private Dictionary<EITEMABILITY_TYPE, float> m_CurEnhancedAbility;
    private Dictionary<EITEMABILITY_TYPE, float> m_NextEnhancedAbility;

    public CItem Item { get { return m_Item; } }

    #endregion

    protected override void InitWindow()
    {
        m_ItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>() as CIcon2D;
        m_NextItemIcon = Global.WindowMgr.CreateIcon2D(m_NextItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>() as CIcon2D;
        m_RateItemIcon = Global.WindowMgr.CreateIcon2D(m_RateItemIconPos, this, "OnRateItemIconClick").GetComponent<CIcon2D>() as CIcon2D;

        // The icon array is sized to match the position array, so the loops over
        // m_NeedItemIconPos.Length can index it.
        if (m_NeedItemIcon == null)
        { m_NeedItemIcon = new CIcon2D[m_NeedItemIconPos.Length]; }

        for (int i = 0; i < m_NeedItemIconPos.Length; ++i)
        {
            m_NeedItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_NeedItemIconPos[i], this, "OnNeedItemIconClick").GetComponent<CIcon2D>() as CIcon2D;
        }

        Clear();
        // Clear does not touch the rate item, so it is reset separately.
        SetRateItem(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Only hiding the window empties it and unlocks its items; showing it keeps the previous
        // contents.
        if (!bActive)
        {
            Clear();
            SetRateItem(null);
        }
    }

    private void Clear()
    {
        if (m_Item != null)
        {
            m_Item.SetLock(false);
        }

        m_Item = null;
        m_NextItemEnhanceDef = null;
        m_CurEnhancedAbility = null;
        m_NextEnhancedAbility = null;

        m_ItemIcon.SetDefaultSprite();
        m_ItemIcon.SetTopTextLabel(string.Empty);

        m_NextItemIcon.SetDefaultSprite();
        m_NextItemIcon.SetTopTextLabel(string.Empty);

        // Hides every material icon; SetEnhancedNeedItem shows again only the ones it fills.
        for (int i = 0; i < m_NeedItemIconPos.Length; ++i)
        {
            m_NeedItemIcon[i].SetDefaultSprite();
            m_NeedItemIcon[i].SetCount(string.Empty);
            m_NeedItemIcon[i].gameObject.SetActive(false);
        }

        m_ItemInfoLabel.text = string.Empty;
        m_EnhancedCostLabel.text = string.Empty;
        m_CurrentEffectLabel.text = string.Empty;
        m_NextEffectLabel.text = string.Empty;
        m_EnhancedRate.text = string.Empty;
        m_bResult = false;
    }

    public void SetItem(CItem Item)
    {
        // Clearing first unlocks any previous item, so passing null or an item with EnhanceId 0
        // leaves the window empty.
        Clear();

        if (Item == null)
        {
            return;
        }

        if (Item.ItemDef.Value.EnhanceId == 0)
        {
            return;
        }

        m_Item = Item;
        // Looks up the current level plus one, as a byte; an item at +3 reads level 4.
        m_NextItemEnhanceDef = Global.DataMgr.GetItemEnhance(Item.ItemDef.Value.EnhanceId, (byte)(Item.GetEnhanced() + 1));
        m_Item.SetLock(true);
        if (m_NextItemEnhanceDef != null)
        {
            m_NextEnhancedAbility = Global.DataMgr.GetItemAbilitybyDic(m_NextItemEnhanceDef.Value.AbilityId);
        }

        // The current abilities come from the item itself, not from the table.
        m_CurEnhancedAbility = m_Item.GetItemEnhancedAbility();

        // Fill order: item info, cost, materials, current effect, next effect, then rate.
        SetItemInfo();
        SetEnhancedCost();
        SetEnhancedNeedItem();
        SetCurrentEffect();
        SetNextEffect();
        SetRate();
    }

    private void SetItemInfo()
    {
        if (m_Item == null)
        {
            return;
        }

        m_ItemInfoLabel.text = Global.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId);
        m_ItemIcon.SetSprite(m_Item.ItemDef.Value.IconId);

        if (Item.GetEnhanced() > 0)
        {
            m_ItemIcon.SetTopTextLabel(string.Format("+{0}", Item.GetEnhanced()));
        }
        else
        {
            m_ItemIcon.SetTopTextLabel(string.Empty);
        }

        // The next icon reuses the item's icon with a level one higher; it keeps its default look
        // when there is no next level.
        if (m_NextItemEnhanceDef != null)
        {
            m_NextItemIcon.SetSprite(m_Item.ItemDef.Value.IconId);
            m_NextItemIcon.SetTopTextLabel(string.Format("+{0}", Item.GetEnhanced() + 1));
        }
    }

    private void SetEnhancedCost()
    {
        if (m_NextItemEnhanceDef != null)
        {
            List<SItemEnhanceMaterial> itemEnhanceMaterialList = Global.DataMgr.GetItemEnhanceMaterial(m_NextItemEnhanceDef.Value.MaterialListId);

            if (itemEnhanceMaterialList != null)
            {
                for (int i = 0; i < itemEnhanceMaterialList.Count; ++i)
                {
                    // Only the first currency entry is shown as the cost; entries [item, currency
                    // 500, currency 20] show "500".
                    if (itemEnhanceMaterialList[i].Type == 1)
                    {

                        m_EnhancedCostLabel.text = string.Format("{0}", itemEnhanceMaterialList[i].Amount);
                        break;                        
                    }
                }
            }
        }
    }

    private void SetRate()
    {
        // Shown rate is the next level's Prob plus the rate item's Rate truncated to int; Prob 40
        // with Rate 12.5 gives 52, and with neither it shows 0.
        int nPorb = 0;
        if (m_NextItemEnhanceDef != null)
        {
            nPorb += m_NextItemEnhanceDef.Value.Prob;
        }

        if (m_RateItem != null)
        {
            nPorb += (int)m_RateItem.ItemDef.Value.Rate;
        }

        m_EnhancedRate.text = string.Format(Global.DataMgr.GetInterFaceText(204), nPorb);
    }

    private void SetEnhancedNeedItem()
    {
        int nNeedItemCount = 0;

        if (m_NextItemEnhanceDef != null)
        {
            List<SItemEnhanceMaterial> itemEnhanceMaterialList = Global.DataMgr.GetItemEnhanceMaterial(m_NextItemEnhanceDef.Value.MaterialListId);

            if (itemEnhanceMaterialList != null)
            {
                for (int i = 0; i < itemEnhanceMaterialList.Count; ++i)
                {
                    // Stops once every icon is filled; any further materials are not shown.
                    if (nNeedItemCount >= m_NeedItemIcon.Length)
                    {
                        break;
                    }
                    
                    // Entries with amount 0 and currency entries take no icon.
                    if (itemEnhanceMaterialList[i].Amount == 0)
                    {
                        continue;
                    }
                    if (itemEnhanceMaterialList[i].Type == 1)
                    {
                        continue;
                    }
                    else if (itemEnhanceMaterialList[i].Type == 0)
                    {
                        SItemDEF? ItemDef = Global.DataMgr.GetItemDef(itemEnhanceMaterialList[i].ObjectId);

                        if (ItemDef != null)
                        {
                            m_NeedItemIcon[nNeedItemCount].SetSprite(ItemDef.Value.IconId);

                            string strText = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount(ItemDef.Value.Id), itemEnhanceMaterialList[i].Amount);
                            m_NeedItemIcon[nNeedItemCount].SetCount(strText);
                            m_NeedItemIcon[nNeedItemCount].gameObject.SetActive(true);
                            // Storing the material entry lets OnNeedItemIconClick pick the
                            // matching tooltip.
                            m_NeedItemIcon[nNeedItemCount].Data = itemEnhanceMaterialList[i];
                            ++nNeedItemCount;
                        }
                    }
                    else if (itemEnhanceMaterialList[i].Type == 2)
                    {
                        SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(itemEnhanceMaterialList[i].ObjectId);

                        if (BootyDef != null)
                        {
                            m_NeedItemIcon[nNeedItemCount].SetSprite(BootyDef.Value.IconId);
                            // Booty counts are looked up by ObjectId directly, while item counts
                            // use the definition's Id.
                            string strText = string.Format("{0}/{1}", Global.BootyMgr.GetBootyCount(itemEnhanceMaterialList[i].ObjectId), itemEnhanceMaterialList[i].Amount);
                            m_NeedItemIcon[nNeedItemCount].SetCount(strText);
                            m_NeedItemIcon[nNeedItemCount].gameObject.SetActive(true);
                            m_NeedItemIcon[nNeedItemCount].Data = itemEnhanceMaterialList[i];
                            ++nNeedItemCount;
                        }
                    }
                }
            }
        }
    }

    public void SetRateItem(CItem Item)
    {
        // The previous rate item is unlocked even when the same item is passed again; it is locked
        // again below if kept.
        if (m_RateItem != null)
        {
            m_RateItem.SetLock(false);
        }

        // A rate item whose count is 0 is treated as none.
        if (Item != null && Item.GetItemCount() != 0)
            m_RateItem = Item;
        else
            m_RateItem = null;

        if (m_RateItem != null)
        {
            m_RateItemIcon.SetSprite(m_RateItem.ItemDef.Value.IconId);
            // Shows the owned count over a fixed 1.
            string strText = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount(m_RateItem.m_ItemDefID), 1);
            m_RateItemIcon.SetCount(strText);
            m_RateItem.SetLock(true);
        }
        else
        {
            m_RateItemIcon.SetDefaultSprite();
            m_RateItemIcon.SetCount(string.Empty);
        }

        SetRate();
    }

    /// <summary>
    /// Builds one line for each ability type with a nonzero base value, walking every type from
    /// BEGIN up to END. Returns null when BaseAbility is null or every base value is zero.
    /// </summary>
    private string GetEnhanceAbilityText(Dictionary<EITEMABILITY_TYPE, float> BaseAbility, Dictionary<EITEMABILITY_TYPE, float> EnhanceAbility)
    {
        string strText = null;

        if (BaseAbility == null)
        {
            return strText;
        }

        for (EITEMABILITY_TYPE i = EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN; i < EITEMABILITY_TYPE.ITEMABILITY_TYPE_END; ++i)
        {
            float fBaseAbility = BaseAbility[i];
            float fEnhanceAbility = Global.ItemMgr.Calculate_ItemEnhanceAbility(i, BaseAbility, EnhanceAbility);

            if (fBaseAbility != 0.0f)
            {
                // The per-type multiplier is parsed from interface text 3500+type with the
                // invariant culture, so the decimal point parses the same in every locale.
                float fUnit = System.Convert.ToSingle(Global.DataMgr.GetInterFaceText(3500+(uint)i), System.Globalization.CultureInfo.InvariantCulture);

                if (strText == null)
                {
                    // Formats (base + enhance bonus) × multiplier with text 3300+type; base 100,
                    // bonus 20 and multiplier 0.1 give 12.
                    strText = string.Format(Global.DataMgr.GetInterFaceText(3300 + (uint)i), (fBaseAbility + fEnhanceAbility)* fUnit);
                }
                else
                {
                    strText = strText + "\n" + string.Format(Global.DataMgr.GetInterFaceText(3300 + (uint)i), (fBaseAbility + fEnhanceAbility) * fUnit);
                }
            }
        }

        return strText;
    }

    private void SetCurrentEffect()
    {
        // The cap comes from the enhance table unless the item has a reforge definition, whose
        // MaxEnhance replaces it.
        ushort Max = Global.DataMgr.GetItemEnhanceMax(m_Item.ItemDef.Value.EnhanceId);

        if (m_Item.ItemReforgeDef != null)
        {
            Max = m_Item.ItemReforgeDef.Value.MaxEnhance;
        }

        string strText = string.Format("[FFFFFF]{0}: {1}/{2}", Global.DataMgr.GetInterFaceText(201), m_Item.GetEnhanced(), Max);

        // A null ability text concatenates as empty, leaving just a newline before the level line.
        m_CurrentEffectLabel.text = GetEnhanceAbilityText(m_Item.GetItemBaseAbility(), m_CurEnhancedAbility) + "\n" + strText;

    }

    private void SetNextEffect()
    {
        if (m_NextItemEnhanceDef != null)
        {
            // With no next abilities, the next label stays as Clear left it.
            if (m_NextEnhancedAbility.Count == 0)
                return;

            ushort Max = Global.DataMgr.GetItemEnhanceMax(m_Item.ItemDef.Value.EnhanceId);

            if (m_Item.ItemReforgeDef != null)
            {
                Max = m_Item.ItemReforgeDef.Value.MaxEnhance;
            }

            // 강화 상한치 체크.
            if (Max <= m_Item.GetEnhanced())
            {
                // At the current cap, the next reforge level's MaxEnhance is shown instead; a cap
                // of 10 at +10 with a next reforge cap of 15 shows "11/15".
                SItemReforge? ItemReforgeDef = Global.DataMgr.GetItemReforge(m_Item.ItemDef.Value.ReforgeId, (byte)(m_Item.GetReforgeLev() + 1));

                if (ItemReforgeDef != null)
                {
                    Max = ItemReforgeDef.Value.MaxEnhance;
                }
            }

            string strText = string.Format("[FFFFFF]{0}: {1}/{2}", Global.DataMgr.GetInterFaceText(201), m_Item.GetEnhanced() + 1, Max);

            m_NextEffectLabel.text = GetEnhanceAbilityText(m_Item.GetItemBaseAbility(), m_NextEnhancedAbility) + "\n" + strText;
        }
    }

    /// <summary>
    /// Checks in this order: an item is set, it has enhance data, every nonzero material is held in
    /// the needed amount, then the cap. Each failure shows a notice and returns false.
    /// </summary>
    private bool CheckEnhanced()
    {
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.COMMON_INVALID_PROTOCOL))));
            return false;
        }

        if (m_Item.ItemDef.Value.EnhanceId <= 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.RELEASE_POPUPNOTICE_ENHANCE_EMPTY))));
            return false;
        }

        if (m_NextItemEnhanceDef != null)
        {
            List<SItemEnhanceMaterial> itemEnhanceMaterialList = Global.DataMgr.GetItemEnhanceMaterial(m_NextItemEnhanceDef.Value.MaterialListId);

            if (itemEnhanceMaterialList != null)
            {
                for (int i = 0; i < itemEnhanceMaterialList.Count; ++i)
                {
                    if (itemEnhanceMaterialList[i].Amount == 0)
                    {
                        continue;
                    }
                    if (itemEnhanceMaterialList[i].Type == 1)
                    {
                        // For currency entries, ObjectId is read as the point type.
                        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)itemEnhanceMaterialList[i].ObjectId) < itemEnhanceMaterialList[i].Amount)
                        {
                            // 강화비용 부족
                            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.NEED_GOLD))));
                            return false;
                        }
                    }
                    else if (itemEnhanceMaterialList[i].Type == 0)
                    {
                        if (Global.ItemMgr.GetItemCount(itemEnhanceMaterialList[i].ObjectId) < itemEnhanceMaterialList[i].Amount)
                        { 
                            // 강화석 개수 부족
                            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.NEED_MATERIAL_ITEM))));
                            return false;
                        }  
                    }
                    else if (itemEnhanceMaterialList[i].Type == 2)
                    {
                        if (Global.BootyMgr.GetBootyCount(itemEnhanceMaterialList[i].ObjectId) < itemEnhanceMaterialList[i].Amount)
                        {
                            // 강화석 개수 부족
                            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.NEED_MATERIAL_ITEM))));
                            return false;
                        }
                    }
                }
            }
        }
        // 강화 상한치 체크.
        ushort Max = Global.DataMgr.GetItemEnhanceMax(m_Item.ItemDef.Value.EnhanceId);

        // With a reforge definition, reaching its cap gives the reforge-limit error; otherwise the
        // check below applies the table cap.
        if (m_Item.ItemReforgeDef != null)
        {
            Max = m_Item.ItemReforgeDef.Value.MaxEnhance;

            if (m_Item.GetEnhanced() >= Max)
            {
                // 개조를 해야 강화
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.RELEASE_POPUPNOTICE_ENHANCE_REFORGE_LIMIT))));
                return false;
            }
        }

        // 강화 상한치 도달
        if (m_Item.GetEnhanced() >= Max)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((System.Math.Abs((short)EERROR_CODE.RELEASE_POPUPNOTICE_ENHANCE_LIMIT))));
            return false;
        }
        return true;
    }

    public void OnBtnEnhanced()
    {
        // Validation happens inside Send, not here.
        Send();
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        // The current and next icons both show this same item's tooltip.
        Global.ItemMgr.ShowToolTip(m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
    }

    public void OnNeedItemIconClick(CBaseIcon Icon)
    {
        // Data was set to the material entry by SetEnhancedNeedItem.
        SItemEnhanceMaterial ItemEnhanceMaterial = (SItemEnhanceMaterial)Icon.Data;
        if (ItemEnhanceMaterial.Type == 0)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(ItemEnhanceMaterial.ObjectId);

            if (ItemDef != null)
            {
                Global.ItemMgr.ShowSimpleToolTip(ItemDef, false, 0f);
            }
        }
        else if (ItemEnhanceMaterial.Type == 2)
        {
            SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(ItemEnhanceMaterial.ObjectId);

            if (BootyDef != null)
            {
                Global.BootyMgr.ShowToolTip(BootyDef);
            }
        }
    }

    public void OnRateItemIconClick(CBaseIcon Icon)
    {
        // Clicking the rate icon removes the rate item and recomputes the rate.
        SetRateItem(null);
    }

    private void Send()
    {
        // Does nothing while the network is locked, before any validation notice can show.
        if (Global.NetworkMgr.IsNetLock())
            return;

        if (!CheckEnhanced())
        {
            return;
        }

        if (m_RateItem != null)
        {
            Global.NetworkMgr.ReqEnhanceItem(m_Item.m_SlotPos, m_RateItem.m_SlotPos);
        }
        else
        {
            // With no rate item, 65535 is sent as the second slot.
            Global.NetworkMgr.ReqEnhanceItem(m_Item.m_SlotPos, 65535);
        }

        Global.ItemMgr.HideToolTip();
    }

    public void UpdateResult(bool bResult)
    {
        // Stored for ShowResult, which runs after the 1-second work effect.
        m_bResult = bResult;
        CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        Window.ShowWorkEffect(ShowResult, 1.0f);
    }

    private void ShowResult()
    {
        if (m_bResult)
        {
            CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            Window.ShowSuccessEffect(
                delegate()
                {
                    // The argument is read before SetItem's Clear drops m_Item, so the same item
                    // is reloaded at its new level. SetRateItem then drops the rate item if its
                    // count has reached 0.
                    SetItem(m_Item);
                    SetRateItem(m_RateItem);                
                }, 1f);
        }
        else
        {
            CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            Window.ShowFailEffect(
                delegate()
                {
                    SetItem(m_Item);
                    SetRateItem(m_RateItem);                
                }, 1f);
        }
    }
}
