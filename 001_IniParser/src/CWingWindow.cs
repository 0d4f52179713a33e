/*
 * Drives a window for raising the hero's wing grade and choosing wing costumes, with two tabs
 * whose state is held in m_WingTab. A tab switch runs UpdateUITab, InitWidget, UpdateDataCell and
 * UpdateEquipModel in that order, and these read and write the preview fields on Global.HERO.Wing
 * that the view model and equip button depend on. Button handlers check conditions, show
 * confirmations and send network requests. The public Update* methods and SetSliderExp refresh
 * labels, grid cells and the experience bar. ESC locking and the global UI event block are set
 * before requests or level-up animations, and are cleared by a coroutine, an effect callback or
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CWingWindow : CWindow
{
    public Transform m_CellSelector;
    public Transform m_EquipSelector;
    public Transform m_EquipDefSelector;
    public UI2DSprite m_sprMaterial;
    public UILabel m_MaterialCount;
    public UISlider m_SliderExp;
    public UISprite m_SliderBack;
    public UISprite m_SliderFore;
    public UILabel m_LabelCost;
    public UILabel m_LabelBtnEquip;
    public GameObject m_BtnBuyCash;

    public GameObject m_SelectCostumeUI;
    public GameObject m_GrowingUpUI;
    public GameObject m_GrowingUpOnOffUI;
    public GameObject m_MaxGradeUI;
    public GameObject m_CashUI;
    public GameObject m_CashPriceUI;

    public UIButton m_BtnEquip;

    /// <summary>
    /// Sprite names captured in InitWindow from the equip button's disabled and normal sprites;
    /// UpdateUIEquip swaps them into normalSprite so the one button shows either the equip or the
    /// unequip look.
    /// </summary>
    private string m_BtnEquipSpriteName;
    private string m_BtnUnEquipSpriteName;

    public EWING_TAB_KIND WingTab { get { return m_WingTab; } }

    private EWING_TAB_KIND m_WingTab;
    /// <summary>
    /// Snapshot of the ability cells from the previous UpdateWingInfo run; IsChangeValueAbility and
    /// IsNewAbility compare new rows against it to decide which rows get the effect flag. It is
    /// created in InitWindow and must exist before UpdateWingInfo runs.
    /// </summary>
    private List<IReuseCellData> m_ListWingAbility;
    /// <summary>
    /// Costume slots, built once on the first visit to the costume tab and then reused;
    /// InitPosition, UpdateCostumeUI and UpdateChangeCostumeUI index into it and cast each entry to
    /// CWingCostumeSlotData.
    /// </summary>
    private List<IReuseCellData> m_ListCostume;

    public UIReuseGrid m_SelectWingGird;
    public UIReuseGrid m_WingAbilityGrid;

    public UILabel m_LabelCashCost;
    public UILabel m_LabelCostumeDesc;
    public UILabel m_LabelCostumeBuy;
    public UILabel m_LabelWingGrade;

    public CButtonControl m_TabWing;
    public CButtonControl m_TabCostume;

    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;

    public GameObject m_WingEff;

    /// <summary>
    /// Set when a level-up animation blocks all UI events; cleared by the level-up effect's end
    /// callback or by OnDestroy, which also lifts the block.
    /// </summary>
    private bool m_UIPause = false;
    /// <summary>
    /// Set by UpdateCashUI when a previewed costume differs from the worn one; OnDestroy then asks
    /// the hero menu to refresh its equipment model view.
    /// </summary>
    private bool m_bChangeData = false;

    /// <summary>
    /// Animation state shared with Co_UpdateSlider: the animated experience, the value where the
    /// fill stops, and the divisor that turns experience into a 0 to 1 slider value.
    /// </summary>
    private float m_UpdateWingExpMax;
    private float m_UpdateWingExpEnd;
    private float m_UpdateWingExp;

    /// <summary>
    /// Captures the equip button sprites before UpdateUIEquip overwrites normalSprite, resets both
    /// preview fields so a new session starts without a preview, and prepares the ability grid and
    /// its snapshot list.
    /// </summary>
    protected override void InitWindow()
    {
        m_BtnUnEquipSpriteName = m_BtnEquip.disabledSprite;
        m_BtnEquipSpriteName = m_BtnEquip.normalSprite;

        Global.HERO.Wing.m_PreviewWingGrade = 0;
        Global.HERO.Wing.m_PreviewCostumeID = 0;

        m_WingAbilityGrid.InitData();

        if (m_ListWingAbility == null)
        {
            m_ListWingAbility = new List<IReuseCellData>();
        }
    }

    /// <summary>
    /// On activation clears both wing notice alarms, freezes the help button tween when IsFirst
    /// reports false or replays it otherwise, rebuilds the current tab and view model, and hides
    /// any leftover wing effect. On deactivation EndWing puts the hero's real wing back on the view
    /// model.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_WING, true);
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_WING_OPEN, true);

            if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_WING) == false)
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }

            // Passing true makes UpdateWingInfo build every ability row with m_bEffect false
            // instead of comparing against the snapshot left from an earlier session.
            UpdateUITab(true);
            InitWidget(true);
            UpdateEquipModel();

            // A wing effect still shown from before is hidden at once and its timed hide coroutine
            // is stopped.
            if (m_WingEff.activeSelf == true)
            {
                m_WingEff.gameObject.SetActive(false);
                StopCoroutine("Co_SetWingEff");
            }
        }
        else
        {
            EndWing();
        }
    }

    /// <summary>
    /// Builds the costume grid on start if the window starts on the costume tab; on the wing tab it
    /// only hides the costume selector.
    /// </summary>
    protected override void Start()
    {
        UpdateDataCell();
    }

    /// <summary>
    /// On destruction, refreshes the hero menu's equipment model view if a different costume was
    /// previewed, lifts any UI block left by an unfinished level-up animation, and unlocks ESC
    /// unconditionally.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public void OnDestroy()
    {
        if (m_bChangeData == true)
        {
            var header = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (header != null)
            {
                header.UpdateModelViewEquipmentREF();
            }
        }

        if (m_UIPause)
        {
            m_UIPause = false;
            Global.WindowMgr.UIEventBlockAll(false);
        }

        Global.GameMgr.LockESC = false;
    }

    /// <summary>
    /// Shows the widget group for the current tab. Wing tab: the growing-up panel always, with the
    /// max-grade panel shown once IsGrowingUpMax is true; material count and experience bar are
    /// filled only when First is true. Costume tab: hides the growth UI, shows the equip button
    /// only while a costume is previewed, hides the buy button and clears the description until
    /// UpdateCashUI fills them.
    /// </summary>
    private void InitWidget(bool First)
    {
        if (Global.HERO == null)
        {
            return;
        }

        if (m_WingTab == EWING_TAB_KIND.Wing)
        {
            m_CashUI.SetActive(false);

            if (Global.HERO.Wing.IsGrowingUpMax() == true)
            {
                m_GrowingUpUI.SetActive(true);
                m_GrowingUpOnOffUI.SetActive(false);
                m_MaxGradeUI.SetActive(true);
            }
            else
            {
                m_GrowingUpUI.SetActive(true);
                m_MaxGradeUI.SetActive(false);

                if (First == true)
                {
                    // Passes the number of the wing's material item the hero holds;
                    // UpdateUIGrowingUp treats uint.MaxValue as leave the count label unchanged.
                    UpdateUIGrowingUp(Global.ItemMgr.GetItemCount(Global.HERO.Wing.m_WingDef.Value.MaterialItemId));
                    UpdateUIExp();
                }
            }
        }
        else
        {
            m_GrowingUpUI.SetActive(false);
            m_MaxGradeUI.SetActive(false);

            m_CashUI.SetActive(true);
            m_CashPriceUI.SetActive(false);

            if (Global.HERO.Wing.m_PreviewCostumeID == 0)
            {
                if (m_BtnEquip.gameObject.activeSelf == true)
                {
                    m_BtnEquip.gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_BtnEquip.gameObject.activeSelf == false)
                {
                    m_BtnEquip.gameObject.SetActive(true);
                }
            }

            if (m_BtnBuyCash.activeSelf == true)
            {
                m_BtnBuyCash.SetActive(false);
            }

            if (!string.IsNullOrEmpty(m_LabelCostumeDesc.text))
            {
                m_LabelCostumeDesc.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Wing tab only hides the costume selector. Costume tab builds m_ListCostume on first use,
    /// hands it to the reuse grid, reinitialises and redraws every cell, then scrolls to the worn
    /// costume.
    /// </summary>
    public void UpdateDataCell()
    {
        switch (m_WingTab)
        {
            case EWING_TAB_KIND.Wing:
                m_SelectCostumeUI.SetActive(false);
                break;
            
            case EWING_TAB_KIND.Costume:
                // Built once, so later visits reuse the same slot objects and flags such as m_Get
                // set by UpdateCostumeUI survive tab switches.
                if (m_ListCostume == null)
                {
                    m_ListCostume = new List<IReuseCellData>();

                    Dictionary<ushort, SBootyDEF>.Enumerator iter = Global.DataMgr.GetBootyDef().GetEnumerator();
                    while (iter.MoveNext())
                    {    
                        // Only booty definitions whose Type equals 30 become slots, in the
                        // dictionary's enumeration order, which is the order InitPosition's index
                        // arithmetic works on.
                        if (iter.Current.Value.Type == 30)
                        {
                            CWingCostumeSlotData cell = new CWingCostumeSlotData();

                            cell.m_CosId = iter.Current.Key;

                            m_ListCostume.Add(cell);
                        }
                    }       
                }

                m_SelectCostumeUI.SetActive(true);

                m_SelectWingGird.ChangeItem(m_ListCostume);
                m_SelectWingGird.InitData();
                m_SelectWingGird.UpdateAllCellData();

                InitPosition();
                break;
        }
    }

    /// <summary>
    /// Scrolls the costume grid toward the worn costume: a match at index i scrolls to i - 1,
    /// clamped to 0 for the first two slots, so index 5 scrolls to 4 and index 1 to 0. With no
    /// costume worn it scrolls to 0; if the worn id is not in the list the position is left as is;
    /// before the grid is initialised nothing happens.
    /// </summary>
    public void InitPosition()
    {
        if (m_SelectWingGird.IsInit() == false)
        {
            return;
        }

        switch (m_WingTab)
        {
            case EWING_TAB_KIND.Wing:
                break;
            
            case EWING_TAB_KIND.Costume:

                if (Global.HERO.Wing.IsCostume == true)
                {
                    ushort eCostumeID = Global.HERO.Wing.CostumeID;

                    for (int i = 0; i < m_ListCostume.Count; i++)
                    {
                        CWingCostumeSlotData slot = (CWingCostumeSlotData)m_ListCostume[i];
                        if (slot.m_CosId == eCostumeID)
                        {
                           
                            if( i < 2 )
                            {
                                m_SelectWingGird.SetPostion(0);
                            }
                            else
                            { 
                                m_SelectWingGird.SetPostion(i - 1);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    m_SelectWingGird.SetPostion(0);
                }

                break;

            default:
                Debug.LogError("Out of Range");
                return;           
        }
    }

    /// <summary>
    /// Looks up the atlas entry for AtlasID and loads its sprite asset by the file name SpriteName
    /// + ".unity3d"; the sprite is assigned in the load callback, so m_sprMaterial keeps its old
    /// sprite until the load finishes. An unknown AtlasID only logs an error.
    /// </summary>
    public void SetSpriteMaterialItem(uint AtlasID)
    {
        SAtlasFileList? atlas = Global.DataMgr.GetAtlasFileList(AtlasID);

        if (atlas.HasValue == false)
        {
            Debug.LogError("Search not Found.... AtlasID:" + string.Format("{0}", AtlasID));
            return;
        }

        Global.AssetBundleMgr.LoadCacheType(atlas.Value.SpriteName + ".unity3d", typeof(Sprite), delegate(UnityEngine.Object obj)
        {
            m_sprMaterial.sprite2D = obj as Sprite;
        });
    }

    /// <summary>
    /// Single growth step. With the material item and the price check passing, it locks ESC and
    /// requests one step with first argument 0. Without the material it asks the player to confirm
    /// paying PriceEx of PriceTypeEx, then sends first argument 1 or shows text 7008 with
    /// RemainGrowingupPriceEX. If IsGrowingUpPrice fails in either branch, text 4141 is shown and
    /// nothing is sent.
    /// </summary>
    public void OnBtnGrowingUp()
    {
        if (Global.HERO.Wing.IsGrowingUpItem() == true)
        {
            if (Global.HERO.Wing.IsGrowingUpPrice() == true)
            {
                CItem item = Global.ItemMgr.FindItemByItemDefId( Global.HERO.Wing.m_WingDef.Value.MaterialItemId);
                if( item != null )
                {
                    // In this class ESC is unlocked only by Co_UpdateSlider on a non-level-up
                    // fill, the level-up effect's end callback, or OnDestroy.
                    Global.GameMgr.LockESC = true;
                    Global.NetworkMgr.ReqGrowingUpWing(0, 1);
                }
                else
                {
                    Debug.LogError("item == null" );
                }
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(4141), EMSG_BOX_STYLE.OK, this);
            }
        }
        else
        {
            if (Global.HERO.Wing.IsGrowingUpPrice() == true)
            {
                EPOINT_TYPE ePoint = (EPOINT_TYPE)Global.HERO.Wing.m_WingDef.Value.PriceTypeEx;
                long price = Global.HERO.Wing.m_WingDef.Value.PriceEx;

                Global.WindowMgr.CreateMsgBoxPoint(string.Empty
                                                   , Global.DataMgr.GetInterFaceText(7007)
                                                   , ePoint
                                                   , price
                                                   , this
                                                   , delegate(bool bResult)
                                                   {
                                                       if (bResult == true)
                                                       {
                                                           // IsGrowingUpPriceEX is checked only after the
                                                           // player confirms; the dialog itself is shown on the
                                                           // IsGrowingUpPrice result alone.
                                                           if (Global.HERO.Wing.IsGrowingUpPriceEX() == true)
                                                           {
                                                               Global.GameMgr.LockESC = true;
                                                               Global.NetworkMgr.ReqGrowingUpWing(1, 1);
                                                           }
                                                           else
                                                           {
                                                               string Text = string.Format(Global.DataMgr.GetInterFaceText(7008), Global.HERO.Wing.RemainGrowingupPriceEX());
                                                               Global.WindowMgr.CreateMsgBox(Text, EMSG_BOX_STYLE.OK, this);
                                                           }
                                                       }
                                                   }
                                                   );
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(4141), EMSG_BOX_STYLE.OK, this);
            }
        }
    }

    /// <summary>
    /// Repeated growth in one request, sized by GetGrowingUpMaxInformation. A UsePrice of 0 shows
    /// text 408 and sends nothing. When UsePointTypeEx is the ticket type, a yes/no box with
    /// RecursiveCnt, UsePrice and its point type confirms first argument 0. Otherwise a point
    /// dialog with UsePrice and UsePriceEx confirms first argument 1 with RecursiveCnt.
    /// </summary>
    public void OnBtnConsecutivelyGrowingUp()
    {
        SGrowingUpMaxInfo Info = Global.HERO.Wing.GetGrowingUpMaxInformation();

        if (Info.UsePointTypeEx == EPOINT_TYPE.POINT_TYPE_TICKET)
        {
            if (Info.UsePrice == 0)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.OK, this);
            }
            else
            {
                string Text = string.Format(Global.DataMgr.GetInterFaceText(7009), Info.RecursiveCnt, Info.UsePrice, Global.DataMgr.GetPriceTypeToInterfaceText(Info.UsePointType));

                Global.WindowMgr.CreateMsgBox(Text, EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                                              {
                                                  if (bResult == true)
                                                  {
                                                      Global.GameMgr.LockESC = true;
                                                      Global.NetworkMgr.ReqGrowingUpWing(0, Info.RecursiveCnt);
                                                  }
                                              });
            }
        }
        else
        {
            if (Info.UsePrice == 0)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.OK, this);
            }
            else
            {
                // A RecursiveCnt of 0 is shown as 1 in the dialog text, but the callback still
                // tests Info.RecursiveCnt, so with 0 it shows text 7008 and no request is sent.
                ushort RecursiveCnt = Info.RecursiveCnt;
                if (Info.RecursiveCnt == 0)
                {
                    RecursiveCnt = 1;
                }

                string Text = string.Format(Global.DataMgr.GetInterFaceText(7010), RecursiveCnt, Global.DataMgr.GetPriceTypeToInterfaceText(Info.UsePointTypeEx), Info.UsePriceEx);

                Global.WindowMgr.CreateMsgBoxPoint(string.Empty
                                                   , Text
                                                   , Info.UsePointType
                                                   , Info.UsePrice
                                                   , this
                                                   , delegate(bool bResult)
                                                   {
                                                       if (bResult == true)
                                                       {
                                                           if (Info.RecursiveCnt == 0)
                                                           {
                                                               Text = string.Format(Global.DataMgr.GetInterFaceText(7008), Global.HERO.Wing.RemainGrowingupPriceEX());
                                                               Global.WindowMgr.CreateMsgBox(Text, EMSG_BOX_STYLE.OK, this);
                                                           }
                                                           else
                                                           {
                                                               Global.GameMgr.LockESC = true;
                                                               Global.NetworkMgr.ReqGrowingUpWing(1, Info.RecursiveCnt);
                                                           }
                                                       }
                                                   }
                                                   );
            }
        }
    }

    /// <summary>
    /// Ignored while a network request is pending, while the hero is transformed (with notice
    /// 7015), or while a wing equip is still loading. Costume tab: sends 0 when the previewed
    /// costume is the one worn, otherwise the previewed id. Wing tab: sends 0 when the wing is
    /// visible and 1 otherwise.
    /// </summary>
    public void OnBtnEquip()
    {
        if (Global.NetworkMgr.IsNetLock() == true)
        {
            return;
        }

        if (Global.HERO.ObjectState.IsTransform == true)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(7015));
            return;
        }

        if (Global.HERO.Wing.IsEquipLoadingLock == true)
        {
            return;
        }

        switch (m_WingTab)
        {
            case EWING_TAB_KIND.Costume:
                if (Global.HERO.Wing.IsCostume == true)
                {
                    if (Global.HERO.Wing.CostumeID == Global.HERO.Wing.m_PreviewCostumeID)
                    {
                        Global.NetworkMgr.ReqChangeWingCostume(0);
                    }
                    else
                    {
                        Global.NetworkMgr.ReqChangeWingCostume(Global.HERO.Wing.m_PreviewCostumeID);
                    }
                }
                else
                {
                    Global.NetworkMgr.ReqChangeWingCostume(Global.HERO.Wing.m_PreviewCostumeID);
                }
                break;

            case EWING_TAB_KIND.Wing:
                
                if (Global.HERO.Wing.State == EWING_STATE.EWING_STATE_VISIBLE_ON)
                {
                    Global.NetworkMgr.ReqEquipWing(0);
                }
                else
                {
                    Global.NetworkMgr.ReqEquipWing(1);
                }
                break;
        }
    }

    /// <summary>
    /// The preview check must run before UpdateUITab, because UpdateUIEquip on the wing tab resets
    /// m_PreviewCostumeID to 0; with a preview set, the hero menu's UpdateEquipment(false) is
    /// called first.
    /// </summary>
    public void OnTabWing()
    {
        if (m_WingTab == EWING_TAB_KIND.Wing)
        {
            return;
        }

        m_WingTab = EWING_TAB_KIND.Wing;

        if (Global.HERO.Wing.m_PreviewCostumeID != 0)
        {
            CHeroMenuWindow UI = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            UI.UpdateEquipment(false);
        }

        UpdateUITab();
        InitWidget(false);
        UpdateDataCell();
        UpdateEquipModel();
    }

    /// <summary>
    /// Same sequence as OnTabWing without the preview check; InitWidget then shows the equip button
    /// only if a costume is already previewed.
    /// </summary>
    public void OnTabCostume()
    {
        if (m_WingTab == EWING_TAB_KIND.Costume)
        {
            return;
        }

        m_WingTab = EWING_TAB_KIND.Costume;

        UpdateUITab();
        InitWidget(false);
        UpdateDataCell();
        UpdateEquipModel();
    }

    /// <summary>
    /// Wing tab: removes any costume id from the view model and adds the wing in its current state
    /// at m_PreviewWingGrade. Costume tab: shows the worn costume with the visible state forced,
    /// and leaves the model unchanged when none is worn.
    /// </summary>
    public void UpdateEquipModel()
    {
        if (m_WingTab == EWING_TAB_KIND.Wing)
        {
            Global.ViewCharacter.Model.Wing.RemoveCostumeID();
            Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Global.HERO.Wing.m_PreviewWingGrade, 0, false);
        }
        else
        {
            if (Global.HERO.Wing.CostumeID != 0)
            {
                Global.ViewCharacter.AddWing(EWING_STATE.EWING_STATE_VISIBLE_ON, 0, Global.HERO.Wing.CostumeID, false);
            }
        }
    }

    /// <summary>
    /// Restores the view model to the hero's real wing: removes the costume id, re-equips the
    /// model's own CostumeID, then adds the wing at the grade from m_WingDef with the worn costume,
    /// so any preview is discarded.
    /// </summary>
    private void EndWing()
    {
        Global.ViewCharacter.Model.Wing.RemoveCostumeID();
        Global.ViewCharacter.Model.Wing.EquipCostume(Global.ViewCharacter.Model.Wing.CostumeID, false, true);
        Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CostumeID, false);
    }

    /// <summary>
    /// Buying needs a yes in the text 7013 box and sends the previewed costume id; a price of 0
    /// does nothing here. m_PreviewCostumeID must name an existing booty definition.
    /// </summary>
    public void OnBtnCash()
    {
        if (Global.NetworkMgr.IsNetLock() == true)
        {
            return;
        }

        SBootyDEF? BootyPrice = Global.DataMgr.GetBootyDef(Global.HERO.Wing.m_PreviewCostumeID);
        if (BootyPrice.Value.Price != 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(7013), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
            {
                if (bResult == true)
                {
                    Global.NetworkMgr.ReqBuyWingCostume(Global.HERO.Wing.m_PreviewCostumeID);
                }
            }
                );
        }
    }

    /// <summary>
    /// Shows a simple tooltip for the wing's growth material item; returns early when the hero has
    /// no wing definition.
    /// </summary>
    public void OnBtnMaterialIcon()
    {
        SWingDEF? WingDef = Global.HERO.Wing.m_WingDef;
        if (WingDef.HasValue == false)
        {
            return;
        }

        Global.ItemMgr.ShowSimpleToolTip(Global.DataMgr.GetItemDef(Global.HERO.Wing.m_WingDef.Value.MaterialItemId));
    }

    /// <summary>
    /// Gives the inactive tab the disabled colour and hides one selector per tab. The wing tab also
    /// rebuilds the ability list, slider sprites and grade label. UpdateUIEquip runs last for both
    /// tabs.
    /// </summary>
    private void UpdateUITab(bool bFirst = false)
    {
        if (m_WingTab == EWING_TAB_KIND.Costume)
        {
            m_TabWing.SetDisabledColor(true);
            m_TabCostume.SetDisabledColor(false);

            if (m_EquipDefSelector.gameObject.activeSelf)
            {
                m_EquipDefSelector.gameObject.SetActive(false);
            }
        }
        else
        {
            m_TabWing.SetDisabledColor(false);
            m_TabCostume.SetDisabledColor(true);

            if (m_EquipSelector.gameObject.activeSelf)
            {
                m_EquipSelector.gameObject.SetActive(false);
            }


            UpdateWingInfo(bFirst);

            SetSilderImage();

            m_LabelWingGrade.text = string.Format(Global.DataMgr.GetInterFaceText(423), Global.HERO.Wing.m_WingDef.Value.Grade);
        }

        UpdateUIEquip();
    }

    /// <summary>
    /// Fills the ability grid with a row for each ability type that is non-zero either at the
    /// current grade and experience or at grade + 1 with 0 experience. At the maximum grade both
    /// columns use the current ability. Then it copies the grid's cells into m_ListWingAbility so
    /// the next call compares against this one.
    /// </summary>
    public void UpdateWingInfo(bool bFirst = false)
    {
        m_WingAbilityGrid.ClearItem(false);

        SWingAbility? CurAbility = null;
        SWingAbility? NextAbility = null;
        CurAbility = Global.DataMgr.GetWingAbility(Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CurExp);

        if (Global.HERO.Wing.m_WingDef.Value.Grade == Global.DataMgr.GetWingGradeMax())
        {
            NextAbility = CurAbility;
        }
        else
        {
            NextAbility = Global.DataMgr.GetWingAbility((ushort)(Global.HERO.Wing.m_WingDef.Value.Grade + 1), 0);
        }

        m_LabelWingGrade.text = string.Format(Global.DataMgr.GetInterFaceText(423), Global.HERO.Wing.m_WingDef.Value.Grade);

        if (CurAbility.HasValue == true && NextAbility.HasValue == true)
        {
            Dictionary<EITEMABILITY_TYPE, float> CurDictionary = null;
            Dictionary<EITEMABILITY_TYPE, float> NextDictionary = null;

            CurDictionary = Global.DataMgr.GetItemAbilitybyDic(CurAbility.Value.AbilityId);

            NextDictionary = Global.DataMgr.GetItemAbilitybyDic(NextAbility.Value.AbilityId);

            if (CurDictionary != null && NextDictionary != null)
            {
                // Ability types 0 to 29 are scanned; each one must be a key in both dictionaries
                // or the indexer throws KeyNotFoundException.
                for (int i = 0; i < 30; ++i)
                {
                    float curValue = CurDictionary[(EITEMABILITY_TYPE)(i)];
                    float maxValue = NextDictionary[(EITEMABILITY_TYPE)(i)];

                    if (curValue != 0 || maxValue != 0)
                    {
                        float ICustom = 0;

                        // Interface text 3500 + i is a per-type scale parsed with invariant
                        // culture, and 3600 + i is the row's format; for i = 2 with curValue 10,
                        // maxValue 15 and scale 0.5, text 3602 receives 5 and 7.5.
                        ICustom = Convert.ToSingle(Global.DataMgr.GetInterFaceText((uint)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);

                        CWingAbilityCellData cell = new CWingAbilityCellData();

                        cell.m_szAbility = string.Format(Global.DataMgr.GetInterFaceText((uint)(3600 + i)), curValue * ICustom, maxValue * ICustom);
                        cell.m_AbilityType = (EITEMABILITY_TYPE)i;

                        if (bFirst == true)
                        {
                            cell.m_bEffect = false;
                        }
                        else
                        {
                            // A row gets the effect when the snapshot has the same type with
                            // different text, or lacks the type entirely; both checks look only at
                            // the previous call's rows.
                            if (IsChangeValueAbility((EITEMABILITY_TYPE)i, cell.m_szAbility) == true
                                 || IsNewAbility((EITEMABILITY_TYPE)i) == true)
                            {
                                cell.m_bEffect = true;
                            }
                            else
                            {
                                cell.m_bEffect = false;
                            }
                        }

                        m_WingAbilityGrid.AddItem(cell, false);
                    }
                }
                m_WingAbilityGrid.UpdateAllCellData();

                // The snapshot is replaced only when both abilities and both dictionaries exist;
                // otherwise the old rows stay while the grid remains cleared.
                m_ListWingAbility.Clear();

                for (int i = 0; i < m_WingAbilityGrid.MaxCellData; ++i)
                {
                    IReuseCellData cell = m_WingAbilityGrid.GetCellData(i);

                    m_ListWingAbility.Add(cell);
                }
            }
        }
    }

    /// <summary>
    /// True when the snapshot holds a row of this type whose formatted text differs; an absent type
    /// returns false here and is caught by IsNewAbility.
    /// </summary>
    private bool IsChangeValueAbility(EITEMABILITY_TYPE eType, string szAbility)
    {
        for (int i = 0; i < m_ListWingAbility.Count; ++i)
        {
            CWingAbilityCellData cur = (CWingAbilityCellData)m_ListWingAbility[i];

            if (cur.m_AbilityType == eType && szAbility != cur.m_szAbility)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when no snapshot row has this type, so with an empty snapshot every type counts as new.
    /// </summary>
    private bool IsNewAbility(EITEMABILITY_TYPE eType)
    {
        for (int i = 0; i < m_ListWingAbility.Count; ++i)
        {
            CWingAbilityCellData cur = (CWingAbilityCellData)m_ListWingAbility[i];

            if (cur.m_AbilityType == eType)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Costume tab: text 7004 with the unequip sprite only when the previewed costume is the worn
    /// one, else text 7003 with the equip sprite. Wing tab: clears the costume preview, makes the
    /// button visible, and chooses by whether the wing is visible.
    /// </summary>
    public void UpdateUIEquip()
    {
        if (m_WingTab == EWING_TAB_KIND.Costume)
        {
            if (Global.HERO.Wing.IsCostume == true)
            {
                if (Global.HERO.Wing.CostumeID == Global.HERO.Wing.m_PreviewCostumeID)
                {
                    m_LabelBtnEquip.text = Global.DataMgr.GetInterFaceText(7004);
                    m_BtnEquip.normalSprite = m_BtnUnEquipSpriteName;
                }
                else
                {
                    m_LabelBtnEquip.text = Global.DataMgr.GetInterFaceText(7003);
                    m_BtnEquip.normalSprite = m_BtnEquipSpriteName;
                }
            }
            else
            {
                m_LabelBtnEquip.text = Global.DataMgr.GetInterFaceText(7003);
                m_BtnEquip.normalSprite = m_BtnEquipSpriteName;
            }
        }
        else
        {
            Global.HERO.Wing.m_PreviewCostumeID = 0;

            if (m_BtnEquip.gameObject.activeSelf == false)
            {
                m_BtnEquip.gameObject.SetActive(true);
            }

            if (Global.HERO.Wing.State == EWING_STATE.EWING_STATE_VISIBLE_ON)
            {
                m_LabelBtnEquip.text = Global.DataMgr.GetInterFaceText(7004);
                m_BtnEquip.normalSprite = m_BtnUnEquipSpriteName;
            }
            else
            {
                m_LabelBtnEquip.text = Global.DataMgr.GetInterFaceText(7003);
                m_BtnEquip.normalSprite = m_BtnEquipSpriteName;
            }
        }
    }

    /// <summary>
    /// Starts the experience bar animation from Exp to EndExp out of ExpMax. The rate is UpExp per
    /// two seconds on level-up and UpExp per half second otherwise, so UpExp 100 gives 50 against
    /// 200 units a second. A level-up also blocks all UI events until the level-up effect ends.
    /// </summary>
    public void SetSliderExp(bool LevelUp, float Exp, float EndExp, float ExpMax, float UpExp)
    {
        m_UpdateWingExp = Exp;
        m_UpdateWingExpEnd = EndExp;
        m_UpdateWingExpMax = ExpMax;

        float AddValue = 0;

        if (LevelUp == true)
        {
            AddValue = UpExp / 2.0f;
        }
        else
        {
            AddValue = UpExp / 0.5f;
        }

        // Stops any running slider animation and the Co_SetWingEff timer, so only one animation
        // updates the shared m_UpdateWingExp fields.
        StopAllCoroutines();

        if (LevelUp == true)
        {
            //UI Pause
            m_UIPause = true;
            Global.WindowMgr.UIEventBlockAll(true);
        }


        StopCoroutine("Co_SetWingEff");
        m_WingEff.gameObject.SetActive(false);

        StartCoroutine(Co_UpdateSlider(LevelUp, AddValue));
    }

    /// <summary>
    /// Each frame adds deltaTime times AddValue, clamps at m_UpdateWingExpEnd and writes the ratio
    /// to the slider; with ExpMax 200, end 150 and AddValue 50, a fill from 0 takes 3 seconds and
    /// stops at 0.75. It then refreshes the slider sprites. A level-up resets the bar from hero
    /// data and plays the effect, otherwise ESC is unlocked; both end with the wing flash.
    /// </summary>
    private IEnumerator Co_UpdateSlider(bool LevelUp, float AddValue)
    {
        while (true)
        {
            m_UpdateWingExp += Time.deltaTime * AddValue;

            if (m_UpdateWingExp >= m_UpdateWingExpEnd)
            {
                m_UpdateWingExp = m_UpdateWingExpEnd;
            }

            m_SliderExp.value =  m_UpdateWingExp / m_UpdateWingExpMax;
   
            if (m_UpdateWingExp >= m_UpdateWingExpEnd)
            {
                SetSilderImage();
                break;
            }
            yield return 0;
        }

        if( LevelUp == true )
        {
            UpdateUIExp();

            EffectLevelUp();
        }
        else
        {              
            Global.GameMgr.LockESC = false;
        }

        SetWingEff();
    }

    //업데이트만 함 
    public void UpdateUIExp()
    {
        // Sets the bar straight from hero data without animation, so CurExp 30 out of Exp 120
        // gives 0.25.
        uint CurExp = Global.HERO.Wing.CurExp;
        uint MaxExp = Global.HERO.Wing.m_WingDef.Value.Exp;

        m_SliderExp.value = (float)CurExp / (float)MaxExp;
    }

    /// <summary>
    /// Creates the level-up effect; UpdateEquipModel runs right after the CreateEffect call, not
    /// inside its callback. The UI block and ESC lock from SetSliderExp are released in the
    /// effect's end callback, which is registered only when the hero menu is active and the effect
    /// exists.
    /// </summary>
    void EffectLevelUp()
    {
        Global.EffectMgr.CreateEffect(56u, delegate(CEffect eff)
        {
            var header = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (header != null)
            {
                header.UpdateEquipment(false);

                if (eff != null)
                {
                    // Parents the effect to the model transform with zero local position and unit
                    // scale, so it is placed at the model's origin.
                    eff.transform.parent = Global.ViewCharacter.ModelUnit.ModelTransform;
                    eff.transform.localPosition = Vector3.zero;
                    eff.transform.localScale = Vector3.one;
                    eff.Play();

                    eff.SetEffectEndCallBack(delegate(object CallBackRtn)
                    {
                        Global.EffectMgr.ReleaseEffect(56u);

                        m_UIPause = false;
                        Global.WindowMgr.UIEventBlockAll(false);
                        Global.GameMgr.LockESC = false;
                    }, null
                    );

                    Global.SoundAction.PlaySFX(9022, true);
                }
                else
                {
                    Debug.LogWarning("WingLevelUp err");
                }
            }
        }
        );

        UpdateEquipModel();
    }

    /// <summary>
    /// 날개 상승 팝업창을 열었을때 가지고있는 수량체크
    /// </summary>
    /// <param name="count"></param>
    public void UpdateUIGrowingUp(uint count)
    {
        // Loads the material icon only while no sprite is set. Any count other than uint.MaxValue
        // writes count/Amount. The cost uses group separators from the current culture, so 12500
        // becomes "12,500" in an English culture. The max-grade check and InitPosition run on
        // every call.
        if (m_sprMaterial.sprite2D == null)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Global.HERO.Wing.m_WingDef.Value.MaterialItemId);
            if (ItemDef.HasValue == true)
            {
                SetSpriteMaterialItem(ItemDef.Value.IconId);
            }
        }

        if (count == 0)
        {
            m_MaterialCount.text = string.Format("0/{1}", count, Global.HERO.Wing.m_WingDef.Value.Amount);
        }
        else
        {
            if (count != uint.MaxValue)
            {
                m_MaterialCount.text = string.Format("{0}/{1}", count, Global.HERO.Wing.m_WingDef.Value.Amount);
            }
        }

        m_LabelCost.text = string.Format("{0:n0}", Global.HERO.Wing.m_WingDef.Value.Price);

        //20151202 GrowingUp Max
        if (Global.HERO.Wing.IsGrowingUpMax() == true)
        {
            m_GrowingUpOnOffUI.SetActive(false);
            m_MaxGradeUI.SetActive(true);
        }

        InitPosition();
    }

    /// <summary>
    /// Makes the selected costume the preview and zeroes the preview grade. Owned costumes, found
    /// through BootyMgr, show the equip button, description and equip state. Others show the buy
    /// button, with text 218 and no price when the price is 0, or the price and text 110. A
    /// non-zero preview sets m_bChangeData when it differs from the worn costume and updates the
    /// hero menu's preview wing.
    /// </summary>
    public void UpdateCashUI(ushort CostumeID)
    {
        Global.HERO.Wing.m_PreviewCostumeID = CostumeID;
        Global.HERO.Wing.m_PreviewWingGrade = 0;

        if (Global.BootyMgr.GetBooty(CostumeID) != null)
        {
            m_BtnEquip.gameObject.SetActive(true);
            m_BtnBuyCash.SetActive(false);

            m_CashPriceUI.SetActive(false);
            m_LabelCashCost.text = string.Empty;

            // The description comes from the booty definition's ToolTipId, so CostumeID must have
            // a definition.
            SBootyDEF? CostumeDEF = Global.DataMgr.GetBootyDef(CostumeID);

            m_LabelCostumeDesc.text = Global.DataMgr.GetGameText(CostumeDEF.Value.ToolTipId);

            UpdateUIEquip();
        }
        else
        {
            m_BtnEquip.gameObject.SetActive(false);
            m_BtnBuyCash.SetActive(true);

            SBootyDEF? CostumeDEF = Global.DataMgr.GetBootyDef(CostumeID);
            if (CostumeDEF.Value.Price == 0)
            {
                m_LabelCashCost.text = string.Empty;
                m_LabelCostumeBuy.text = Global.DataMgr.GetInterFaceText(218);
             
                if (m_CashPriceUI.activeSelf == true)
                {
                    m_CashPriceUI.SetActive(false);
                }
            }
            else
            {
                if (m_CashPriceUI.activeSelf == false)
                {
                    m_CashPriceUI.SetActive(true);
                }

                m_LabelCashCost.text = CostumeDEF.Value.Price.ToString();

                m_LabelCostumeBuy.text = Global.DataMgr.GetInterFaceText(110);
            }

            m_LabelCostumeDesc.text = Global.DataMgr.GetGameText(CostumeDEF.Value.ToolTipId);

        }

        if (Global.HERO.Wing.m_PreviewCostumeID != 0)
        {
            if (Global.HERO.Wing.CostumeID != CostumeID)
            {
                m_bChangeData = true;
            }

            var header = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (header != null)
            {
                header.UpdateEquipmentPreviewWing(true);
            }
        }
    }

    /// <summary>
    /// After a costume is obtained, marks its slot m_Get and redraws that cell by list index; logs
    /// an error and stops if the hero does not hold the booty. Slots are matched on booty.Id.
    /// </summary>
    public void UpdateCostumeUI(ushort CostumeID)
    {
        CBooty booty = Global.BootyMgr.GetBooty(CostumeID);
        if (booty == null)
        {
            Debug.LogError("Critical Error");
            return;
        }

        m_BtnEquip.gameObject.SetActive(true);

        for (int i = 0; i < m_ListCostume.Count; i++)
        {
            CWingCostumeSlotData slot = (CWingCostumeSlotData)m_ListCostume[i];

            if (slot.m_CosId == booty.Id)
            {
                slot.m_Get = true;

                m_SelectWingGird.UpdateCellData(i, slot);

                return;
            }
        }
    }

    /// <summary>
    /// After a costume change: 0 hides the equip selector; any other id marks the matching slot
    /// m_Get and redraws it by the slot's Index.
    /// </summary>
    public void UpdateChangeCostumeUI(ushort CostumeID)
    {
        if (CostumeID == 0)
        {
            if (m_EquipSelector.gameObject.activeSelf == true)
            {
                m_EquipSelector.gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            for (int i = 0; i < m_ListCostume.Count; i++)
            {
                CWingCostumeSlotData slot = (CWingCostumeSlotData)m_ListCostume[i];

                if (slot.m_CosId == CostumeID)
                {
                    slot.m_Get = true;
                    m_SelectWingGird.UpdateCellData(slot.Index);

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Applies the current wing definition's atlas sprite to both slider sprites, skipping each one
    /// whose spriteName already matches; the wing's AtlasId must have an atlas entry.
    /// </summary>
    void SetSilderImage()
    {
        SAtlasFileList? atlas = Global.DataMgr.GetAtlasFileList(Global.HERO.Wing.m_WingDef.Value.AtlasId);

        if (m_SliderBack.spriteName != atlas.Value.SpriteName)
            Global.DataMgr.SetAtlasSprite(atlas.Value.Id, m_SliderBack);

        if (m_SliderFore.spriteName != atlas.Value.SpriteName)
            Global.DataMgr.SetAtlasSprite(atlas.Value.Id, m_SliderFore);
    }

    /// <summary>
    /// 도움말 버튼 이벤트
    /// </summary>
    public void OnHelpButtonClick()
    {
        // Freezes the help button tween at its start value; locking the first-time flag makes
        // later OnActive calls freeze the tween instead of replaying it.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;

        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_WING))
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_WING);
        }

        // Opening help hides any tooltip and switches to the wing tab; closing only hides the
        // panel.
        if (m_HelpPanel.gameObject.activeSelf == true)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);
            Global.ItemMgr.HideToolTip();

            if (m_WingTab != EWING_TAB_KIND.Wing)
            {
                OnTabWing();
            }
        }
    }

    /// <summary>
    /// Shows the wing flash only if it is not already showing, and plays sound 9011. It starts
    /// Co_SetWingEff by name, so StopCoroutine with the same string can stop it elsewhere.
    /// </summary>
    public void SetWingEff()
    {
        if (m_WingEff.activeSelf == false)
        {
            m_WingEff.gameObject.SetActive(true);

            StopCoroutine("Co_SetWingEff");
            StartCoroutine("Co_SetWingEff");

            Global.SoundAction.PlaySFX(9011, true);
        }
    }

    /// <summary>
    /// Hides the flash after 1.5 seconds.
    /// </summary>
    IEnumerator Co_SetWingEff()
    {
        yield return new WaitForSeconds(1.5f);

        m_WingEff.gameObject.SetActive(false);
    }

    /// <summary>
    /// Guide hook: for Wing_UI_End, finds the growing-up button, appends a delegate that calls
    /// FunctionName on target, and returns the button and its widget. Any other step logs an error
    /// and both outputs stay null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget )
    {
        widget = null;
        go = null;

        switch (step)
        {
            case EGUIDE_STEP.Wing_UI_End:
                {
                    UIButton btn = FindButton("WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp", out widget);
                    if (btn != null)
                    {
                        EventDelegate del = new EventDelegate(target, FunctionName );
                        btn.onClick.Add(del);
                      
                       go = btn.gameObject;
                    }
                }
                break;

            default:
                Debug.LogError("Astra Guide Out of Range..." + step );
                return;
        }
    }

    /// <summary>
    /// For Wing_UI_Close, removes the second onClick entry, which is where EnableGuide's delegate
    /// lands if the button had exactly one handler; with one handler or none, nothing is removed.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP curStep)
    {
        UIWidget widget = null;
        switch (curStep)
        {
            case EGUIDE_STEP.Wing_UI_Close:
                {
                    UIButton btn = FindButton("WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp", out widget);
                    if (btn != null && btn.onClick.Count > 1 )
                    {
                        btn.onClick.RemoveAt(1);
                    }
                }
                break;

            default:
                break;
        }

        
    }



    /// <summary>
    /// Finds childName as a path under this window's transform and returns its UIButton, with the
    /// UIWidget on the same object in widget; a missing path logs an error and returns null with
    /// widget null.
    /// </summary>
    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;

        var findbj = this.transform.FindChild(childName);
        if (findbj == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        var uiBtn =  findbj.GetComponent<UIButton>();

        var parent = uiBtn.transform;
        if( parent == null )
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = parent.GetComponent<UIWidget>();

        return uiBtn;
    }
}
