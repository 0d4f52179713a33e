/*
 * Tracks each territory's progress in an array indexed by territory type, with one slot per
 * territory that the data manager reports. Init resets every slot, and Set, Start, End,
 * TerritoryReward and TerritoryCount each update one slot by index. IsUpGrade decides whether a
 * territory can reach its next grade: it must be below its max grade, in state NONE, have a
 * next-grade definition, meet the hero's level and have its materials owned. CheckNew turns that
 * into a latched "new" flag, and CheckUpgradeNew refreshes the new-marker sprite on two windows.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDataDef;
using System;

public class CTerritoryManager
{
    /// <summary>
    /// The slot index equals the territory type. The length is fixed at construction.
    /// </summary>
    CHARACTER_TERRITORY[] m_ProgressTerritory;
    /// <summary>
    /// Latched: once true, CheckNew stops recomputing it. Only the setter or Init clears it.
    /// </summary>
    bool m_bNewNewTerritory;
    /// <summary>
    /// Lets the first-check branch of CheckUpgradeNew run just once per Init.
    /// </summary>
    bool m_bFirstUpGradeCheck;
    
    public CTerritoryManager()
    {
        // The elements are structs (Get wraps them in Nullable), so the new array holds default
        // records until Init assigns a Type to each slot.
        m_ProgressTerritory = new CHARACTER_TERRITORY[Global.DataMgr.GetTerritoryMax()];
    }

    public bool NewTerritory
    {
        get { return m_bNewNewTerritory; }
        set { m_bNewNewTerritory = value; }
    }
	
	public void Init()
	{
        for( UInt16 i=0 ; i<m_ProgressTerritory.Length ; ++i )
        {
            // Type is set to the slot index so that lookups made with a record's Type match its
            // position in the array.
            m_ProgressTerritory[i].Type = i;
            m_ProgressTerritory[i].Grade = 0;
            m_ProgressTerritory[i].State = (byte)ETERRITORY_STATE.ETERRITORY_STATE_NONE;
            m_ProgressTerritory[i].LeftTime = 0;
            m_ProgressTerritory[i].Count = 0;
        }

        m_bNewNewTerritory = false;
        m_bFirstUpGradeCheck = false;
    }

    public void InitCount()
    {
        for( UInt16 i=0 ; i<m_ProgressTerritory.Length ; ++i )
        {
            // Clears only Count and keeps grade, state and time.
            m_ProgressTerritory[i].Count = 0;
        }
    }

    /// <summary>
    /// 개척지 데이터를 갱신한다
    /// </summary>
    public void Set( CHARACTER_TERRITORY Territory )
    {
        // The slot is chosen by the record's own Type, so that value must be below the array
        // length.
        m_ProgressTerritory[Territory.Type] = Territory;
    }

    public CHARACTER_TERRITORY? Get(UInt16 idx)
    {
        // Returns a copy of the struct wrapped in Nullable. It is never null here, and changing it
        // does not affect the array.
        return m_ProgressTerritory[idx];
    }

    public void LevelUp( UInt16 Type, UInt16 Grade )
    {
        // Example: with a length of 10, Type 10 returns because 9 < 10, while Type 9 goes on.
        if (m_ProgressTerritory.Length -1 < Type)
        {
            return;
        }

        // The grade is ignored when the type has no FIRST-grade definition.
        if (Global.DataMgr.GetTerritoryList(Type, (UInt16)ETERRITORY_GRADE.FIRST) == null)
        {
            return;
        }
        m_ProgressTerritory[Type].Grade = Grade;
    }

    public void Start(UInt16 Idx, float Time)
    {
        // Start sets the timer and the START state. End zeroes the timer and sets END, and
        // TerritoryReward returns the slot to NONE.
        m_ProgressTerritory[Idx].LeftTime = Time;
        m_ProgressTerritory[Idx].State = (byte)ETERRITORY_STATE.ETERRITORY_STATE_START;
    }

    public void End(UInt16 Idx)
    {
        m_ProgressTerritory[Idx].LeftTime = 0;
        m_ProgressTerritory[Idx].State = (byte)ETERRITORY_STATE.ETERRITORY_STATE_END;
    }

    public void TerritoryReward(UInt16 idx)
    {
        // Back to NONE, which IsUpGrade requires before the next grade can be reached.
        m_ProgressTerritory[idx].State = (byte)ETERRITORY_STATE.ETERRITORY_STATE_NONE;
        m_ProgressTerritory[idx].LeftTime = 0;
    }

    public void TerritoryCount(UInt16 idx)
    {
        m_ProgressTerritory[idx].Count++;
    }

    public bool IsRunningTimer()
    {
        for (int i = 0; i < m_ProgressTerritory.Length; ++i)
        {
            // Any nonzero LeftTime counts as a running timer.
            if (m_ProgressTerritory[i].LeftTime != 0)
            {
                return true;
            }
        }

        return false;
    }



    public bool IsRecvReward()
    {
        for (int i = 0; i < m_ProgressTerritory.Length; ++i)
        {
            // Returns true as soon as any territory is in the END state.
            if (m_ProgressTerritory[i].State == (byte)ETERRITORY_STATE.ETERRITORY_STATE_END)
            {
                return true;
            }
        }

        return false;
    }

    public void CheckNew()
    {
        if (m_bNewNewTerritory == false)
        {
            // Recomputes only while the flag is false, so once it is true it stays true.
            m_bNewNewTerritory = IsUpGrade();
        }
    }

    public void CheckUpgradeNew(bool bFirstCheck = false)
    {
        // The first-check branch runs once until Init resets m_bFirstUpGradeCheck. Every call
        // still refreshes the windows.
        if (m_bFirstUpGradeCheck == false && bFirstCheck)
        {
            CheckNew();
            m_bFirstUpGradeCheck = true;
        }

        // Each window gets its new sprite only if it is open and active.
        CRightTopWIndow windRightTop = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (windRightTop != null && windRightTop.IsActive())
        {
            windRightTop.SetNewSprite();
        }

        CHeroMenuWindow windHeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (windHeroMenu != null && windHeroMenu.IsActive())
        {
            windHeroMenu.SetNewSprite();
        }

    }

	public bool IsUpGrade( UInt16 Type)
	{
        // Types at or above ANCIENT_RIVER_OF_FIRE always give false in this overload.
        if( Type >= (UInt16)ETERRITORY_TYPE.ANCIENT_RIVER_OF_FIRE )
        {
            return false;
        }

        if (Type > m_ProgressTerritory.Length - 1)
        {
            return false;
        }

        // The max grade is looked up by the record's Type. A value of 0 is treated as nothing to
        // reach.
        int GradeMax = Global.DataMgr.GetTerritoryMax(m_ProgressTerritory[Type].Type);

        // list 0 씹히는현상.
        if(GradeMax == 0 )
        {
            return false;
        }

        // Example: with GradeMax 5, grade 5 gives false, while grade 4 goes on to look up the
        // grade-5 definition.
        if(m_ProgressTerritory[Type].Grade >= GradeMax )
        {
            return false;
        }

        if( m_ProgressTerritory[Type].State != (byte)ETERRITORY_STATE.ETERRITORY_STATE_NONE )
        {
            return false;
        }

        STerritoryDef? TerriData = Global.DataMgr.GetTerritoryList(Type, (UInt16)(m_ProgressTerritory[Type].Grade+1));
        if (TerriData == null)
        {
            return false;
        }

        // The hero's level must be at least the level the next grade requires.
        if( TerriData.Value.Lev > Global.HERO.ObjectInfo.m_Lev )
        {
            return false;
        }

        // 재료 
        List<STerritoryMaterialList> MaterialList = Global.DataMgr.GetTerritoryMaterialList(TerriData.Value.MaterialListId);
        
        // A null material list gives false inside CheckUpGradeMaterial.
        return CheckUpGradeMaterial(MaterialList);
    }

    public bool IsUpGrade()
    {
        // Runs the same checks as the one-type overload, but without the type cap, and returns
        // true at the first territory that can upgrade.
        for (int i = 0; i < m_ProgressTerritory.Length; ++i)
        {
            int GradeMax = Global.DataMgr.GetTerritoryMax( m_ProgressTerritory[i].Type);
            // list 0 씹히는현상.
            if (GradeMax == 0)
            {
                continue;
            }

            if (m_ProgressTerritory[i].Grade >= GradeMax)
            {
                continue;
            }

            if (m_ProgressTerritory[i].State != (byte)ETERRITORY_STATE.ETERRITORY_STATE_NONE)
            {
                continue;
            }

            STerritoryDef? TerriData = Global.DataMgr.GetTerritoryList(m_ProgressTerritory[i].Type, (UInt16)(m_ProgressTerritory[i].Grade + 1));
            if (TerriData == null)
            {
                continue;
            }

            if (TerriData.Value.Lev > Global.HERO.ObjectInfo.m_Lev)
            {
                continue;
            }

            // 재료 
            List<STerritoryMaterialList> MaterialList = Global.DataMgr.GetTerritoryMaterialList(TerriData.Value.MaterialListId);
            if (MaterialList == null)
            {
                continue;
            }

            if (CheckUpGradeMaterial(MaterialList) == true)
            {
                return true;
            }
        }

        return false;
    }

    bool CheckUpGradeMaterial(List<STerritoryMaterialList> MaterialList)
    {
        if (null == MaterialList)
            return false;

        for (int i = 0; i < MaterialList.Count; ++i)
        {
            // Each material must be covered, and any shortfall returns false at once. Types
            // outside these three cases are not checked.
            switch ((EPROPERTY_TYPE)MaterialList[i].Type)
            {
                case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                    SItemDEF? ItemDef = Global.DataMgr.GetItemDef(MaterialList[i].Id);
                    // An item or point id that has no definition is skipped rather than counted as
                    // missing.
                    if (true == ItemDef.HasValue)
                    {
                        if (MaterialList[i].Amount > Global.ItemMgr.GetItemCount(ItemDef.Value.Id))
                        {
                            return false;
                        }
                    }
                    break;
                case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                    SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)MaterialList[i].Id);
                    if (true == PointDef.HasValue)
                    {
                        if (MaterialList[i].Amount > Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointDef.Value.Type))
                        {
                            return false;
                        }
                    }
                    break;
                case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                    CBooty Booty = Global.BootyMgr.GetBooty(MaterialList[i].Id);
                    // A missing booty entry counts as zero owned, so it fails only when a positive
                    // amount is required.
                    if (null == Booty)
                    {
                        if( 0 < MaterialList[i].Amount )
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (MaterialList[i].Amount > Booty.GetAmount())
                        {
                            return false;
                        }
                    }
                    break;
            }
        }

        // Reached when nothing fell short, including when the list is empty.
        return true;
    }
    
}
