/*
 * A small menu popup that holds one item, set through SetItem, and routes it to a workshop page.
 * Each handler needs the hero menu window to be active. It switches that window to the matching
 * page (enhance, craft, polishing, decompose or descent), then hands the item to the workshop
 * window. Reforge goes through the enhance path first and then switches the workshop window to
 * reforge. Showing the menu from hidden pushes it on the window manager's display stack, and
 * hiding or destroying it pops the stack.
 */
#region USE LIST
using UnityEngine;
#endregion

public class CItemWorkshopMenuWindow : CWindow
{

    #region Inspector variables
    public UIButton m_EnhancedBtn;
    public UIButton m_ReforgeBtn;
    public UIButton m_CraftBtn;
    public UIButton m_DecomposeBtn;
    #endregion

    #region private variables
    /// <summary>
    /// The item chosen for the menu. Most handlers clear it once it reaches the workshop window; it
    /// stays set whenever a handler returns early.
    /// </summary>
    CItem m_Item = null;
    #endregion

    #region MonoBehaviour functions
    /// <summary>
    /// Pops the display stack when the object is destroyed, as hiding does.
    /// </summary>
    void OnDestroy()
    {
        Global.WindowMgr.PopDisplayStack(false);
    }

    #endregion // MonoBehaviour functions

    #region CWindow

    #region Protected virtual methods

    protected override void InitWindow()
    {

    }

    #endregion // Protected virtual methods

    #region public methods

    public override void SetActiveWindow(bool bActive)
    {
        if (bActive == true)
        {
            // Pushes only when going from hidden to shown, so a repeated show does not push twice;
            // every hide pops.
            if (gameObject.activeSelf == false)
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ItemWorkshopMenuWindow, null);
        }
        else
        {
            Global.WindowMgr.PopDisplayStack(false);
        }

        base.SetActiveWindow(bActive);
    }

    #endregion // public methods

    #endregion // CWindow

    public void SetItem(CItem Item)
    {
        m_Item = Item;
    }

    public void OnSetEnhanced()
    {
        CHeroMenuWindow HeroMenuWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWnd == null)
            return;
        if (HeroMenuWnd.IsActive() == false)
            return;

        HeroMenuWnd.OnShowEnhanced();

        // The workshop window is looked up after the hero menu switches pages. If it is not
        // active, the item is not handed over and m_Item keeps its value.
        CItemWorkshopWindow ItemWorkshopWnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWnd == null)
            return;

        ItemWorkshopWnd.SetItem(m_Item);
        m_Item = null;
    }

    public void OnSetReforge()
    {
        // Copied first because OnSetEnhanced clears m_Item after handing it over.
        CItem Item = m_Item;
        OnSetEnhanced();

        CItemWorkshopWindow ItemWorkshopWnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWnd == null)
            return;

        // Switches the workshop window to reforge and then sets the item again, so the item is
        // given after the mode change. This runs even when OnSetEnhanced returned early, as long
        // as the workshop window is active.
        ItemWorkshopWnd.OnSetReforge();
        ItemWorkshopWnd.SetItem(Item);
    }

    public void OnSetCraft()
    {
        CHeroMenuWindow HeroMenuWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWnd == null)
            return;
        if (HeroMenuWnd.IsActive() == false)
            return;

        HeroMenuWnd.OnShowCraft();

        CItemWorkshopWindow ItemWorkshopWnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWnd == null)
            return;

        ItemWorkshopWnd.SetItem(m_Item);
        m_Item = null;
    }

    public void OnSetPolishing()
    {
        CHeroMenuWindow HeroMenuWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWnd == null)
            return;
        if (HeroMenuWnd.IsActive() == false)
            return;

        HeroMenuWnd.OnShowPolishing();

        CItemWorkshopWindow ItemWorkshopWnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWnd == null)
            return;

        ItemWorkshopWnd.SetItem(m_Item);
        m_Item = null;
    }

    public void OnSetDecompose()
    {
        // Checks the slot first, so an equipped item never reaches the hero menu or the workshop
        // window.
        if (IsSelectItemEquipment() == true)
        {
            // 장비 분해는 못하도록 한다
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(907), EMSG_BOX_STYLE.OK, this, null);
            return;
        }

        CHeroMenuWindow HeroMenuWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWnd == null)
            return;
        if (HeroMenuWnd.IsActive() == false)
            return;

        HeroMenuWnd.OnShowDecompose();


        CItemWorkshopWindow ItemWorkshopWnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWnd == null)
            return;

        ItemWorkshopWnd.SetItem(m_Item);
        m_Item = null;
    }

    public void OnSetDescent()
    {
        if (IsSelectItemEquipment() == true)
        {
            // 장비 강등은 못하도록 한다
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(933), EMSG_BOX_STYLE.OK, this, null);
            return;
        }

        CHeroMenuWindow HeroMenuWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWnd == null)
            return;
        if (HeroMenuWnd.IsActive() == false)
            return;

        HeroMenuWnd.OnShowDescent();


        CItemWorkshopWindow ItemWorkshopWnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWnd == null)
            return;

        // Unlike the other handlers, this one keeps m_Item after the hand-off.
        ItemWorkshopWnd.SetItem(m_Item);
    }

    /// <summary>
    /// True only for a non-null item whose slot position is at least EQUEPMENT1 and below IVEN1; a
    /// null item gives false.
    /// </summary>
    public bool IsSelectItemEquipment()
    {
        if (m_Item == null)
            return false;

        if (m_Item.m_SlotPos >= (int)EItemSlot_TYPE.EQUEPMENT1 &&
            m_Item.m_SlotPos < (int)EItemSlot_TYPE.IVEN1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides through the base class, so the display stack is popped once, here.
    /// </summary>
    public void OnClose()
    {
        base.SetActiveWindow(false);
        Global.WindowMgr.PopDisplayStack(false);
    }

    // GUIDE ---------------------------------------------------
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
    {
        // No step is handled: each call logs an error and returns a null widget.
        widget = null;

        switch (step)
        {
            default:
                Debug.LogError("Out of Range... step: " + step.ToString());
                break;
        }
    }
}
