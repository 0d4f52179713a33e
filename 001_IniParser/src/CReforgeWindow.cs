/*
 * Runs the reforge window. SetItem places one target item, material items are added to or removed
 * from fixed slots, and the window shows a running total of experience and gold price before it
 * sends a request to the server. Every item placed in the window is locked with SetLock(true,
 * true), and Clear unlocks them all, so Clear runs on activation, on cancel and at the start of
 * SetItem. OnReforge needs at least one material and sends the inventory slot positions. The
 * result comes back through UpdateResult, which plays effects and then calls SetItem again to
 * redraw the same item with its new values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PacketDataDef;
using UnityEngine;

/// <summary>
/// 재련
/// </summary>
public class CReforgeWindow : CWindow
{
    #region variable

    public GameObject m_ItemIconPos;
    public GameObject[] m_MaterialIconPos;

    public UILabel m_ItemName;
    public UILabel m_InfoLabel;

    public UILabel      m_ReforgeExp; //경험치
    public UILabel      m_ReforgeGoldCostLabel; //필요 젠
    public CButtonControl   m_UseGoldBtn; //재련 버튼
	public CButtonControl   m_CancelBtn;
    public UISlider     m_ExpSlider; //경험치 갱신
    public UISlider     m_NextExpSlider;
    public UISprite[]   m_ReforgeLevel;  //재련 단계 몇 개 찍혔는지

    /// <summary>
    /// Shown after a positive result rate and hidden again when a material is added or the window
    /// toggles; Clear leaves it alone.
    /// </summary>
    public UILabel      m_Success;  //성공처리 배수  Success X 1.5
    private CIcon2D m_ItemIcon;
    private CItem m_Item;


    //재료 슬롯에 넣은 아이템 정보
    struct SMaterialItemInfo
    {
        public CItem Item;
        public CIcon2D Icon;
    }

    //재료 슬룻에 들어있는 아이템
    private SMaterialItemInfo[] m_MaterialInfo;
    /// <summary>
    /// Count of filled material slots; it gates the reforge button and stops SelectMaterialItem
    /// when it equals the slot count.
    /// </summary>
    private int m_MaterialCount;

    //재련금액
    private UInt64 m_Price;
    //재련경험치
    private UInt32 m_Exp;

    //재련시 결과
    private float m_ResultRate;

    /// <summary>
    /// Label width captured at init; SetInfo lets the label grow to fit, then clamps it back to
    /// this width with shrinking if the text came out wider.
    /// </summary>
    private int m_DefInfoLabelWidth;
    #endregion

    public CItem mItem
    {
        get
        {
            return m_Item;
        }
    }

    protected override void InitWindow()
    {
        // The click handler is passed by name as a string, so it must match the method name
        // exactly.
        m_ItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>();

        // One entry per placed slot object, created once; later code only swaps the Item reference
        // and the icon sprite.
        m_MaterialInfo = new SMaterialItemInfo[m_MaterialIconPos.Length];
        for (int i = 0; i < m_MaterialIconPos.Length; ++i)
        {
            m_MaterialInfo[i].Item = null;
            m_MaterialInfo[i].Icon = Global.WindowMgr.CreateIcon2D(m_MaterialIconPos[i], this, "OnClickMaterialIcon").GetComponent<CIcon2D>();
        }

        m_DefInfoLabelWidth = m_InfoLabel.width;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Clear runs on both show and hide, so items locked by this window are released whenever
        // it toggles.
        Clear();
        m_Success.gameObject.SetActive(false);
    }

    #region function

    /// <summary>
    /// 정보 초기화
    /// </summary>
    private void Clear()
    {
        if (m_Item!=null)
        {
            // The unlock must happen before the reference is dropped; otherwise nothing would be
            // left to release the lock.
            m_Item.SetLock(false, true);
        }

        m_Item = null;
        m_MaterialCount = 0;
        m_ResultRate = 0.0f;
        m_ItemIcon.SetDefaultSprite();
        m_ItemIcon.SetTopTextLabel(string.Empty);

        for (int i = 0; i < m_MaterialInfo.Length; ++i)
        {
            if (m_MaterialInfo[i].Item != null)
            {
                m_MaterialInfo[i].Item.SetLock(false, true);
            }
            m_MaterialInfo[i].Item = null;
            m_MaterialInfo[i].Icon.SetDefaultSprite();
            m_MaterialInfo[i].Icon.SetTopTextLabel(string.Empty);
        }
        m_ItemName.text = string.Empty;
        m_ReforgeExp.text = string.Empty;
        m_InfoLabel.text = string.Empty;
        m_ReforgeGoldCostLabel.text = string.Empty;
        m_ExpSlider.value = 0.0f;
        m_NextExpSlider.value = 0.0f;
        m_Price = 0;
        m_Exp = 0;
        for (int i = 0; i < m_ReforgeLevel.Length; ++i)
        {
            m_ReforgeLevel[i].gameObject.SetActive(false);
        }
        m_UseGoldBtn.SetEnabled(false);
		m_CancelBtn.SetEnabled(false);
    }
    #region Item Set
    /// <summary>
    /// 재련할 아이템 설정
    /// </summary>
    /// <param name="Item"></param>
    public void SetItem(CItem Item)
    {
        Clear();
        // After Clear, a null item or one without polishing abilities leaves the window empty,
        // with both buttons disabled.
        if (Item == null)
        {
            return;
        }

        //옵시 가능한 아이템이 아니면 리턴
        if (Item.GetItemPolishingAbility() == null)
        {
            return;
        }

        m_Item = Item;
        // Locked so it cannot be picked as a material, since SelectMaterialItem rejects locked
        // items; Clear releases it.
        m_Item.SetLock(true, true);
        m_ItemName.text = Global.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId);
        m_ItemIcon.SetSprite(m_Item.ItemDef.Value.IconId);

        if (Item.GetEnhanced() > 0)
        {
            m_ItemIcon.SetTopTextLabel(string.Format("+{0}", Item.GetEnhanced()));
        }
        else
        {
            m_ItemIcon.SetTopTextLabel(string.Empty);
        }

        if (m_Item.ItemReforgeDef.HasValue)  //재련아이템
        {
            if (m_Item.ItemReforgeDef.Value.Exp != 0)
            {
                // m_Exp starts at the item's current reforge experience, so materials add on top
                // of it; current 40 of 100 plus a 30-exp material makes 70 and a 0.7 preview bar.
                m_Exp = m_Item.GetReforgeEXP();
                m_ReforgeExp.text = string.Format("[ffffff]{0} / {1}", m_Item.GetReforgeEXP(), m_Item.ItemReforgeDef.Value.Exp);
                m_ExpSlider.value = (float)m_Item.GetReforgeEXP() / (float)m_Item.ItemReforgeDef.Value.Exp;
                m_NextExpSlider.value = m_ExpSlider.value;
            }
            else
            {   // 재련 경험치 값이 0이면 경험치 Bar를 상시 100% 채움처리함
                m_ExpSlider.value = 1.0f;
            }

            // Lights one marker per reached level, capped at the marker count; level 5 with 3
            // markers lights 3.
            int nMaxLevel = Math.Min(m_ReforgeLevel.Length, m_Item.GetReforgeLev());
            for (int i = 0; i < nMaxLevel; ++i)
            {
                m_ReforgeLevel[i].gameObject.SetActive(true);
            }
        }

        SetInfo();

        //Setting inventory
        CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (InventoryWindow != null && InventoryWindow.IsActive() == true)
        {
            // While a target is set, the inventory leaves its equip view; OnCancel switches it
            // back.
            InventoryWindow.SetShowEquip(false);
            InventoryWindow.UIReset();
        }

		m_CancelBtn.SetEnabled(true);
	}

    /// <summary>
    /// 재련할 아이템의 정보 표시
    /// </summary>
    private void SetInfo()
    {
        m_InfoLabel.text = string.Empty;
        Dictionary<EITEMABILITY_TYPE, float> ItemAbilities = m_Item.GetItemPolishingAbility();
        if (ItemAbilities == null)
        {
            return;
        }


        Dictionary<EITEMABILITY_TYPE, float> NextItemAbilities = null;
        // Row for the next level (current + 1), used for the ability preview and max-enhance
        // change; null when no such level exists.
        SItemReforge? itemReforgeInfo = Global.DataMgr.GetItemReforge(m_Item.ItemDef.Value.ReforgeId, (byte)(m_Item.GetReforgeLev() + 1));
        if (itemReforgeInfo != null)
            NextItemAbilities = Global.DataMgr.GetItemAbilitybyDic(itemReforgeInfo.Value.AbilityId);



        StringBuilder CurInfo = new StringBuilder();

        // Walks ability type values 0 through 29; each value also offsets the interface text ids
        // 3300, 3400 and 3500 used below.
        for (int i = 0; i < 30; ++i)
        {
            var Ability = ItemAbilities[(EITEMABILITY_TYPE)i];
            var ReforgeAbility = m_Item.GetReforgeAbility((EITEMABILITY_TYPE)i);
            float NextAbility = Global.ItemMgr.Calculate_ReforgeAbility((EITEMABILITY_TYPE)i, NextItemAbilities, m_Item.GetItemPolishingAbility());

            if (Ability != 0.0f)
            {
                // The 3500-range text is parsed as a float with the invariant culture and scales
                // every value shown on the line; a non-numeric text makes Convert.ToSingle throw.
                var conditionStr = Convert.ToSingle(Global.DataMgr.GetInterFaceText((UInt32)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);

                if (CurInfo != null)
                {
                    CurInfo.Append("\n");
                }

                // With a next-level value, the line shows the current total (base plus reforge
                // bonus) and then the gain (next minus current bonus), both scaled; base 10, bonus
                // 2, next 5, scale 1 gives 12 and 3.
                if (NextAbility != 0.0f)
                {
                    CurInfo.AppendFormat(Global.DataMgr.GetInterFaceText((UInt32)(3300 + i)), (Ability + ReforgeAbility) * conditionStr);
                    CurInfo.AppendFormat(Global.DataMgr.GetInterFaceText((UInt32)(3400 + i)), (NextAbility - ReforgeAbility) * conditionStr);
                }
                else
                {
                    CurInfo.AppendFormat(Global.DataMgr.GetInterFaceText((UInt32)(3300 + i)), (Ability + ReforgeAbility) * conditionStr);
                }
            }

        }

        if (m_Item.ItemReforgeDef.HasValue)
        {
            string MaxEnhance = null;
            if (itemReforgeInfo != null)
            {
                MaxEnhance = string.Format(Global.DataMgr.GetInterFaceText(222), m_Item.ItemReforgeDef.Value.MaxEnhance);
                // The difference text is appended only when the next level's max enhance differs;
                // 10 then 12 adds 2.
                if (itemReforgeInfo.Value.MaxEnhance != m_Item.ItemReforgeDef.Value.MaxEnhance)
                    MaxEnhance += string.Format(Global.DataMgr.GetInterFaceText(223), (itemReforgeInfo.Value.MaxEnhance - m_Item.ItemReforgeDef.Value.MaxEnhance));
            }
            else
            {
                MaxEnhance = string.Format(Global.DataMgr.GetInterFaceText(222), m_Item.ItemReforgeDef.Value.MaxEnhance);
            }

            CurInfo.Append("\n");
            CurInfo.Append(MaxEnhance);
        }

        // Free resize makes the label's width match the full text so it can be measured against
        // the saved width below.
        if (m_InfoLabel.overflowMethod != UILabel.Overflow.ResizeFreely)
        {
            m_InfoLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        }

        m_InfoLabel.text = CurInfo.ToString();

        if (m_InfoLabel.width > m_DefInfoLabelWidth)
        {
            m_InfoLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            m_InfoLabel.width = m_DefInfoLabelWidth;
        }
    }


    #endregion

    /// <summary>
    /// 재련할 아이템이 세팅 됬는지
    /// </summary>
    /// <returns></returns>
    public bool IsSetReforgeItem()
    {
        if (m_Item==null)
        {
            return false;
        }

        return true;
    }


	#region Material Item
	/// <summary>
	/// 비어있는 재료 슬룻 찾기
	/// </summary>
	/// <returns></returns>
	private int EmptyMaterialSlot()
    {
        for (int i = 0; i < m_MaterialInfo.Length; ++i)
        {
            if (m_MaterialInfo[i].Item == null)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 재료 슬룻에 넣기
    /// </summary>
    /// <param name="ItemIcon"></param>
    public void SelectMaterialItem(CItemIcon2D ItemIcon)
    {
        // Guards run in order: the target must have reforge data, capacity must remain, the icon
        // must hold an item, the item must not be locked (which rules out the target and items
        // already slotted), and it must carry experience.
        if (m_Item.ItemReforgeDef.HasValue == false)
        {
            return;
        }

        //더 이상 넣을 공간이 없다면
        if (m_MaterialInfo.Length == m_MaterialCount)
        {
            return;
        }
        if (ItemIcon.m_Item == null)
        {
            return;
        }
        if (ItemIcon.m_Item.IsLock() == true)
        {
            return;
        }
        //경험치가 없는 아이템은 리턴
        if (ItemIcon.m_Item.ItemDef.Value.Exp == 0)
        {
            return;
        }
        //비어있는 슬롯
        int Index = EmptyMaterialSlot();
        if (Index < 0)
        {
            return;
        }

        // With no next level the item is at its last level, and materials are refused once its
        // experience has reached that level's cap.
        var itemReforgeInfo = Global.DataMgr.GetItemReforge(m_Item.ItemDef.Value.ReforgeId, (byte)(m_Item.GetReforgeLev() + 1));
        if (itemReforgeInfo == null)
        {
            itemReforgeInfo = Global.DataMgr.GetItemReforge(m_Item.ItemDef.Value.ReforgeId, (byte)m_Item.GetReforgeLev());
            if (itemReforgeInfo == null)
                return;

            if (m_Item.GetReforgeEXP() >= itemReforgeInfo.Value.Exp)
                return;
        }
            
        //성공처리 기간 이면
        if (m_Success.gameObject.activeSelf)
        {
            m_Success.gameObject.SetActive(false);
        }

        // The slot index is stored on the icon so OnClickMaterialIcon can find which entry to
        // empty.
        m_MaterialInfo[Index].Item = ItemIcon.m_Item;
        m_MaterialInfo[Index].Item.SetLock(true, true);
        m_MaterialInfo[Index].Icon.Data = Index;
        m_MaterialInfo[Index].Icon.SetSprite(m_MaterialInfo[Index].Item.ItemDef.Value.IconId);
        if (m_MaterialInfo[Index].Item.GetEnhanced() > 0)
        {
            m_MaterialInfo[Index].Icon.SetTopTextLabel(string.Format("+{0}", m_MaterialInfo[Index].Item.GetEnhanced()));
        }

        // Material experience is per-unit Exp times stack count, and the price is that experience
        // times the target's PriceRate; Exp 50, count 3, rate 2 gives 150 experience and 300 gold.
        UInt32 Exp = m_MaterialInfo[Index].Item.ItemDef.Value.Exp * m_MaterialInfo[Index].Item.GetItemCount();
        UInt64 pPrice = (UInt64)(Exp * m_Item.ItemReforgeDef.Value.PriceRate);
        m_Price += pPrice;
        m_Exp += Exp;

        //찍어주는 값 이외에 다른 값을 연산하여 찍어주는 부분 
        m_ReforgeExp.text = string.Format("[FFFFFF]{0}[00ff00]({1})[FFFFFF] / {2}", m_Item.GetReforgeEXP(), m_Exp, m_Item.ItemReforgeDef.Value.Exp);
        m_NextExpSlider.value = (float)m_Exp / (float)m_Item.ItemReforgeDef.Value.Exp;
        m_ReforgeGoldCostLabel.text = m_Price.ToString();
        m_MaterialCount++;
        // The count is positive after any successful add, so every add enables the reforge button.
        if (m_MaterialCount > 0)
        {
            m_UseGoldBtn.SetEnabled(true);
        }
    }

    /// <summary>
    /// 재료슬람에 있는 아이템 클릭시
    /// </summary>
    /// <param name="Icon"></param>
    public void OnClickMaterialIcon(CBaseIcon Icon)
    {
        if (m_Item == null || m_Item.ItemReforgeDef.HasValue == false)
        {
            return;
        }

        // Icon.Data holds the slot index that SelectMaterialItem stored.
        int Index = (int)Icon.Data;
        //이미 비어있음
        if (m_MaterialInfo[Index].Item == null)
        {
            return;
        }

        //제거
        m_MaterialInfo[Index].Item.SetLock(false, true);
        m_MaterialInfo[Index].Icon.SetDefaultSprite();
        m_MaterialInfo[Index].Icon.SetTopTextLabel(string.Empty);

        //정보 같이 뺀다
        UInt32 Exp = m_MaterialInfo[Index].Item.ItemDef.Value.Exp * m_MaterialInfo[Index].Item.GetItemCount();
        UInt64 pPrice = (UInt64)(Exp * m_Item.ItemReforgeDef.Value.PriceRate);
        m_Price -= pPrice;
        m_Exp -= Exp;
        m_ReforgeExp.text = string.Format("[FFFFFF]{0}[00ff00]({1})[FFFFFF] / {2}", m_Item.GetReforgeEXP(), m_Exp, m_Item.ItemReforgeDef.Value.Exp);
        m_NextExpSlider.value = (float)m_Exp / (float)m_Item.ItemReforgeDef.Value.Exp;
        m_ReforgeGoldCostLabel.text = m_Price.ToString();

        // Cleared only after the item has been read for the totals above.
        m_MaterialInfo[Index].Item = null;
        m_MaterialCount--;
        if (m_MaterialCount <= 0)
        {
            m_UseGoldBtn.SetEnabled(false);
        }
    }

    /// <summary>
    /// 재료 슬룻에 있는 아이템인지
    /// </summary>
    /// <param name="Item"></param>
    /// <returns></returns>
    public bool IsMaterialItem(CItem Item)
    {
        if (m_MaterialInfo == null)
        {
            return false;
        }

        for (int i = 0; i < m_MaterialInfo.Length; ++i)
        {
            // Reference comparison, so only the same CItem object in a slot counts.
            if (Item == m_MaterialInfo[i].Item)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    /// <summary>
    /// 재련시작
    /// </summary>
    public void OnReforge()
    {
        if(CheckReforge()==true)
        {
            Send();
        }
    }

    /// <summary>
    /// 재련시작전 체크
    /// </summary>
    /// <returns></returns>
    private bool CheckReforge()
    {
        // The material count is the only precondition checked before sending.
        if (m_MaterialCount <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 서버에 패킷 보내기
    /// </summary>
    private void Send()
    {
        // Any network lock ends the send with no change, leaving both buttons as they were.
        if (Global.NetworkMgr.IsNetLock())
            return;

        List<Int16> lstSelMaterial = new List<Int16>();
        for (int i = 0; i < m_MaterialInfo.Length; ++i)
        {
            if (m_MaterialInfo[i].Item != null)
            {
                // Only filled slots are sent, as inventory slot positions in slot order.
                lstSelMaterial.Add((Int16)m_MaterialInfo[i].Item.m_SlotPos);
            }
        }

        if (lstSelMaterial.Count == 0)
            return;

        Global.NetworkMgr.ReqReforgeItem(m_Item.m_SlotPos, lstSelMaterial);
        // Both buttons stay off until the result arrives; SetItem then re-enables cancel, and
        // reforge waits for a new material.
        m_UseGoldBtn.SetEnabled(false);
        m_CancelBtn.SetEnabled(false);
        Global.ItemMgr.HideToolTip();
    }

    /// <summary>
    /// 재련 결과
    /// </summary>
    /// <param name="Rate"></param>
    public void UpdateResult(float Rate)
    {
        // Stored for the completion callback in ShowResult, which reads it after the effects
        // finish.
        m_ResultRate = Rate;
        CDirectorWindow dirTemp = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        dirTemp.ShowWorkEffect(new Action(ShowResult), 1.0f);
    }

    private void ShowResult()
    {
        CDirectorWindow dirTemp = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        Vector3 pOffset = new Vector3(40.0f, -30.0f, 0.0f);

        dirTemp.ShowSlotSuccessEffect(m_ItemIconPos.transform
                                    , pOffset
                                    , () =>
                                    {
                                        // A positive rate shows the multiplier as rate plus one,
                                        // so 0.5 displays x1.5; zero shows nothing.
                                        if (m_ResultRate > 0.0f)
                                        {
                                            m_Success.text = string.Format("x{0}", m_ResultRate + 1.0f);
                                            m_Success.gameObject.SetActive(true);
                                        }
                                        // SetItem starts with Clear, which unlocks the target and
                                        // empties every material slot, then relocks and redraws
                                        // the same item with its updated experience and level.
                                        SetItem(m_Item);
                                    });
    }
    /// <summary>
    /// 재련 취소
    /// </summary>
    public void OnCancel()
    {
        // Unlocks the target and all materials before the inventory is switched back to its equip
        // view.
        Clear();

        CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (InventoryWindow != null && InventoryWindow.IsActive() == true)
        {
            InventoryWindow.SetShowEquip(true);
            InventoryWindow.UIReset();
        }
    }

    #endregion


    #region Delegate
    /// <summary>
    /// 재력할 아이템 클릭
    /// </summary>
    /// <param name="Icon"></param>
    public override void OnIconClick(CBaseIcon Icon)
    {
        Global.ItemMgr.ShowToolTip(m_Item, EITEM_TOOL_TIP_TYPE.VIEW);
    }

    #endregion
}
