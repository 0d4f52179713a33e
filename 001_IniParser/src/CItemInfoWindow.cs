/*
 * Manages three item tooltip panes (left, center and right), all built from one prefab under three
 * anchor objects, plus a close collider. It shows either a single pane or a center/left pair for
 * comparison. InitWindow must run first: it builds the panes, gives center and right their own tab
 * groups, hides everything and records the panel's default depth. Showing and hiding go through
 * SetActiveWindow, which keeps the window up while any pane is active, uses the window manager's
 * display stack only when the character info window is open, and restores the saved depth.
 * OnActive keeps the manager's popup count in step, and the guide methods attach and detach
 * callbacks on the center pane's buttons.
 */
using UnityEngine;

public class CItemInfoWindow : CWindow
{
    #region private, protected, public member variables
    
    private CItemToolTip               m_LeftTip;
    private CItemToolTip               m_CenterTip;
    private CItemToolTip               m_RightTip;

    public GameObject                  m_ItemToolTip_Prefab;

    public GameObject                  m_LeftPos;
    public GameObject                  m_CenterPos;
    public GameObject                  m_RightPos;
    
    public GameObject                  m_CloseCollider;

    public enum EType
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Panel depth captured the first time InitWindow or SetActiveWindow runs; -1 means not yet
    /// captured. Once set, every SetActiveWindow call writes it back, so a depth from SetDepth
    /// lasts only until the next show or hide. For example, with a default of 30, SetDepth(50)
    /// followed by SetActiveWindow(true) puts the panel back at 30.
    /// </summary>
    private int m_DefultDepth = -1;

    public UIPanel m_UIPanel = null;
    #endregion

    #region property
    /// <summary>
    /// The center pane, which is the pane the guide methods address.
    /// </summary>
    public CItemToolTip CToolTip
    {
        get { return m_CenterTip; }
    }
    #endregion

    #region base method
    protected override void InitWindow()
    {
        GameObject ItemToolTip = null;

        if (m_ItemToolTip_Prefab != null)
        {
            // Each pane is a separate instance of the same prefab, parented under its own position
            // object and given a back reference to this window.
            ItemToolTip = NGUITools.AddChild(m_LeftPos, m_ItemToolTip_Prefab);
            m_LeftTip = ItemToolTip.GetComponent<CItemToolTip>();
            m_LeftTip.m_ItemInfoWindow = this;
        }
        else
            Debug.Log("m_ItemToolTip_Prefab Err");

        if (m_ItemToolTip_Prefab != null)
        {
            ItemToolTip = NGUITools.AddChild(m_CenterPos, m_ItemToolTip_Prefab);
            m_CenterTip = ItemToolTip.GetComponent<CItemToolTip>();
            m_CenterTip.m_ItemInfoWindow = this;
        }
        else
            Debug.Log("m_ItemToolTip_Prefab Err");
        if (m_ItemToolTip_Prefab != null)
        {
            ItemToolTip = NGUITools.AddChild(m_RightPos, m_ItemToolTip_Prefab);
            m_RightTip = ItemToolTip.GetComponent<CItemToolTip>();
            m_RightTip.m_ItemInfoWindow = this;
        }
        else
            Debug.Log("m_ItemToolTip_Prefab Err");

        // Initialization runs only after all three panes exist, so the tab group offsets below
        // read an initialized left pane.
        m_LeftTip.Initialization();
        m_CenterTip.Initialization();
        m_RightTip.Initialization();


        // Offsets the center and right tab groups from the left pane's group so the three panes
        // don't share one. For example, a left group of 5 gives center 15 and right 25.
        m_CenterTip.ResetTabGroup(m_LeftTip.GetTabGroup() + 10);
        m_RightTip.ResetTabGroup(m_LeftTip.GetTabGroup() + 20);


        // Starts with every pane and the close collider hidden; the SetItemToolTip methods show
        // them on demand.
        m_LeftTip.SetActiveWindow(false);
        m_CenterTip.SetActiveWindow(false);
        m_RightTip.SetActiveWindow(false);
        m_CloseCollider.gameObject.SetActive(false);


        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
    }    

