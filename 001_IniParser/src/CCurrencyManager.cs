/*
 * Stores the hero's amount of each point type in CCurrency objects, one per type, created on the
 * first set or add. Every change refreshes the hero menu's point display and re-runs the territory
 * upgrade check. A changed arena, royalty or honor amount also raises the new marker and the wing
 * upgrade alarm. Static helpers build tooltip text and display names from the point definitions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CCurrencyManager
{
    Dictionary<EPOINT_TYPE, CCurrency> m_Currencys = new Dictionary<EPOINT_TYPE, CCurrency>();

    /// <summary>
    /// Shared by the static tooltip methods, each of which clears it before formatting.
    /// </summary>
    static StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Returns the live CCurrency, or null when the type was never set or added.
    /// </summary>
    public CCurrency GetCurrencyData(EPOINT_TYPE PointType)
    {
        if (m_Currencys.ContainsKey(PointType))
        {
            return m_Currencys[PointType];
        }
        return null;
    }

    public long GetCurrency(EPOINT_TYPE PointType)
    {
        if (m_Currencys.ContainsKey(PointType))
        {
            return m_Currencys[PointType].m_Point;
        }
        return 0;
    }

    /// <summary>
    /// Overwrites the amount. The alarm path runs only when an existing arena, royalty or honor
    /// amount actually changes, not when the entry is first created. A zero InitTime keeps the
    /// current timer.
    /// </summary>
    public long SetCurrency(EPOINT_TYPE PointType, long Point, float InitTime = 0)
    {
        bool bNewAlarm = false;
        if (m_Currencys.ContainsKey(PointType) == false)
        {
            CCurrency Currency = new CCurrency(PointType, Point, InitTime);
            m_Currencys.Add(PointType, Currency);
        }
        else
        {
            if (EPOINT_TYPE.POINT_TYPE_ARENA == PointType || EPOINT_TYPE.POINT_TYPE_ROYALTY == PointType || EPOINT_TYPE.POINT_TYPE_HONOR == PointType)
            {
                if (m_Currencys[PointType].m_Point != Point)
                {
                    bNewAlarm = true;
                }
            }
            m_Currencys[PointType].m_Point = Point;
            m_Currencys[PointType].SetEndTime(InitTime);
        }
        UpdateUI(PointType);

        if (bNewAlarm)
        {
            UpdateNewUI();
            if (Global.HERO.Wing != null)
            {
                Global.HERO.Wing.UpdateWingUpgradeAlarm();
            }
        }
        
        return m_Currencys[PointType].m_Point;
    }

    public void SetCurrencyInitTime(EPOINT_TYPE PointType, float InitTime = 0)
    {
        if (m_Currencys.ContainsKey(PointType))
        {
            m_Currencys[PointType].SetEndTime(InitTime);
        }
    }

    /// <summary>
    /// Adds Point, or creates the entry with Point as its amount if it is missing. No lower bound
    /// is applied here, unlike in SubCurrency.
    /// </summary>
    public long AddCurrency(EPOINT_TYPE PointType, long Point, float InitTime = 0)
    {
        if (m_Currencys.ContainsKey(PointType) == false)
        {
            CCurrency Currency = new CCurrency(PointType, Point, InitTime);
            m_Currencys.Add(PointType, Currency);
        }
        else
        {
            m_Currencys[PointType].m_Point += Point;
            m_Currencys[PointType].SetEndTime(InitTime);
        }

        UpdateUI(PointType);
        return m_Currencys[PointType].m_Point;
    }

    /// <summary>
    /// Subtracts with a floor of 0: 100 minus 30 gives 70, and 30 minus 50 gives 0. A balance
    /// already at or below 0 is left as it is. A missing type returns 0 without creating an entry,
    /// though the UI is still refreshed.
    /// </summary>
    public long SubCurrency(EPOINT_TYPE PointType, long Point)
    {
        if (m_Currencys.ContainsKey(PointType))
        {
            if (m_Currencys[PointType].m_Point > 0)
            {
                if ((m_Currencys[PointType].m_Point - Point) <= 0)
                {
                    m_Currencys[PointType].m_Point = 0;
                }
                else
                {
                    m_Currencys[PointType].m_Point -= Point;
                }                
            }
            UpdateUI(PointType);
            return m_Currencys[PointType].m_Point;
        }
        UpdateUI(PointType);
        return 0;
    }

    void UpdateNewUI()
    {
        CRightTopWIndow win = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != win && win.IsActive())
        {
            win.SetNewSprite();
        }
    }

    void UpdateUI(EPOINT_TYPE Type)
    {
        CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != win && win.IsActive())
        {
            win.UpdatePoint(Type);
        }
		
		// Called with false on every currency change, whatever the point type.
		Global.TerritoryMgr.CheckUpgradeNew(false);

    }

    public static void ShowToolTip(EPOINT_TYPE Type, long Point)
    {
        SPointDEF? PointDef = Global.DataMgr.GetPointDef(Type);
        SB.Clear();
        // {3:n0} prints the amount with group separators, for example 1234567 as 1,234,567 under
        // an English or invariant culture.
        SB.AppendFormat("{0}\n[-]{1}\n{2}: {3:n0}", Global.DataMgr.GetGameText(PointDef.Value.NameId), Global.DataMgr.GetGameText(PointDef.Value.ToolTipId), Global.DataMgr.GetInterFaceText(230), Point);
        CGameToolTip.Show(SB.ToString(), true);
    }

    public static void ShowToolTip(EPOINT_TYPE Type)
    {
        SPointDEF? PointDef = Global.DataMgr.GetPointDef(Type);
        SB.Clear();
        SB.AppendFormat("{0}\n[-]{1}", Global.DataMgr.GetGameText(PointDef.Value.NameId), Global.DataMgr.GetGameText(PointDef.Value.ToolTipId));
        CGameToolTip.Show(SB.ToString(), true);
    }

    /// <summary>
    /// Same layout for experience, using interface text 13 as the title instead of a point
    /// definition's name.
    /// </summary>
    public static void ShowToolTipExp(long Exp)
    {
        SB.Clear();
        SB.AppendFormat("{0}\n[-]{1}: {2:n0}", Global.DataMgr.GetInterFaceText(13), Global.DataMgr.GetInterFaceText(230), Exp);
        CGameToolTip.Show(SB.ToString(), true);
    }

    /// <summary>
    /// Returns null rather than an empty string when no definition exists for the type.
    /// </summary>
    public static string GetPointName(EPOINT_TYPE Type)
    {
        SPointDEF? PointDef = Global.DataMgr.GetPointDef(Type);
        if (PointDef.HasValue)
        {
            return Global.DataMgr.GetGameText(PointDef.Value.NameId);
        }
        return null;
    }
}
