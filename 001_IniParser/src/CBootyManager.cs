/*
 * Keeps the owned booties keyed by id and applies incoming BOOTY_INFO packets to them. AddBooty
 * first raises any transform-level notice, then either re-initialises an existing entry through
 * UpdateBooty or creates a new one. Both of those paths refresh the territory upgrade check and
 * the transform window through UpdateUI. GetBootyList hands out the dictionary itself, so callers
 * see the live collection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CBootyManager
{
    Dictionary<ushort, CBooty> m_BootyList = new Dictionary<ushort, CBooty>();

    public CBootyManager()
    {
    }

    public void Init()
    {
        m_BootyList.Clear();
    }

    public void AddBooty( PacketDataDef.BOOTY_INFO Info )
    {
        // Notice must run before the dictionary changes, because it compares the stored level with
        // the incoming one. If it ran afterwards, the level-change notice would never fire for
        // known ids.
        Notice( Info );

        // A known id is updated even when the new Amount is 0, so its entry stays with a zero
        // count instead of being removed.
        if( m_BootyList.ContainsKey( Info.BootyId ) ) {
            UpdateBooty( Info );
            return;
        }

        // An unknown id that arrives with a zero amount is ignored and adds nothing.
        if( Info.Amount == 0 )
            return;

        CBooty Booty = new CBooty();
        Booty.Init( Info.BootyId, Info.Exp, Info.Amount, Info.Lev );
        m_BootyList.Add( Info.BootyId, Booty );

        UpdateUI();
    }

    public void UpdateBooty( PacketDataDef.BOOTY_INFO Info )
    {
        if( !m_BootyList.ContainsKey( Info.BootyId ) )
            return;

        // Re-initialising the existing object in place means any CBooty reference held elsewhere
        // sees the new values.
        m_BootyList[ Info.BootyId ].Init( Info.BootyId, Info.Exp, Info.Amount, Info.Lev );

        UpdateUI();
    }

    public void Notice( PacketDataDef.BOOTY_INFO Info )
    {
        SBootyDEF? Booty = Global.DataMgr.GetBootyDef( Info.BootyId );

        if( !Booty.HasValue )
            return;

        // Only transform-type booties raise notices, and only when no transform alarm is already
        // pending. Example: a stored level of 0 with an incoming level of 1 uses interface text
        // 388. A stored 2 with an incoming 3 uses 389. The same level, or an id not yet stored,
        // gives no notice.
        if( Booty.Value.Type == ( ushort )EBOOTY_TYPE.BOOTY_TYPE_TRANSFORM ) {
            if( Global.NoticeMgr.IsNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_TRANS ) )
                return;

            if( m_BootyList.ContainsKey( Info.BootyId ) ) {
                if( m_BootyList[ Info.BootyId ].GetLevel() == 0 &&
                   Info.Lev == 1 )
                    Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_TRANS, string.Format( Global.DataMgr.GetInterFaceText( 388 ), Global.DataMgr.GetNameText( Booty.Value.NameId ) ) );
                else if( m_BootyList[ Info.BootyId ].GetLevel() != Info.Lev )
                    Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_TRANS, string.Format( Global.DataMgr.GetInterFaceText( 389 ), Global.DataMgr.GetNameText( Booty.Value.NameId ) ) );
            }
        }
    }

    public void DeleteBooty( ushort Id )
    {
        // Removing an entry does not call UpdateUI, so open windows are not refreshed here.
        m_BootyList.Remove( Id );
    }

    public CBooty GetBooty( ushort Id )
    {
        if( m_BootyList.ContainsKey( Id ) )
            return m_BootyList[ Id ];
        return null;
    }

    public short GetBootyCount( ushort Id )
    {
        if( m_BootyList.ContainsKey( Id ) )
            return m_BootyList[ Id ].GetAmount();
        return 0;
    }

    public Dictionary<ushort, CBooty> GetBootyList()
    {
        return m_BootyList;
    }

    public void GetBootyList( EBOOTY_TYPE Type, out List<CBooty> List )
    {
        // List stays null when no booty matches, so callers must check for null rather than for an
        // empty list.
        List = null;

        Dictionary<ushort, CBooty>.Enumerator Enumerator = m_BootyList.GetEnumerator();

        while( Enumerator.MoveNext() ) {
            if( Enumerator.Current.Value.Def.Value.Type == ( ushort )Type ) {
                if( List == null )
                    List = new List<CBooty>();

                List.Add( Enumerator.Current.Value );
            }
        }
    }

    public void ShowToolTip( SBootyDEF? BootyDEF )
    {
        if( !BootyDEF.HasValue )
            return;

        StringBuilder builder = new StringBuilder();

        builder.Append( Global.DataMgr.GetNameText( BootyDEF.Value.NameId ) );
        builder.AppendLine();
        builder.Append( Global.DataMgr.GetGameText( BootyDEF.Value.ToolTipId ) );

        CGameToolTip.Show( builder.ToString(), true );
    }

    public void UpdateUI()
    {
        Global.TerritoryMgr.CheckUpgradeNew( false );

        CTransformWindow Wnd = Global.WindowMgr.GetActiveWindow<CTransformWindow>( EWINDOW_ID.TransformWindow );
        if( Wnd != null &&
            Wnd.IsActive() )
            Wnd.UIReset();
    }

    public void UpdateAstraUpgradeAlarm()
    {
        if( Global.NoticeMgr.IsNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_ASTRA ) )
            return;

        Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_ASTRA, Global.DataMgr.GetInterFaceText( 1304 ) );
    }
}
