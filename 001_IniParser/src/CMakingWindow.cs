/*
 * Drives a crafting window: a left tab picks a making type, an optional sub tab picks a
 * subcategory, and AddMakeItem fills a reusable grid with rows of four slots taken from DataMgr.
 * Clicking a slot reaches OnCellClick, which stores the recipe list, making id and item definition
 * that SetRecipe, SetPrice, CheckMake and OnBtnMake all read afterwards. Recipe icons show
 * held/required counts and open tooltips through an integer index kept in their Data. For
 * equipment, m_ItemInfo holds a preview set of the hero's slots that the equip, reset and helmet
 * buttons edit before redrawing the view character. Clear must run first (OnActive calls it),
 * because it creates the selected-item icon that SetRecipe draws into.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMakingWindow : CWindow
{
    /// <summary>
    /// One icon per recipe ingredient. m_MaxGridColumn is static, so it is set to 4 before any
    /// instance exists, and this array gets four entries.
    /// </summary>
    private CIcon2D[] m_RecipeItemIcon = new CIcon2D[m_MaxGridColumn];
    private SItemMakingGroup.EMAKE_SUBCATEGORY m_SubTab = SItemMakingGroup.EMAKE_SUBCATEGORY.EMAKE_SUBCATEGORY_CONSUMABLES_WEAPON;
    /// <summary>
    /// Preview equipment, indexed by equip slot. It is filled from the hero's equipment, and the
    /// preview buttons then edit it and pass it to ViewCharacter.ItemEquip.
    /// </summary>
    private CEquipItemInfo.CItemInfo[] m_ItemInfo = new CEquipItemInfo.CItemInfo[32];
    /// <summary>
    /// Whether the preview shows the helmet. It is seeded from the hero's state in InitWindow and
    /// flipped by OnVisibleHelmet.
    /// </summary>
    private bool m_bHelmet = true;

    public UILabel m_ItemName;
    public UILabel m_ItemText;
    public UIReuseGrid m_Grid;
    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;
    public UISprite[] m_ItemRecipe;
    public CIcon2D m_PriceIcon;
    public UILabel m_ExplainText;
    public CButtonControl m_EquipBtn;
    public CButtonControl m_EquipInitBtn;
    public GameObject m_SubTabs;
    public CButtonControl[] m_SubBtnCntrl;

    private CIcon2D m_SelectItemIcon;
    private CIcon2D m_Select;
    private List<SItemMakingRecipe> m_RecipeList;
    /// <summary>
    /// Making id of the selected slot. Clear resets it to 0, and OnBtnMake treats 0 as nothing
    /// selected.
    /// </summary>
    private ushort m_MaingId;
    /// <summary>
    /// Definition of the selected item. It must be set before SetRecipe runs, because SetRecipe
    /// reads its LimitId; OnCellClick assigns it first.
    /// </summary>
    private SItemDEF? m_ItemDef;
    private SItemMakingGroup.EMAKE_TYPE m_Tab;

    public UIToggle m_VisibleHeadToggle;

    /// <summary>
    /// Slots per grid row and the number of recipe icons. AddMakeItem pads every sub group to
    /// exactly this many cells.
    /// </summary>
    private static int m_MaxGridColumn = 4;
    protected override void InitWindow()
    {
        // The preview starts by showing the helmet only when the hero is not hiding it.
        m_bHelmet = !Global.HERO.ObjectState.IsHideHelmet;
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Clear runs on both activation and deactivation, so the window never reopens with a stale
        // selection, price or grid.
        Clear();

        if (bActive == true)
        {
            // IsFirst false means the making advice has already been seen. The help tween is then
            // frozen at its start value; otherwise it replays to draw attention.
            if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING) == false)
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }
        }
        else
        {
            // Closing the window strips the preview equipment from the view character.
            Global.ViewCharacter.RemoveEquipmentAll();
        }
    }

    private void Clear()
    {
        if (null == m_SelectItemIcon)
        {
            // m_ItemRecipe[0] hosts the selected-item icon, so the ingredient icons use entries
            // from index 1 on. The icon is created once and reused later.
            m_SelectItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemRecipe[0].gameObject, null).GetComponent<CIcon2D>();
            m_SelectItemIcon.m_Background.depth = m_ItemRecipe[0].depth + 2;
        }

        m_SelectItemIcon.SetDefaultSprite();
        m_SelectItemIcon.SetCount(string.Empty);
        ResetRecipeIcon();

        m_PriceIcon.SetDefaultSprite();
        m_PriceIcon.SetCount(string.Empty);
        m_PriceIcon.SetTopTextLabel(string.Empty);
        m_PriceIcon.Data = null;

        m_MaingId = 0;

        if (null != m_Select)
        {
            m_Select.SetSelect(false);
            m_Select = null;
        }

        // ClearItem(true) here, whereas AddMakeItem calls ClearItem(false) before refilling the
        // grid.
        m_Grid.ClearItem(true);
    }

    /** 조합 아이템에 대한 레시피 아이콘 */
    private void ResetRecipeIcon()
    {
        for (int cnt = 0; cnt < m_RecipeItemIcon.Length; ++cnt)
        {
            if (null == m_RecipeItemIcon[cnt])
            {
                // Ingredient icon cnt is placed under m_ItemRecipe[cnt + 1]. With four icons,
                // m_ItemRecipe therefore needs at least five entries.
                m_RecipeItemIcon[cnt] = Global.WindowMgr.CreateIcon2D(m_ItemRecipe[cnt + 1].gameObject, this).GetComponent<CIcon2D>();
            }

            m_RecipeItemIcon[cnt].SetDefaultSprite();
            m_RecipeItemIcon[cnt].SetCount(string.Empty);
        }
    }

    /** 탭 클릭 후 표시 될 슬롯 목록 최초 생성 */
    private void AddMakeItem()
    {    
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        // The equipment tab shows the hero model and equip controls. Other tabs hide the model and
        // show the explanation text.
        if (m_Tab == SItemMakingGroup.EMAKE_TYPE.EMAKE_TYPE_EQUIP)
        {
            if (null != HeroMenu)
                HeroMenu.ShowModel(HeroMenu.m_LeftTop1.transform, HeroMenu.m_RightBottom1.transform);

            /** 카피캣 아이템 장착 코드 */
            for (int cnt = 0; cnt < Global.HERO.EquipItemInfo.ItemInfo.Length; ++cnt)
            {
                if (Global.HERO.EquipItemInfo.ItemInfo[cnt] != null)
                    m_ItemInfo[cnt] = (CEquipItemInfo.CItemInfo)Global.HERO.EquipItemInfo.ItemInfo[cnt].Clone();
                else
                    m_ItemInfo[cnt] = null;
            }

            m_EquipBtn.gameObject.SetActive(false);
            m_EquipInitBtn.gameObject.SetActive(true);
            m_ExplainText.gameObject.SetActive(false);

            m_VisibleHeadToggle.gameObject.SetActive(true);

            m_VisibleHeadToggle.value = m_bHelmet;
        }
        else
        {
            if (null != HeroMenu)
                HeroMenu.HideModel();

            m_EquipBtn.gameObject.SetActive(false);
            m_EquipInitBtn.gameObject.SetActive(false);
            m_ExplainText.gameObject.SetActive(true);

            
            m_VisibleHeadToggle.gameObject.SetActive(false);
        }

        m_Grid.ClearItem(false);

        int SubGroupCnt = Global.DataMgr.GetItemMakingCategorySubGroupCnt((ushort)m_Tab, (ushort)m_SubTab);

        // Each sub group becomes one grid row. Sub groups for which DataMgr returns null add no
        // row at all.
        if (SubGroupCnt != 0)
        {
            for (ushort cnt = 0; cnt < SubGroupCnt; ++cnt)
            {
                List<SItemMakingGroup> List = Global.DataMgr.GetItemMakingBySubGroup((ushort)m_Tab, (ushort)m_SubTab, cnt);

                if (List == null)
                    continue;

                for (int cnt2 = 0; cnt2 < m_MaxGridColumn; ++cnt2)
                {
                    CMakeSlotData Data = new CMakeSlotData();

                    // Item 개수 초과 시 빈 Slot을 추가
                    if (List.Count - 1 < cnt2)
                    {
                        Data.m_ItemId = 0;
                        Data.m_MakingId = 0;
                        Data.m_RecipeId = 0;
                    }
                    else
                    {
                        Data.m_MakingId = List[cnt2].ItemMakingId;
                        SItemMaking? Def = Global.DataMgr.GetItemMaking(Data.m_MakingId);

                        // If the making definition is missing, only m_MakingId is set on this
                        // cell. The item and recipe ids keep whatever CMakeSlotData starts with.
                        if (Def.HasValue == true)
                        {
                            Data.m_ItemId = Def.Value.ItemId;
                            Data.m_RecipeId = Def.Value.RecipeId;
                        }
                    }

                    Data.m_Win = this;
                    m_Grid.AddItem(Data, false); 
                }
            }
        }

        // Cells are added with false and then refreshed together in this single call.
        m_Grid.UpdateAllCellData();
    }

    /** 서브 탭에 카테고리가 있으면 서브탭을 활성화하는 함수 */
    private void SetSubType(SItemMakingGroup.EMAKE_TYPE eType)
    {
        int iCnt = Global.DataMgr.GetItemMakingCategoryCntbyGroup((ushort)eType);
        // The sub-tab strip is shown only when the group has exactly 2 categories. A count of 3 or
        // more, or of 1 or less, hides it.
        if (3 <= iCnt)
        {
            m_SubTabs.SetActive(false);
            return;
        }    
    
        if (1 >= iCnt)
        {
            m_SubTabs.SetActive(false);
            return;
        }

        m_SubTabs.SetActive(true);

        // With 2 categories, buttons 0 and 1 are shown and any others are hidden.
        for (int cnt = 0; cnt < m_SubBtnCntrl.Length; ++cnt)
        {
            if (cnt < iCnt)
                m_SubBtnCntrl[cnt].gameObject.SetActive(true);
            else
                m_SubBtnCntrl[cnt].gameObject.SetActive(false);
        }
    }

    /** 좌측 탭(장비, 보급품) 클릭 시 이벤트 */
    public void OnTab0()
    {
        // NGUI toggle callbacks fire both when a toggle turns on and when it turns off. Returning
        // on false lets only the newly chosen tab rebuild the grid.
        if (UIToggle.current == null) return;
        if (UIToggle.current.value == false) return;

        m_Tab = SItemMakingGroup.EMAKE_TYPE.EMAKE_TYPE_EQUIP;

        SetSubType(SItemMakingGroup.EMAKE_TYPE.EMAKE_TYPE_EQUIP);

        // Changing the left tab always starts at the first sub tab.
        OnSubTab0();
    }

    /** 좌측 탭(장비, 보급품) 클릭 시 이벤트 */
    public void OnTab1()
    {
        if (UIToggle.current == null) return;
        if (UIToggle.current.value == false) return;

        m_Tab = SItemMakingGroup.EMAKE_TYPE.EMAKE_TYPE_CONSUMABLES;

        SetSubType(SItemMakingGroup.EMAKE_TYPE.EMAKE_TYPE_CONSUMABLES);

        OnSubTab0();
    }

    /// <summary>
    /// Only the toggle guards run here. m_Tab and the grid stay unchanged.
    /// </summary>
    public void OnTab2()
    {
        if (UIToggle.current == null) return;
        if (UIToggle.current.value == false) return;
    }

    /** 서브 탭 클릭 시 이벤트 */
    public void OnSubTab0()
    {
        // The first sub tab always uses the EMAKE_SUBCATEGORY_CONSUMABLES_WEAPON value, whichever
        // left tab is active.
        m_SubTab = SItemMakingGroup.EMAKE_SUBCATEGORY.EMAKE_SUBCATEGORY_CONSUMABLES_WEAPON;

        for (int cnt = 0; cnt < m_SubBtnCntrl.Length; ++cnt)
            m_SubBtnCntrl[cnt].SetHighlight(false);

        m_SubBtnCntrl[0].SetHighlight(true);

        AddMakeItem();

        // Auto-selects the first cell when it is active, so the detail panel shows an item right
        // after the grid is rebuilt.
        if (m_Grid.CellListData.Length != 0)
        {
            CMakeSlotCell Cell = m_Grid.CellListData[0] as CMakeSlotCell;
            if (null != Cell && true == Cell.gameObject.activeSelf)
                Cell.OnIconClick(null);
        }
    }

    /** 서브 탭 클릭 시 이벤트 */
    public void OnSubTab1()
    {
        m_SubTab = SItemMakingGroup.EMAKE_SUBCATEGORY.EMAKE_SUBCATEGORY_CONSUMABLES_DEFENSIVE;

        for (int cnt = 0; cnt < m_SubBtnCntrl.Length; ++cnt)
            m_SubBtnCntrl[cnt].SetHighlight(false);

        // The button index comes from the enum value minus one. It is highlighted only when that
        // index falls inside m_SubBtnCntrl.
        if ((int)m_SubTab - 1 < m_SubBtnCntrl.Length)
            m_SubBtnCntrl[(int)m_SubTab - 1].SetHighlight(true);


        AddMakeItem();

        if (m_Grid.CellListData.Length != 0)
        {
            CMakeSlotCell Cell = m_Grid.CellListData[0] as CMakeSlotCell;
            if (null != Cell && true == Cell.gameObject.activeSelf)
                Cell.OnIconClick(null);
        }
    }

    public void OnCellClick(CBaseIcon Icon, ushort RecipeId, ushort MakingId, SItemDEF? Def)
    {
        // 최초 클릭 제외한 그 외의 클릭 이벤트 발생 시 
        if ((null != m_Select) && (null != Icon) && (Icon != m_Select))
        {
            m_Select.SetSelect(false);
            m_Select = null;
        }
    
        // m_Select becomes null when Icon is null or is not a CIcon2D.
        m_Select = Icon as CIcon2D;

        // These three fields form the selection state that SetRecipe, SetPrice, CheckMake and
        // OnBtnMake read.
        m_RecipeList = Global.DataMgr.GetItemMakingRecipeList(RecipeId);
        m_MaingId = MakingId;
        m_ItemDef = Def;

        SetRecipe(Def);
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        // Data holds the ingredient index set by SetRecipe, and -1 marks an icon with no
        // ingredient. Such icons open no tooltip.
        if ((int)Icon.Data < 0)
            return;

        if (m_RecipeList == null)
            return;

        int index = (int)Icon.Data;
        // Potion-type ingredients use booty tooltips and item-type ingredients use item tooltips.
        // Any other type does nothing.
        switch ((EPROPERTY_TYPE)m_RecipeList[index].Type)
        {
            case EPROPERTY_TYPE.POTION:
                {
                    SBootyDEF? booty = Global.DataMgr.GetBootyDef(m_RecipeList[index].ItemId);
                    Global.BootyMgr.ShowToolTip(booty);
                    break;
                }

            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SItemDEF? item = Global.DataMgr.GetItemDef(m_RecipeList[index].ItemId);
                    if (item != null)
                        Global.ItemMgr.ShowSimpleToolTip(item, false, 0f);
                    break;
                }
        }
    }

    private void SetPrice()
    {
        SItemMaking? ItemMaking = Global.DataMgr.GetItemMaking(m_MaingId);

        if (ItemMaking.HasValue == false)
            return;

        // Data is stored before the currency definition is looked up, so OnPriceIcon can read the
        // making record even when the icon sprite is not set.
        m_PriceIcon.Data = ItemMaking;

        SPointDEF? PriceType = Global.DataMgr.GetPointDef((EPOINT_TYPE)ItemMaking.Value.PriceType);

        if (PriceType.HasValue == false)
            return;

        m_PriceIcon.SetSprite(PriceType.Value.IconId);
        // The n0 format adds group separators and drops decimals. For example, 12500 becomes
        // "12,500" under an English culture.
        string StrPrice = string.Format("{0:n0}", ItemMaking.Value.Price);

        m_PriceIcon.SetCount(StrPrice);
    }

    public void OnPriceIcon(CBaseIcon Icon)
    {
        if (Icon.Data == null)
            return;

        // Reads back the SItemMaking stored by SetPrice.
        SItemMaking? ItemMaking = (SItemMaking?)Icon.Data;

        if (ItemMaking.HasValue == false)
            return;

        SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)ItemMaking.Value.PriceType);
        if (PointDef.HasValue == false)
            return;

        CCurrencyManager.ShowToolTip((EPOINT_TYPE)(int)ItemMaking.Value.PriceType);
    }

    private void SetRecipe(SItemDEF? Def)
    {
        ResetRecipeIcon();
        
        if (Def.HasValue == true)
        {
            m_SelectItemIcon.SetSprite(Def.Value.IconId);

            m_ItemName.text = Global.DataMgr.GetNameText(Def.Value.NameId);
            string StrItemText = Global.DataMgr.GetGameText(Def.Value.ToolTipId);
            // Turns literal backslash-n sequences in the tooltip text into spaces, so the
            // description stays on one line.
            m_ItemText.text = StrItemText.Replace(@"\n", " ");

            // The equip-preview button is shown only for items whose Type is 13 and which have an
            // item limit record.
            if (Def.Value.Type == 13)
            {
                SItemLimit? ItemLimit = Global.DataMgr.GetItemLimit(m_ItemDef.Value.LimitId);

                if (ItemLimit != null)
                {
                    // Text 7004 with highlight is used when the preview slot already holds this
                    // item; otherwise text 7003 without highlight. OnEquipButtonClick uses the
                    // same pairs.
                    if (m_ItemInfo[(int)ItemLimit.Value.Equip] != null && m_ItemInfo[(int)ItemLimit.Value.Equip].Def.Value.Id == Def.Value.Id)
                    {
                        m_EquipBtn.gameObject.SetActive(true);
                        m_EquipBtn.SetText(7004);
                        m_EquipBtn.SetHighlight(true);
                    }
                    else
                    {
                        m_EquipBtn.gameObject.SetActive(true);
                        m_EquipBtn.SetText(7003);
                        m_EquipBtn.SetHighlight(false);
                    }
                }
                else
                    m_EquipBtn.gameObject.SetActive(false);
            }
            else
                m_EquipBtn.gameObject.SetActive(false);
        }

        SetPrice();

        // Every ingredient icon first gets -1, so icons without a matching recipe entry stay
        // unclickable in OnIconClick.
        for (int cnt = 0; cnt < m_RecipeItemIcon.Length; ++cnt)
        {
            m_RecipeItemIcon[cnt].Data = -1; // 클릭 제한
        }

        if (m_RecipeList != null)
        {
            // Recipe entry cnt fills icon cnt. A missing definition skips the entry, leaving that
            // icon default with Data -1.
            for (int cnt = 0; cnt < m_RecipeList.Count; ++cnt)
            {
                switch ((EPROPERTY_TYPE)m_RecipeList[cnt].Type)
                {
                    case EPROPERTY_TYPE.POTION:
                        {
                            SBootyDEF? Def1 = Global.DataMgr.GetBootyDef(m_RecipeList[cnt].ItemId);

                            if (Def1.HasValue == false)
                                continue;

                            short CurAmount = Global.BootyMgr.GetBooty(Def1.Value.Id) == null ? (short)0 : Global.BootyMgr.GetBooty(Def1.Value.Id).GetAmount();
                            m_RecipeItemIcon[cnt].SetSprite(Def1.Value.IconId);
                            // Shows held over required. For example, holding 3 of a booty whose
                            // recipe needs 5 gives "3/5". A missing booty entry counts as 0.
                            string StrCount = string.Format("{0}/{1}", CurAmount, m_RecipeList[cnt].Amount);
                            m_RecipeItemIcon[cnt].SetCount(StrCount);
                            m_RecipeItemIcon[cnt].Data = cnt;
                        }
                        break;

                    case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                        {
                            SItemDEF? Def2 = Global.DataMgr.GetItemDef(m_RecipeList[cnt].ItemId);

                            if (Def2.HasValue == false)
                                continue;

                            m_RecipeItemIcon[cnt].SetSprite(Def2.Value.IconId);
                            string StrCount = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount(Def2.Value.Id), m_RecipeList[cnt].Amount);
                            m_RecipeItemIcon[cnt].SetCount(StrCount);
                            m_RecipeItemIcon[cnt].Data = cnt;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Plays the work effect for 1 second, then calls ShowResult. If there is no director window,
    /// ShowResult does not run and the counts are not refreshed here.
    /// </summary>
    public void UpdateResult()
    {
        CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        if (null != Window)
        {
            Window.ShowWorkEffect(new System.Action(ShowResult), 1.0f);
        }

        Global.ItemMgr.HideToolTip();
    }

    private void ShowResult()
    {
        CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        if (null != Window)
            Window.ShowSuccessEffect(null, 1.0f);

        // Redraws the recipe so the held/required counts show the new inventory.
        SetRecipe(m_ItemDef);
    }

    /// <summary>
    /// Checks ingredients in list order and then the price. The first shortfall shows its popup and
    /// returns false. Missing definitions return false with no popup.
    /// </summary>
    private bool CheckMake()
    {
        if (m_RecipeList == null)
            return false;

        for (int cnt = 0; cnt < m_RecipeList.Count; ++cnt)
        {

            switch ((EPROPERTY_TYPE)m_RecipeList[cnt].Type)
            {
                case EPROPERTY_TYPE.POTION:
                    {
                        SBootyDEF? Booty = Global.DataMgr.GetBootyDef(m_RecipeList[cnt].ItemId);

                        if (Booty.HasValue == false)
                            return false;

                        short CurAmount;

                        if (Global.BootyMgr.GetBooty(Booty.Value.Id) == null)
                            CurAmount = 0;
                        else
                            CurAmount = Global.BootyMgr.GetBooty(Booty.Value.Id).GetAmount();

                        // For example, a required amount of 5 with only 3 held fails here with the
                        // error text for key 1602.
                        if (CurAmount < m_RecipeList[cnt].Amount)
                        {
                            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)-1602)));
                            return false;
                        }
                    }
                    break;
                case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                    {
                        SItemDEF? RecipeDef = Global.DataMgr.GetItemDef(m_RecipeList[cnt].ItemId);
                        if (RecipeDef.HasValue == false)
                            return false;

                        ulong ItemCount = Global.ItemMgr.GetItemCount(RecipeDef.Value.Id);

                        if ((long)ItemCount < m_RecipeList[cnt].Amount)
                        {
                            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)-1602)));
                            return false;
                        }
                    }
                    break;
            }
        }

        SItemMaking? Making = Global.DataMgr.GetItemMaking(m_MaingId);
        if (Making == null)
            return false;

        // Runs only after every ingredient passes. The currency is chosen by the making record's
        // PriceType.
        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)Making.Value.PriceType) < Making.Value.Price)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)-1701)));
            return false;
        }

        return true;
    }
    
    public void OnBtnMake()
    {
        // 0 is the value Clear leaves, so this catches a press before any slot has been selected.
        if (m_MaingId == 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(232));
            return;
        }

        if (CheckMake() == false)
            return;

        // The request goes out only after CheckMake passes on the client side.
        Global.NetworkMgr.ReqMakingItem(m_MaingId);
    }

    public void OnHelpButtonClick()
    {
        // Freezes the attention tween, as OnActive does, and marks the advice as seen, so later
        // openings do not replay it.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;

        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING))
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING);
        }

        if (m_HelpPanel.gameObject.activeSelf)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);
            // Opening the help panel also hides any item tooltip that is still showing.
            Global.ItemMgr.HideToolTip();
        }
    }

    public void OnEquipButtonClick()
    {
        // Uses the same Type 13 and item-limit rules as SetRecipe, so the button only acts when
        // SetRecipe would have shown it.
        if (m_ItemDef == null)
            return;

        if (m_ItemDef.Value.Type != 13)
            return;

        SItemLimit? ItemLimit = Global.DataMgr.GetItemLimit(m_ItemDef.Value.LimitId);

        if (ItemLimit == null)
            return;

        // 이미 착용 중이면                           
        if (m_ItemInfo[(int)ItemLimit.Value.Equip] != null && m_ItemInfo[(int)ItemLimit.Value.Equip].Def.Value.Id == m_ItemDef.Value.Id)
        {
            // 이전에 착용하고 있던 아이템으로 강화 정보, 파츠 정보를 모두 초기화 해준다.
            if (Global.HERO.EquipItemInfo.ItemInfo[(int)ItemLimit.Value.Equip] != null)
                m_ItemInfo[(int)ItemLimit.Value.Equip] = (CEquipItemInfo.CItemInfo)Global.HERO.EquipItemInfo.ItemInfo[(int)ItemLimit.Value.Equip].Clone();
            else
                m_ItemInfo[(int)ItemLimit.Value.Equip] = null;
            
            m_EquipBtn.gameObject.SetActive(true);
            m_EquipBtn.SetText(7003);
            m_EquipBtn.SetHighlight(false);
        }
        else
        {
            if (m_ItemInfo[(int)ItemLimit.Value.Equip] == null)
            {
                // An empty slot gets a new CItemInfo so the selected definition can be previewed
                // there.
                m_ItemInfo[(int)ItemLimit.Value.Equip] = new CEquipItemInfo.CItemInfo();    
            }

            m_ItemInfo[(int)ItemLimit.Value.Equip].Def = m_ItemDef;
            // The previewed item shows with enhance 0 and with no enhance effect or parts.
            m_ItemInfo[(int)ItemLimit.Value.Equip].Enhance = 0;
            m_ItemInfo[(int)ItemLimit.Value.Equip].EnhanceEff = null;
            m_ItemInfo[(int)ItemLimit.Value.Equip].PartsInfo = null;

            // Equipping into slot 16 forces the helmet flag and the toggle on, so the new item is
            // visible.
            if (ItemLimit.Value.Equip == 16)
            {
                m_bHelmet = true;
                m_VisibleHeadToggle.value = m_bHelmet;
            }

            m_EquipBtn.gameObject.SetActive(true);
            m_EquipBtn.SetText(7004);
            m_EquipBtn.SetHighlight(true);
        }

        // The whole preview set is redrawn from m_ItemInfo each time, rather than changing only
        // one slot.
        Global.ViewCharacter.RemoveEquipmentAll();
        Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet);
    }

    /// <summary>
    /// Resets every preview slot to the hero's current equipment. It keeps the helmet flag and sets
    /// the button back to text 7003 without highlight.
    /// </summary>
    public void OnEquipInitButtonClick()
    {
        for (int cnt = 0; cnt < Global.HERO.EquipItemInfo.ItemInfo.Length; ++cnt)
        {
            if (Global.HERO.EquipItemInfo.ItemInfo[cnt] != null)
                m_ItemInfo[cnt] = (CEquipItemInfo.CItemInfo)Global.HERO.EquipItemInfo.ItemInfo[cnt].Clone();
            else
                m_ItemInfo[cnt] = null;
        }

        Global.ViewCharacter.RemoveEquipmentAll();
        Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet);

        m_EquipBtn.gameObject.SetActive(true);
        m_EquipBtn.SetText(7003);
        m_EquipBtn.SetHighlight(false);
    }

    /// <summary>
    /// Flips the flag, redraws the preview, then syncs the toggle so the UI matches the flag.
    /// </summary>
    public void OnVisibleHelmet()
    {
        m_bHelmet = !m_bHelmet;

        Global.ViewCharacter.RemoveEquipmentAll();
        Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet);

        m_VisibleHeadToggle.value = m_bHelmet;
    }
}