    /// <summary>
    /// Hides each active pane before hiding the window, because SetActiveWindow(false) returns
    /// early while any pane is still active.
    /// </summary>
    public void Close()
    {
        if (m_LeftTip != null)
            if (m_LeftTip.IsActive() == true)
                  m_LeftTip.SetActiveWindow(false);
        if (m_CenterTip != null)
            if (m_CenterTip.IsActive() == true)
                m_CenterTip.SetActiveWindow(false);
        if (m_RightTip != null)
            if (m_RightTip.IsActive() == true)
                m_RightTip.SetActiveWindow(false);

        if (IsActive() == true)
            SetActiveWindow(false);
    }

    public override void SetActiveWindow(bool bActive)
    {
        // Tab selections are reset on every hide request, even when the early return below leaves
        // the window visible.
        if (bActive == false)
        {
            if (m_LeftTip != null)
                m_LeftTip.ClearTabIdx();
            if (m_CenterTip != null)
                m_CenterTip.ClearTabIdx();
            if (m_RightTip != null)
                m_RightTip.ClearTabIdx();

            // The window stays up while any pane is still showing; this check runs only when all
            // three panes exist.
            if (m_LeftTip != null && m_CenterTip != null && m_RightTip != null)
                if (m_LeftTip.IsActive() == true || m_CenterTip.IsActive() == true || m_RightTip.IsActive() == true)
                    return;

            // Both the stack push on show and this pop depend on the character info window being
            // active at the moment of the call.
            if (Global.WindowMgr.GetActiveWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow) != null)
            {
                Global.WindowMgr.PopDisplayStack(false);
            }
        }
        else
        {
            if (Global.WindowMgr.GetActiveWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow) != null)
            {
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ItemInfoWindow, this);
            }
        }

        // Depth is captured or restored before the base class changes visibility.
        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
        else
        {
            m_UIPanel.depth = m_DefultDepth;
        }

        base.SetActiveWindow(bActive);
    }

    /// <summary>
    /// The base call runs first. On hide, all three panes are hidden too and the window manager's
    /// popup count drops by one; on show it rises by one.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            m_LeftTip.SetActiveWindow(false);
            m_CenterTip.SetActiveWindow(false);
            m_RightTip.SetActiveWindow(false);
            Global.WindowMgr.DecPopupCount();
        }
        else
        {
            Global.WindowMgr.IncPopupCount();
        }
    }

    /// <summary>
    /// Sets the panel depth directly; the next SetActiveWindow call restores m_DefultDepth.
    /// </summary>
    public void SetDepth(int nDepth)
    {
        m_UIPanel.depth = nDepth;
    }

    #endregion
    /// <summary>
    /// Shows a single pane in VIEW mode for an item definition, which may be null, after hiding the
    /// other two panes. The close collider is set from bCloseCollider on every call, whichever pane
    /// is chosen.
    /// </summary>
    public void SetItemToolTip(SItemDEF? Def, EType Type, bool bCloseCollider = false)
    {
        switch (Type)
        {
            #region [ TIP TYPE : LEFT ]
            case EType.Left:
                {
                    if (m_CenterTip.gameObject.activeSelf == true)
                        m_CenterTip.SetActiveWindow(false);
                    if (m_RightTip.gameObject.activeSelf == true)
                        m_RightTip.SetActiveWindow(false);

                    m_LeftTip.SetActiveWindow(true);
                    m_LeftTip.SetItemToolTip(Def, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            #endregion

            #region [ TIP TYPE : CENTER ]
            case EType.Center:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                        m_LeftTip.SetActiveWindow(false);
                    if (m_RightTip.gameObject.activeSelf == true)
                        m_RightTip.SetActiveWindow(false);

                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Def, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            #endregion

            #region [ TIP TYPE : RIGHT ]
            case EType.Right:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                        m_LeftTip.SetActiveWindow(false);
                    if (m_CenterTip.gameObject.activeSelf == true)
                        m_CenterTip.SetActiveWindow(false);

                    m_RightTip.SetActiveWindow(true);
                    m_RightTip.SetItemToolTip(Def, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            #endregion
        }

        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }
    /// <summary>
    /// Works like the definition overload but takes an item instance. A null item returns before
    /// any pane or the close collider changes.
    /// </summary>
    public void SetItemToolTipView(CItem Item, EType Type, bool bCloseCollider = false)
    {
        if (Item == null)
            return;

        switch (Type)
        {
            #region [ TIP TYPE : LEFT ]
            case EType.Left:
                {
                    if (m_CenterTip.gameObject.activeSelf == true)
                        m_CenterTip.SetActiveWindow(false);
                    if (m_RightTip.gameObject.activeSelf == true)
                        m_RightTip.SetActiveWindow(false);


                    m_LeftTip.SetActiveWindow(true);
                    m_LeftTip.SetItemToolTip(Item, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            #endregion

            #region [ TIP TYPE : CENTER ]
            case EType.Center:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                        m_LeftTip.SetActiveWindow(false);
                    if (m_RightTip.gameObject.activeSelf == true)
                        m_RightTip.SetActiveWindow(false);

                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Item, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            #endregion

            #region [ TIP TYPE : RIGHT ]
            case EType.Right:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                        m_LeftTip.SetActiveWindow(false);
                    if(m_CenterTip.gameObject.activeSelf == true)
                        m_CenterTip.SetActiveWindow(false);

                    m_RightTip.SetActiveWindow(true);
                    m_RightTip.SetItemToolTip(Item, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            #endregion
        }

        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

    /// <summary>
    /// Left and center are hidden before the null check, so a null item leaves both hidden and the
    /// close collider unchanged. The right pane is never touched here; each branch decides what
    /// reappears.
    /// </summary>
    public void SetItemToolTip(CItem Item, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false)
    {
        m_LeftTip.SetActiveWindow(false);
        m_CenterTip.SetActiveWindow(false);

        if (Item == null)
            return;

        switch (Type)
        {
            // 장비 장착 아이템 정보보기
            #region [ TIP TYPE : EQUIP ]
            case EITEM_TOOL_TIP_TYPE.EQUIP:
                {
                    // EQUIP shows only the center pane and passes the tooltip type through
                    // unchanged.
                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Item, Type, false);
                }
                break;
            #endregion

            // 소모품 아이템 사용전 정보보기
            #region [ TIP TYPE : USE ]
            case EITEM_TOOL_TIP_TYPE.USE:
                {
                    CItem CompareItem = null;
                    
                    // A USE item without a definition returns with left and center hidden and the
                    // close collider unchanged.
                    if (Item.ItemDef == null)
                        return;


                    // A comparison item is looked up only when the definition type is nonzero and
                    // below 20 and the item has limit data. For example, type 5 with limit data
                    // looks up ItemLimit.Equip, while type 0 or 25 shows no comparison.
                    if (Item.ItemDef.Value.Type != 0 && Item.ItemDef.Value.Type < 20)
                    {
                        if (Item.ItemLimit != null)
                        {
                            CompareItem = Global.ItemMgr.FindItem(Item.ItemLimit.Value.Equip);
                        }
                    }

                    // 선택해놓은 장비가 있다면 비교하여 보여준다
                    SetItemCompare(Item, CompareItem, Type);
                }
                break;
            #endregion


            // 판매 아이템 정보보기
            // 제작대 > 제작 아이템 > 미리보는 아이템 정보보기
            #region [ TIP TYPE : SELL, VIEW, CRAFTATTACH, CRAFTDETACH, DESCENT ]
            case EITEM_TOOL_TIP_TYPE.SELL:
            case EITEM_TOOL_TIP_TYPE.VIEW:
            case EITEM_TOOL_TIP_TYPE.CRAFTATTACH:
            case EITEM_TOOL_TIP_TYPE.CRAFTDETACH:
            case EITEM_TOOL_TIP_TYPE.DESCENT:
                {
                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Item, Type, false);
                }
                break;
            #endregion

            #region [ TIP TYPE : DECOMPOSE ]
            // DECOMPOSE shows no pane. Since left and center were hidden above, only the right
            // pane can still be visible, and the close collider is still set below.
            case EITEM_TOOL_TIP_TYPE.DECOMPOSE:
                break;
            #endregion
        }

        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }



    /// <summary>
    /// Only USE is handled: the item goes in the center pane and, when a comparison item exists,
    /// that item goes in the left pane with the last argument true. Any other type leaves the panes
    /// as they are.
    /// </summary>
    private void SetItemCompare(CItem Item, CItem CompareItem, EITEM_TOOL_TIP_TYPE Type)
    {
        switch (Type)
        {
            #region [ USE ITEM COMPARE ]
            case EITEM_TOOL_TIP_TYPE.USE:
                {
                    // 사용아이템은 센터팁 노말 보여주고
                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Item, Type, false);

                    if (CompareItem != null)
                    {
                        // 좌측의 비교아이템을 보여준다
                        m_LeftTip.SetActiveWindow(true);
                        m_LeftTip.SetItemToolTip(CompareItem, Type, true);    
                    }
                }
                break;
            #endregion
        }
    }

    /// <summary>
    /// Button hook that runs the same close sequence as Close.
    /// </summary>
    public void OnBtnClose()
    {
        Close();
    }

    //==========================================================
    //      GUIDE
    //==========================================================
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
    {
        // Hands back the widget to highlight through widget, which stays null for unhandled steps.
        // The added callback is target's method named FunctionName.
        widget = null;

        switch (step) 
        {
            // Uses button index 3 on the center pane; the callback is appended on every call
            // without a count check.
            case EGUIDE_STEP.Equipment_UI_Inventory_Click_EquipItem:
                {
                    // 장착 버튼 강조
                    widget = CToolTip.m_TipButtons[3].GetComponentInChildren<UIWidget>();

                    // 클릭 이벤트 추가
                    EventDelegate Ed = new EventDelegate(target, FunctionName);
                    CToolTip.m_TipButtons[3].m_Button.onClick.Add(Ed);
                }
                break;
            case EGUIDE_STEP.QuickSlot_UI_Inventory_Click_PotionItem:
                {
                    // 포션으로 장착버튼 강조
                    widget = CToolTip.m_TipButtons[1].GetComponentInChildren<UIWidget>();

                    // 클릭 이벤트 추가 (이미 포션이 등록되어있는 경우는 있을수도 있음...)
                    EventDelegate Ed = new EventDelegate(target, FunctionName);
                    // The callback is added only when the button has exactly one handler, so it
                    // lands at index 1, where DisableGuide removes it.
                    if (CToolTip.m_TipButtons[1].m_Button.onClick.Count == 1)
                        CToolTip.m_TipButtons[1].m_Button.onClick.Add(Ed);
                }
                break;
            // These steps highlight the whole center pane and add no callback.
            case EGUIDE_STEP.Item_Enhanced_UI_EnhancedButton:
            case EGUIDE_STEP.Item_Decompose_UI_DecomposeButton:
                {
                    // 툴팁 강조
                    widget = CToolTip.GetComponent<UIWidget>();
                }
                break;
            default:
                Debug.LogError("Out of Range... " + step.ToString());
                break;
        }
    }

    /// <summary>
    /// Removes the guide callback at index 1 from buttons 1 and 3, leaving each button's own
    /// handler at index 0.
    /// </summary>
    public void DisableGuide()
    {
        // 클릭 이벤트 제거
        if (CToolTip.m_TipButtons[1].m_Button.onClick.Count != 1)
            CToolTip.m_TipButtons[1].m_Button.onClick.RemoveAt(1);
        //장비
        if (CToolTip.m_TipButtons[3].m_Button.onClick.Count != 1)
            CToolTip.m_TipButtons[3].m_Button.onClick.RemoveAt(1);
    }
}
