/*
 * Represents one inventory item on the client and caches the ability tables that feed its stat
 * totals. Init looks up the static definition, limit, base ability and reforge definition from
 * Global.DataMgr. SetEnhanced, SetReforge, SetPolishing and SetOptionItem then load further
 * ability dictionaries from packet data, and the getters hand these tables to Global.ItemMgr to
 * combine. Count, lock, enhance and cooldown changes are pushed to the linked CItemIcon2D when one
 * is attached. Cooldown and lifetime are stored as absolute Unity Time.time values, so remaining
 * time is worked out on each read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PacketDataDef;

public class CItem : IDisposable
{
    bool disposed = false;

    public long m_IDX;
    public ushort m_ItemDefID;	
    public ushort m_SlotPos;

    /// <summary>
    /// Icon showing this item; the count, lock, enhance and cooldown setters forward their changes
    /// to it whenever it is set.
    /// </summary>
    CItemIcon2D m_LinkIcon;				

    SItemDEF? m_ItemDef;				
    SItemLimit? m_ItemLimit;		

    Dictionary<EITEMABILITY_TYPE, float> m_ItemAbility; // Item (AbilityID or PolishingAbilityID) * Multiplier + BonvusAbilityValue

    SItemEnhance? m_ItemEnhanceDef;        // Item.Enhance Defination
    Dictionary<EITEMABILITY_TYPE, float> m_EnhancedAbility; // Item.Enhance ability (AbilityID or PolishingAbilityID) * Multiplier + BonvusAbilityValue

    SItemReforge? m_ItemReforgeDef;        // Item.Reforge Defination

    Dictionary<EITEMABILITY_TYPE, float> m_ReforgeAbility; // Item.Reforge ability (AbilityID or PolishingAbilityID) * Multiplier + BonvusAbilityValue
    /// <summary>
    /// Starts empty, unlike the other ability tables, so GetItemAllAbility can test its Count;
    /// SetPolishing fills it with 30 keys.
    /// </summary>
    Dictionary<EITEMABILITY_TYPE, float> m_PolishingAbility = new Dictionary<EITEMABILITY_TYPE,float>() ; // Item.Reforge Polishing
    /// <summary>
    /// Sum of the base abilities of every valid random option, rebuilt by SetOptionItem; null until
    /// that method first runs.
    /// </summary>
    Dictionary<EITEMABILITY_TYPE, float> m_CraftAbility;

    /// <summary>
    /// Absolute Time.time values in seconds; IsCoolTime compares the current time against the end
    /// value.
    /// </summary>
    float m_CoolStartTime;				
    float m_CoolEndTime;				

    uint m_ReforgeEXP;					
    byte m_ReforgeLev;					
    byte m_Enhanced;					

    /// <summary>
    /// Four polishing levels packed one per byte, slot 0 in the lowest byte; read back by
    /// GetPolishingAbility.
    /// </summary>
    uint m_Ability;						
    ushort m_AbilityCount;				

    int m_LifeTime;						
    /// <summary>
    /// Time.time at which the lifetime runs out, computed by SetLifeTime.
    /// </summary>
    float m_LifeEndTime;				

    uint m_Count;						
    bool m_bLock;							//!< Does it lock

    /// <summary>
    /// Four struct slots, so fields are written in place through the array index; the count matches
    /// OPTIONITEM_CNT.DEFAULT.
    /// </summary>
    OptionItem[] m_Option = new OptionItem[4];

    public CItem()
    {
    }

    #region IDisposable Members
    public void Dispose()
    {
        // Call our helper function.
        // Specifying true signifies that
        // we want to clean up managed and unmanaged resources.
        Dispose(true);
        // Dispose has already run the cleanup, so the finalizer is skipped for this instance.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The guard makes repeated Dispose calls, or a finalizer run after Dispose, do nothing.
        if (!disposed)
        {
            if (disposing)
            {
            }

            // Indicate that the instance has been disposed.
            disposed = true;

            // References are dropped on both the Dispose and the finalizer paths; after this, the
            // ability getters and option methods that index these fields can no longer be used.
            m_Option = null;
            m_ItemAbility = null;
            m_EnhancedAbility = null;
            m_ReforgeAbility = null;
            m_PolishingAbility = null;
            m_CraftAbility = null;
        }
    }

    // Use C# destructor syntax for finalization code.
    // This destructor will run only if the Dispose method 
    // does not get called.
    ~CItem()
    {
        // Call our helper function.
        // Specifying false signifies that
        // we want to cleanup only resources created by
        // unmanaged code.
        Dispose(false);
    }
    #endregion

    #region "Get-Method"

    public SItemDEF? ItemDef
    {
        get { return m_ItemDef; }
    }

    public SItemLimit? ItemLimit
    {
        get { return m_ItemLimit; }
    }

    public SItemEnhance? ItemEnhanceDef
    {
        get { return m_ItemEnhanceDef; }
    }

    public SItemReforge? ItemReforgeDef
    {
        get { return m_ItemReforgeDef; }
    }

    public CItemIcon2D LinkIcon
    {
        get { return m_LinkIcon; }
    }

    /// <summary>
    /// Def must have a value, since .Value on an empty nullable throws InvalidOperationException.
    /// Enhance and reforge abilities are cleared, and the reforge definition is looked up with
    /// whatever m_ReforgeLev already holds (0 on a fresh item), so SetEnhanced and SetReforge
    /// belong after Init.
    /// </summary>
    public void Init(SItemDEF? Def)
    {
        m_ItemDef = Def;
        m_ItemLimit = Global.DataMgr.GetItemLimit(Def.Value.LimitId);
        m_ItemAbility = Global.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
        m_EnhancedAbility = null;
        m_ItemEnhanceDef = null;

        m_ItemReforgeDef = Global.DataMgr.GetItemReforge(m_ItemDef.Value.ReforgeId, m_ReforgeLev);
        m_ReforgeAbility = null;
    }
    #region Item Ability
    public float GetItemAllAbility(EITEMABILITY_TYPE Type)
    {
        // Reforge abilities count only once the level is above 0, and polishing only once
        // SetPolishing has filled the table; otherwise null is passed for those parts.
        return Global.ItemMgr.Calculate_ItemAllAbility(Type, m_ItemAbility, m_EnhancedAbility, m_ReforgeLev > 0 ? m_ReforgeAbility : null, m_PolishingAbility.Count > 0 ? m_PolishingAbility : null, m_CraftAbility);
    }

    public float GetItemBaseAbility(EITEMABILITY_TYPE Type)
    {
        // The dictionary indexer throws KeyNotFoundException if Type is missing from the base
        // table, and fails on a null table if Init has not run.
        return m_ItemAbility[Type];
    }

    public float GetItemEnhanceAbility(EITEMABILITY_TYPE Type)
    {
        return Global.ItemMgr.Calculate_ItemEnhanceAbility(Type, m_ItemAbility, m_EnhancedAbility);
    }

    public float GetReforgeAbility(EITEMABILITY_TYPE Type)
    {
        // Unlike GetItemAllAbility, this passes the polishing table even when it is still empty.
        return Global.ItemMgr.Calculate_ReforgeAbility(Type, m_ReforgeLev > 0 ? m_ReforgeAbility : null, m_PolishingAbility);
    }

    public float GetCraftAbility(EITEMABILITY_TYPE Type, int OptionIdx)
    {
        // An OptionItemId of 0 marks an empty slot, which contributes 0; a filled slot whose
        // ability lookup failed also yields 0.
        if (0 < m_Option[OptionIdx].OptionItemId)
        {
            if (null == m_Option[OptionIdx].OptionItemAbility)
            {
                return 0.0f;
            }

            return m_Option[OptionIdx].OptionItemAbility[Type];
        }
        return 0.0f;
    }

    public float GetCraftAbility(EITEMABILITY_TYPE Type)
    {
        return m_CraftAbility[Type];
    }

    public Dictionary<EITEMABILITY_TYPE, float> GetItemEnhancedAbility()
    {
        return m_EnhancedAbility;
    }

    public Dictionary<EITEMABILITY_TYPE, float> GetItemBaseAbility()
    {
        return m_ItemAbility;
    }

    public Dictionary<EITEMABILITY_TYPE, float> GetItemReforgeAbility()
    {
        return m_ReforgeAbility;
    }

    public Dictionary<EITEMABILITY_TYPE, float> GetItemPolishingAbility()
    {
        return m_PolishingAbility;
    }

    /// <summary>
    /// Each slot is one byte of m_Ability. For 0x00030201, slot 0 is 1, slot 1 is 2, slot 2 is 3
    /// and slot 3 is 0. Values outside the four slots return 0.
    /// </summary>
    public byte GetPolishingAbility(EABILITY_NUM i)
    {
        switch (i)
        {
            case EABILITY_NUM.EABILITY_NUM_SLOT0: return (byte)(m_Ability & 0xff);
            case EABILITY_NUM.EABILITY_NUM_SLOT1: return (byte)((m_Ability >> 8) & 0xff);
            case EABILITY_NUM.EABILITY_NUM_SLOT2: return (byte)((m_Ability >> 16) & 0xff);
            case EABILITY_NUM.EABILITY_NUM_SLOT3: return (byte)((m_Ability >> 24) & 0xff);
        }
        return 0;
    }

    public ushort GetPolishingAbilityCount()
    {
        return m_AbilityCount;
    }
    #endregion
    #region Action

    public void AddLinkIcon(CItemIcon2D Icon)
    {
        m_LinkIcon = Icon;
    }

    public void DelLinkIcon()
    {
        m_LinkIcon = null;
    }
    #endregion
    #endregion

    #region "Set-Method"

    public CItemIcon2D GetLinkIcon()
    {
        return m_LinkIcon;
    }

    public void SetEnhanced(byte Enhanced)
    {
        // A level of 0 leaves the earlier enhance level, definition and ability untouched.
        if (Enhanced == 0)
        {
            return;
        }
        m_Enhanced = Enhanced;

        // m_Enhanced is stored even when no definition exists for this level; in that case the
        // previous definition and ability stay in place.
        SItemEnhance? EnhanceDef = Global.DataMgr.GetItemEnhance(ItemDef.Value.EnhanceId, m_Enhanced);
        if (EnhanceDef.HasValue)
        {
            m_ItemEnhanceDef = EnhanceDef;
            m_EnhancedAbility = Global.DataMgr.GetItemAbilitybyDic(EnhanceDef.Value.AbilityId);
        }

        if (null != m_LinkIcon)
        {
            m_LinkIcon.SetEnhanced();
        }
    }

    /// <summary>
    /// If no reforge definition exists for the level, m_ItemReforgeDef becomes null while
    /// m_ReforgeAbility keeps its former table.
    /// </summary>
    public void SetReforge(byte level, uint Exp)
    {
        m_ReforgeLev = level;
        m_ReforgeEXP = Exp;

        m_ItemReforgeDef = Global.DataMgr.GetItemReforge(m_ItemDef.Value.ReforgeId, m_ReforgeLev);
        if (m_ItemReforgeDef.HasValue)
        {
            m_ReforgeAbility = Global.DataMgr.GetItemAbilitybyDic(m_ItemReforgeDef.Value.AbilityId);
        }
    }

    public void SetPolishing(ITEM_INFO Info)
    {
        m_Ability = Info.Ability;
        m_AbilityCount = Info.AbilityCount;
        
        // Resets all 30 ability types to 0 so the sums below start fresh on every call. This also
        // gives the table 30 entries, so GetItemAllAbility includes it from then on.
        for (EITEMABILITY_TYPE i = (EITEMABILITY_TYPE)0; (int)i < 30; ++i)
        {
            m_PolishingAbility[i] = 0.0f;
        }

        SItemDEF _def = m_ItemDef.Value;
        if (_def.PolishingId > 0)
        {
            for (EABILITY_NUM i = EABILITY_NUM.EABILITY_NUM_SLOT0; (int)i < 4; ++i)
            {
                byte AbilityLevel = GetPolishingAbility(i);
                // A level of 0 means the slot carries no polishing.
                if (AbilityLevel > 0)
                {
                    SItemPolishing? Polishing = Global.DataMgr.GetItemPolishing(m_ItemDef.Value.PolishingId, AbilityLevel);
                    if (Polishing.HasValue)
                    {
                        // Uses += so two slots with the same ability type add up; values 3 and 4
                        // on one type give 7.
                        m_PolishingAbility[(EITEMABILITY_TYPE)Polishing.Value.Type] += Polishing.Value.Value;
                    }
                }
            }
        }

    }

    public void GetReforge(out byte level, out uint Exp)
    {
        level = m_ReforgeLev;
        Exp = m_ReforgeEXP;
    }
    #region Random Option
    public int GetOptionCount()
    {
        int Count = 0;

        for (int i = 0; i < m_Option.Length; ++i)
        {
            if (0 < m_Option[i].OptionItemId)
            {
                ++Count;
            }
        }

        return Count;
    }

    public OptionItem? GetOptionItem(int OptionIdx)
    {
        // An index of 4 or more yields null instead of indexing past the array.
        if (OptionIdx < 4)
        {
            return m_Option[OptionIdx];
        }

        return null;
    }

    public bool GetEmptyOptionItem(out ushort OptionIdx)
    {
        // The out index stays 4 and the result is false when all four slots are filled; otherwise
        // the first slot with ID 0 is reported.
        OptionIdx = 4;
        for (ushort i = 0; i < m_Option.Length; ++i)
        {
            if (0 == m_Option[i].OptionItemId)
            {
                OptionIdx = i;
                return true;
            }
        }

        return false;
    }

    public void SetOptionItem(ITEM_INFO Info)
    {
        m_Option[0].OptionItemId = Info.Option0;
        m_Option[1].OptionItemId = Info.Option1;
        m_Option[2].OptionItemId = Info.Option2;
        m_Option[3].OptionItemId = Info.Option3;

        // The table is created once with all 30 keys, so the += below never meets a missing key.
        if (null == m_CraftAbility)
        {
            m_CraftAbility = new Dictionary<EITEMABILITY_TYPE, float>();
            for (int i = 0; i < 30; ++i)
            {
                m_CraftAbility.Add((EITEMABILITY_TYPE)i, 0.0f);
            }
        }

        for (int i = 0; i < 30; ++i)
        {
            m_CraftAbility[(EITEMABILITY_TYPE)i] = 0.0f;
        }

        for (int i = 0; i < 4; ++i)
        {
            // Empty slots, and IDs that have no item definition, get a null ability table and add
            // nothing to the craft total.
            if (0 == m_Option[i].OptionItemId)
            {
                m_Option[i].OptionItemAbility = null;
                continue;
            }

            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_Option[i].OptionItemId);
            if (!ItemDef.HasValue)
            {
                m_Option[i].OptionItemAbility = null;
                continue;
            }

            m_Option[i].OptionItemAbilityId = ItemDef.Value.AbilityId;
            m_Option[i].OptionItemAbility = Global.DataMgr.GetItemAbilitybyDic(ItemDef.Value.AbilityId);

            // Adds each option's value per type; two options giving 5 and 3 to the same type leave
            // 8 in m_CraftAbility. Each option table must hold all 30 types, or the indexer
            // throws.
            for (int j = 0; j < 30; ++j)
            {
                m_CraftAbility[(EITEMABILITY_TYPE)j] += m_Option[i].OptionItemAbility[(EITEMABILITY_TYPE)j];
            }
        }
    }
    #endregion
    #endregion

    #region "Get-Method"
    public byte GetEnhanced()
    {
        return m_Enhanced;
    }

    public uint GetReforgeEXP()
    {
        return m_ReforgeEXP;
    }

    public byte GetReforgeLev()
    {
        return m_ReforgeLev;
    }

    /// <summary>
    /// SetReforgeEXP and SetReforgeLev store only the field; unlike SetReforge, they do not reload
    /// the reforge definition or its ability.
    /// </summary>
    public void SetReforgeEXP(uint ReforgeEXP)
    {
        m_ReforgeEXP = ReforgeEXP;
    }

    public void SetReforgeLev(byte ReforgeLev)
    {
        m_ReforgeLev = ReforgeLev;
    }

    public void SetLifeTime(int LifeTime)
    {
        m_LifeTime = LifeTime;
        // Stored as an absolute end time; LifeTime 60 at Time.time 100 gives 160.
        m_LifeEndTime = Time.time + (float)m_LifeTime;
    }

    public int GetLifeTime()
    {
        // The cast truncates toward zero, and expired items report 0 rather than a negative value.
        int LifeTime = (int)(m_LifeEndTime - Time.time);
        if (LifeTime <= 0)
        {
            return 0;
        }
        return LifeTime;
    }

    public void SetItemCount(uint ItemCount)
    {
        m_Count = ItemCount;
        if (null != m_LinkIcon)
        {
            m_LinkIcon.SetCount(m_Count);
        }
    }

    public void AddItemCount(uint ItemCount)
    {
        m_Count += ItemCount;
        if (null != m_LinkIcon)
        {
            m_LinkIcon.SetCount(m_Count);
        }
    }

    public void SubItemCount(uint ItemCount)
    {
        m_Count -= ItemCount;

        if (null != m_LinkIcon)
        {
            m_LinkIcon.SetCount(m_Count);
        }
    }

    public uint GetItemCount()
    {
        return m_Count;
    }

    public void SetLock(bool bLock, bool bUI = true)
    {
        m_bLock = bLock;

        // With bUI false, the lock state changes without touching the icon's check mark.
        if (null != m_LinkIcon && bUI)
        {
            m_LinkIcon.SetCheck(bLock);
        }
    }

    public bool IsLock()
    {
        return m_bLock;
    }

    public void SetCoolTime()
    {
        // Nothing happens without a definition or when its CoolTime is 0.
        if (m_ItemDef.HasValue)
        {
            if (0 != m_ItemDef.Value.CoolTime)
            {
                SetCoolTime(GetCoolTimeDef());
                // Besides this item, the cooldown is also reported to Global.ItemMgr under the
                // definition's GroupId, keyed with m_ItemDefID, which Init does not set.
                Global.ItemMgr.SetItemCoolTimeGroup(m_ItemDefID, m_ItemDef.Value.GroupId, GetCoolTimeDef());
            }
        }
    }

    public void SetCoolTime(float CoolTime)
    {
        m_CoolStartTime = Time.time;
        m_CoolEndTime = m_CoolStartTime + CoolTime;
        if (null != m_LinkIcon)
        {
            m_LinkIcon.SetCoolTime(CoolTime, true);
        }
    }

    public float GetCoolTimeDef()
    {
        // A CoolTime of 1500 gives 1.5 seconds.
        return (((float)m_ItemDef.Value.CoolTime) / 1000); // [Millisecond] to [Second]
    }

    public bool IsCoolTime()
    {
        // The comparison is inclusive, so the item still counts as cooling down at the exact end
        // time.
        if (m_CoolEndTime >= Time.time)
            return true;

        return false;
    }

    public float GetEndCoolTime()
    {
        return m_CoolEndTime;
    }

    public float GetStartCoolTime()
    {
        return m_CoolStartTime;
    }

    /// <summary>
    /// Sets the stored time directly, without the icon update that SetCoolTime(float) performs.
    /// </summary>
    public void SetEndCoolTime(float CoolEndTime)
    {
        m_CoolEndTime = CoolEndTime;
    }

    public void SetStartCoolTime(float CoolStartTime)
    {
        m_CoolStartTime = CoolStartTime;
    }

    public EITEM_GRADE GetItemGrade()
    {
        return (EITEM_GRADE)m_ItemDef.Value.Grade;
    }
    #endregion

    #region Nested Class
    public struct Ability
    {
        public ushort AbilityId;
    }

    public struct OptionItem
    {
        public ushort OptionItemId;
        public ushort OptionItemAbilityId;
        public Dictionary<EITEMABILITY_TYPE, float> OptionItemAbility;
    }

    public enum OPTIONITEM_CNT { DEFAULT = 4 }

    public static class DEFINE
    {
        public const ushort INVALID_SLOTPOS = ushort.MaxValue;
    }
    #endregion
}
