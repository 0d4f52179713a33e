/*
 * Lists link system definitions under two tabs. The toggles pick growth or take, and
 * UpdateLinkList refills m_Grid with one cell per definition of that type, each holding its
 * content list and the grade reported by Global.LinkMgr. Activation resets to the first tab and
 * registers a display popup; deactivation or OnClose destroys the dynamic window.
 */
using PacketDataDef;
using System.Collections.Generic;

public class CLinkSystemWindow : CWindow
{
    public enum ELINK_UI_TYPE
    {
        ELINK_UI_TYPE_GROWTH,		
		ELINK_UI_TYPE_TAKE,
    }

    public UIToggle[] m_Toggle;
    public UIReuseGrid m_Grid;

    /// <summary>
    /// Selected link category, cast to byte as the lookup key in UpdateLinkList.
    /// </summary>
    ELINK_TYPE m_eUIType;

    protected override void InitWindow()
    {
        m_eUIType = ELINK_TYPE.ELINK_TYPE_GROWTH;
        m_Grid.InitData( null );
    }

    public override void OnActive( bool bActive )
    {
        if ( true == bActive )
        {
            for ( int i=0; i<m_Toggle.Length; ++i )
            {
                m_Toggle[i].value = false;
            }

            m_Toggle[0].value = true;

            m_eUIType = ELINK_TYPE.ELINK_TYPE_GROWTH;

            Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.LinkSystemWindow, null );
        }
        else
        {
            Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.LinkSystemWindow );
        }
    }

    /// <summary>
    /// UIToggle.current is the toggle raising the event; events where it was switched off are
    /// ignored, so only the newly checked tab rebuilds the list.
    /// </summary>
    public void Tab00()
    {
        if ( null == UIToggle.current ) { return; }

        if ( false == UIToggle.current.value ) { return; }

        for ( int i=0; i<m_Toggle.Length; ++i )
        {
            m_Toggle[i].value = false;
        }

        m_Toggle[0].value = true;
        m_eUIType = ELINK_TYPE.ELINK_TYPE_GROWTH;


        UpdateLinkList();
    }

    public void Tab01()
    {
        if ( null == UIToggle.current ) { return; }

        if ( false == UIToggle.current.value ) { return; }

        for ( int i = 0; i < m_Toggle.Length; ++i )
        {
            m_Toggle[i].value = false;
        }

        m_Toggle[1].value = true;
        m_eUIType = ELINK_TYPE.ELINK_TYPE_TAKE;

        UpdateLinkList();
    }

    /// <summary>
    /// Hides the window, pops the window manager's display stack, then destroys the dynamic window.
    /// </summary>
    public void OnClose()
    {
        SetActiveWindow( false );
        Global.WindowMgr.PopDisplayStack( false );
        Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.LinkSystemWindow );
    }

    /// <summary>
    /// The grid is cleared first, so a null definition list leaves it empty.
    /// </summary>
    public void UpdateLinkList()
    {
        m_Grid.ClearItem( true );

        List<SLinkSystemDef> pLinkSystemList = Global.DataMgr.GetLinkSystemDef( ( byte )m_eUIType );
        if ( null == pLinkSystemList ) { return; }

        for ( int i=0; i<pLinkSystemList.Count; ++i )
        {
            CLinkSYstemCellData kCellData = new CLinkSYstemCellData();            
            kCellData.m_LinkDef = pLinkSystemList[i];
            kCellData.m_ContenctList = Global.DataMgr.GetLinkContentDef( pLinkSystemList[i].Id );
            kCellData.m_Grade = Global.LinkMgr.LinkGrade( m_eUIType, kCellData.m_LinkDef );

            m_Grid.AddItem( kCellData, false );
        }

        m_Grid.UpdateAllCellData();
    }
}
