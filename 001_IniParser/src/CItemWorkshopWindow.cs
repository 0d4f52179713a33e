/*
 * Runs the item workshop screen, which shows one of six work pages (enhance, reforge, craft,
 * polishing, decompose, descent) beside the shared inventory window. Every page switch, whether
 * from SetMode or an OnSet button handler, goes through one of the Set methods. Each Set method
 * hides all pages, records the tab, opens the inventory in the matching mode, shows the page and
 * the back panel, and for most pages sets up the help button. SetItem then forwards a picked item
 * to whichever page m_Tab names. The help button, the guide hooks and Close all read or change
 * this shared tab and advice state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CItemWorkshopWindow : CWindow
{
    /// <summary>
    /// Values ENHANCED to REFORGE (1 to 6) also index m_HelpImageType as value minus one in
    /// SetHelpImage, so the array order must follow these numbers. NONE selects no page.
    /// </summary>
    public enum ETab
    {
        NONE		= 0,
        ENHANCED    = 1,
        CRAFT       = 2,
        POLISHING   = 3,
        DECOMPOSE   = 4,
        DESCENT     = 5,
        REFORGE     = 6,
    }

    public GameObject m_Back;

    public CEnhancedWindow      m_EnhancedWindow;
    public CReforgeWindow       m_ReforgeWindow;
    public CCraftWindow         m_CraftWindow;
    public CPolishingWindow     m_PolishingWindow;
    public CDecomposeWindow     m_DecomposeWindow;
    public CDescentWindow       m_DescentWindow;

    public CEnhancedWindow Enhanced      { get { return m_EnhancedWindow; } }
    public CReforgeWindow Reforge        { get { return m_ReforgeWindow; } }
    public CCraftWindow Craft            { get { return m_CraftWindow; } }
    public CPolishingWindow Polishing    { get { return m_PolishingWindow; } }
    public CDecomposeWindow Decompose    { get { return m_DecomposeWindow; } }
    public CDescentWindow   Descent      { get { return m_DescentWindow; } }

    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;

    public GameObject[] m_HelpImageType;

    /// <summary>
    /// Current page; it is written by SetMode and again by each Set method, and read by SetItem and
    /// SetHelpImage.
    /// </summary>
    private ETab m_Tab;
    /// <summary>
    /// Advice key of the current page, stored by SetAdivceBtn; OnHelpButtonClick skips the
    /// first-time handling while it is EADVICE_NAME_NONE.
    /// </summary>
    private CAdviceData.EADVICE_NAME m_eAdviceType;

    public ETab Tab { get { return m_Tab; } }

    /// <summary>
    /// Starts with every page and the back panel hidden, so nothing shows until a Set method runs.
    /// </summary>
    protected override void InitWindow()
	{
		Clear ();
	}

	/// <summary>
	/// Deactivating the workshop also runs Close, which hides the inventory window opened by the
	/// Set methods.
	/// </summary>
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if ( !bActive )
		{
			Close ();
		}
	}

	/// <summary>
	/// Dispatches on the tab to the matching Set method, which assigns m_Tab again. NONE or an
	/// unknown value only stores the tab and leaves the visible pages as they are.
	/// </summary>
	public void SetMode( ETab Tab )
	{
        m_Tab = Tab;

		if ( m_Tab == ETab.ENHANCED )
		{
			SetEnhanced ();
		}
		else if ( m_Tab == ETab.CRAFT )
		{
			SetCraft ();
		}
        else if( m_Tab == ETab.REFORGE )
        {
            SetReforge();
        }
		else if ( m_Tab == ETab.POLISHING )
		{
			SetPolishing ();
		}
		else if ( m_Tab == ETab.DECOMPOSE )
		{
			SetDecompose ();
        }
        else if(m_Tab == ETab.DESCENT)
        {
            SetDescent();
        }
	}

    /// <summary>
    /// Resets the enhance, craft, reforge and decompose pages before handing the item to the page
    /// of the current tab; the polishing and descent pages are not reset here, and their SetItem
    /// calls run their own clearing. With m_Tab NONE, only the resets happen.
    /// </summary>
    public void SetItem( CItem Item )
    {
        m_EnhancedWindow.Initialization();
        m_CraftWindow.Initialization();
        m_ReforgeWindow.Initialization();
        m_DecomposeWindow.Initialization();

        if ( m_Tab == ETab.ENHANCED )
        {
            m_EnhancedWindow.SetItem( Item );
        }
        else if ( m_Tab == ETab.CRAFT )
        {
            m_CraftWindow.SetItem( Item );
        }
        else if ( m_Tab == ETab.REFORGE )
        {
            m_ReforgeWindow.SetItem( Item );
        }
        else if ( m_Tab == ETab.POLISHING )
        {
            m_PolishingWindow.SetItem( Item );
        }
        else if ( m_Tab == ETab.DECOMPOSE )
        {
            m_DecomposeWindow.SetItem( Item );
        } 
        else if ( m_Tab == ETab.DESCENT )
        {
            m_DescentWindow.SetItem( Item );
        }
    }

	/// <summary>
	/// Hides every page, the descent page included, and the back panel.
	/// </summary>
	private void Clear()
	{
		m_EnhancedWindow.SetActiveWindow( false );
		m_ReforgeWindow.SetActiveWindow( false );
		m_CraftWindow.SetActiveWindow( false );
		m_PolishingWindow.SetActiveWindow( false);
		m_DecomposeWindow.SetActiveWindow( false );
		m_DescentWindow.SetActiveWindow( false );
		m_Back.SetActive( false );
	}

	/// <summary>
	/// Looks the inventory up with GetActiveWindow, not the GetDynamicWindow used by the Set
	/// methods, and hides it only when that lookup returns a window.
	/// </summary>
	public void Close()
	{
		Clear ();

		CInventoryWindow Inventory = Global.WindowMgr.GetActiveWindow<CInventoryWindow> ( EWINDOW_ID.InventoryWindow );
		if ( Inventory != null )
		{
			Inventory.SetActiveWindow( false );
		}
	}

    /// <summary>
    /// Every Set method follows this order: Clear first so only one page stays visible, then the
    /// tab, then the inventory mode, then the page and back panel. A missing inventory window skips
    /// only the inventory step.
    /// </summary>
    public void SetEnhanced()
	{
		Clear ();

        m_Tab = ETab.ENHANCED;

		CInventoryWindow Inventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow> ( EWINDOW_ID.InventoryWindow );
		if ( Inventory != null )
		{
			Inventory.SetActiveWindow( true, EINVENTORY_MODE.Enhanced );
			// These tabs are passed to SetTabLock with true, and ETAB_2 is then selected; the
			// polishing page uses the same set.
			CInventoryWindow.ETAB[] eTabLock = new CInventoryWindow.ETAB[]
			{
				CInventoryWindow.ETAB.ETAB_0,
				CInventoryWindow.ETAB.ETAB_2,
				CInventoryWindow.ETAB.ETAB_5,
			};
			Inventory.SetTabLock(eTabLock, true);
			Inventory.SetTab(CInventoryWindow.ETAB.ETAB_2);
		}

		m_EnhancedWindow.SetActiveWindow (true);
        m_Back.SetActive(true);

        SetAdivceBtn(CAdviceData.EADVICE_NAME.EADVICE_NAME_ENHANCED);
    }

    /// <summary>
    /// Unlike the other pages, this one calls SetShowEquip(true) before opening the inventory, sets
    /// no tab lock or tab, and does not call SetAdivceBtn, so m_eAdviceType keeps whatever value
    /// the previous page left.
    /// </summary>
    public void SetReforge()
    {
        Clear();

        m_Tab = ETab.REFORGE;

        CInventoryWindow Inventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (Inventory != null)
        {
            Inventory.SetShowEquip(true);
            Inventory.SetActiveWindow(true, EINVENTORY_MODE.Reforge);
        }

        m_ReforgeWindow.SetActiveWindow(true);
        m_Back.SetActive(true);
    }

    public void SetCraft()
	{
		Clear ();

        m_Tab = ETab.CRAFT;

		CInventoryWindow Inventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow> ( EWINDOW_ID.InventoryWindow );
		if ( Inventory != null )
		{
			Inventory.SetActiveWindow( true, EINVENTORY_MODE.Craft );
			// Craft locks ETAB_4 where enhance and polishing lock ETAB_5.
			CInventoryWindow.ETAB[] eTabLock = new CInventoryWindow.ETAB[]
			{
				CInventoryWindow.ETAB.ETAB_0,
				CInventoryWindow.ETAB.ETAB_2,
				CInventoryWindow.ETAB.ETAB_4,
			};
			Inventory.SetTabLock(eTabLock, true);
			Inventory.SetTab(CInventoryWindow.ETAB.ETAB_2);
		}

		m_CraftWindow.SetActiveWindow (true);
        m_Back.SetActive(true);

        SetAdivceBtn(CAdviceData.EADVICE_NAME.EADVICE_NAME_CRAFT);
    }

    public void SetPolishing()
    {
        Clear();

        m_Tab = ETab.POLISHING;

        CInventoryWindow Inventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (Inventory != null)
        {
            Inventory.SetActiveWindow(true, EINVENTORY_MODE.Polishing);
			CInventoryWindow.ETAB[] eTabLock = new CInventoryWindow.ETAB[]
			{
				CInventoryWindow.ETAB.ETAB_0,
				CInventoryWindow.ETAB.ETAB_2,
				CInventoryWindow.ETAB.ETAB_5,
			};
			Inventory.SetTabLock(eTabLock, true);
			Inventory.SetTab(CInventoryWindow.ETAB.ETAB_2);
        }

        m_PolishingWindow.SetActiveWindow(true);
        m_Back.SetActive(true);

        SetAdivceBtn(CAdviceData.EADVICE_NAME.EADVICE_NAME_POLISHING);
    }

    public void SetDecompose()
    {
        Clear();

        m_Tab = ETab.DECOMPOSE;

        CInventoryWindow Inventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (Inventory != null)
        {
            Inventory.SetActiveWindow(true, EINVENTORY_MODE.Decompose);
            // Decompose and descent lock only ETAB_0 and ETAB_2.
            CInventoryWindow.ETAB[] eTabLock = new CInventoryWindow.ETAB[]
            {
                CInventoryWindow.ETAB.ETAB_0,
                CInventoryWindow.ETAB.ETAB_2,
            };
            Inventory.SetTabLock(eTabLock, true);
            Inventory.SetTab(CInventoryWindow.ETAB.ETAB_2);
        }

        m_DecomposeWindow.SetActiveWindow(true);
        m_Back.SetActive(true);

        SetAdivceBtn(CAdviceData.EADVICE_NAME.EADVICE_NAME_DECOMMPOSE);
    }

    public void SetDescent()
    {
        Clear();

        m_Tab = ETab.DESCENT;

        CInventoryWindow Inventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (Inventory != null)
        {
            Inventory.SetActiveWindow(true, EINVENTORY_MODE.Descent);
            CInventoryWindow.ETAB[] eTabLock = new CInventoryWindow.ETAB[]
            {
                CInventoryWindow.ETAB.ETAB_0,
                CInventoryWindow.ETAB.ETAB_2,
            };
            Inventory.SetTabLock(eTabLock, true);
            Inventory.SetTab(CInventoryWindow.ETAB.ETAB_2);
        }

        m_DescentWindow.SetActiveWindow(true);
        m_Back.SetActive(true);

        SetAdivceBtn(CAdviceData.EADVICE_NAME.EADVICE_NAME_DESCENT);
    }

    /// <summary>
    /// The button handlers all route through ShowItemWorkshop into SetMode, so a tab change from
    /// the UI takes the same path as one from code.
    /// </summary>
    public void OnSetEnhanced()
	{
		ShowItemWorkshop (ETab.ENHANCED);
	}

    public void OnSetReforge()
    {
        ShowItemWorkshop(ETab.REFORGE);
    }

    public void OnSetCraft()
	{
        ShowItemWorkshop(ETab.CRAFT);
	}

    public void OnSetPolishing()
    {
        ShowItemWorkshop(ETab.POLISHING);
    }
 
    public void OnSetDecompose()
    {
        ShowItemWorkshop(ETab.DECOMPOSE);
    }

    public void OnSetDescent()
    {
        ShowItemWorkshop(ETab.DESCENT);
    }

    /// <summary>
    /// Goes through SetActiveWindow(false), which reaches OnActive(false) and so Close.
    /// </summary>
    public void OnClose()
    {
		SetActiveWindow( false );
	}

    private void ShowItemWorkshop(ETab Tab)
	{
		SetMode (Tab);
	}

    public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, CHeroMenuWindow.EWIN_TYPE BeforType)
    {
        base.OnHeroMenuBack(HeroMenuWindow, BeforType);
    }

    /// <summary>
    /// Toggles the help panel for the current page. Opening it the first time also stops the
    /// pulsing help button and records the advice as seen.
    /// </summary>
    public void OnHelpButtonClick()
    {
        if(m_eAdviceType != CAdviceData.EADVICE_NAME.EADVICE_NAME_NONE)
        {
            // Setting both the target and the current value to the start colour freezes the tween
            // at its resting colour.
            m_HelpBtn.to = m_HelpBtn.from;
            m_HelpBtn.value = m_HelpBtn.from;        
            if(Global.GameMgr.m_AdviceData.IsFirst(m_eAdviceType))
                Global.GameMgr.m_AdviceData.FirstLock(m_eAdviceType);
        }

        // All help images are hidden before the toggle, so at most one is visible when
        // SetHelpImage shows the page's image.
        for (int i = 0; m_HelpImageType.Length > i; ++i)
            m_HelpImageType[i].gameObject.SetActive(false);

        // If the panel is open it is closed; otherwise SetHelpImage opens it.
        if (m_HelpPanel.gameObject.activeSelf)
            m_HelpPanel.gameObject.SetActive(false);
        else
            SetHelpImage();

    }

    /// <summary>
    /// Example: POLISHING is 3, so image index 2 is shown. The check only guards the upper end;
    /// with five images REFORGE (index 5) fails it, and the panel stays closed.
    /// </summary>
    private void SetHelpImage()
    {
        switch (m_Tab)
        {
            case ETab.ENHANCED:
            case ETab.CRAFT:
            case ETab.POLISHING:
            case ETab.DECOMPOSE:
            case ETab.DESCENT:
            case ETab.REFORGE:
                if ((int)m_Tab - 1 < m_HelpImageType.Length)
                {
					// The item tooltip is hidden before the panel opens.
					Global.ItemMgr.HideToolTip();
					m_HelpPanel.gameObject.SetActive(true);
                    m_HelpImageType[(int)m_Tab - 1].gameObject.SetActive(true);
                }
                break;
            default:
			    // With no page selected the panel is forced closed.
			    m_HelpPanel.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Stores the page's advice key and sets the help button for it: advice not yet seen makes the
    /// tween replay from the start as a cue, while advice already seen freezes the colour and hides
    /// the item tooltip.
    /// </summary>
    private void SetAdivceBtn(CAdviceData.EADVICE_NAME eType)
    {
        m_eAdviceType = eType;
        if (!Global.GameMgr.m_AdviceData.IsFirst(eType))
        {
            m_HelpBtn.to = m_HelpBtn.from;
            m_HelpBtn.value = m_HelpBtn.from;
            Global.ItemMgr.HideToolTip();
		}
        else
        {
            m_HelpBtn.ResetToBeginning();
            m_HelpBtn.PlayForward();
        }
    }

    /// <summary>
    /// Tutorial hook: returns the widget and object for the step's button and appends an
    /// EventDelegate calling FunctionName on target to that button's onClick list, so the button's
    /// existing handlers still run. Unknown steps log an error and return both outs as null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out UIWidget widget, out GameObject go)
    {
        widget = null;
        go = null;
        switch (curStep)
        {
            case EGUIDE_STEP.Item_Enhanced_UI_EnhancedButton:
                {
                    widget = m_EnhancedWindow.m_Btn.GetComponentInChildren<UIWidget>();
                    go = m_EnhancedWindow.m_Btn.gameObject;
                    var temp = new EventDelegate(target, FunctionName);
                    m_EnhancedWindow.m_Btn.m_Button.onClick.Add(temp);
                }
                break;

            case EGUIDE_STEP.Item_Decompose_UI_DecomposeButton:
                {
                    widget = m_DecomposeWindow.m_DecomposeBtn.GetComponentInChildren<UIWidget>();
                    go = m_DecomposeWindow.m_DecomposeBtn.gameObject;
                    var temp = new EventDelegate(target, FunctionName);
                    m_DecomposeWindow.m_DecomposeBtn.onClick.Add(temp);
                }
                break;

            default:
                Debug.LogError("Out of Range..." + curStep);
                return;
        }
    }

    /// <summary>
    /// Overload told apart from the first by the order of its out parameters. Only
    /// Item_Craft_UI_End is handled, through the help button found by FindButton; other steps and a
    /// missing button return null outs with no log.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;
        switch (step)
        {
            case EGUIDE_STEP.Item_Craft_UI_End:
                {
                    UIButton btn = FindButton("Help/HelpBtn", out widget);
                    if (btn != null)
                    {
                        var temp = new EventDelegate(target, FunctionName);
                        btn.onClick.Add(temp);
                        go = btn.gameObject;
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// For Item_Craft_UI_Close, removes the entry at index 1 of the help button's onClick list.
    /// That is where the delegate from the Item_Craft_UI_End hook sits when the button had exactly
    /// one handler before it.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP curStep)
    {
        UIWidget widget = null;
        switch (curStep)
        {
            case EGUIDE_STEP.Item_Craft_UI_Close:
                {
                    UIButton btn = FindButton("Help/HelpBtn", out widget);
                    if (btn != null && btn.onClick.Count > 1)
                        btn.onClick.RemoveAt(1);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Finds the child at the given path below this window, takes its UIButton, and returns the
    /// UIWidget of the button's Background child. A missing child or Background logs an error and
    /// returns null with a null widget.
    /// </summary>
    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;
        Transform find = transform.FindChild(childName);
        if (find == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        UIButton btn = find.GetComponent<UIButton>();
        Transform widgetTrans = btn.transform.FindChild("Background");
        if (widgetTrans == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        widget = widgetTrans.GetComponent<UIWidget>();
        return btn;
    }
}
