/*
 * Keeps the client's copy of the player's guild: its id, name, the player's own position, the
 * guild info and recruit structs, the contribution state, and two member lists. Members go in one
 * list or the other by LastConnect: 0 means the online list and any other value means the offline
 * list. Each member edit copies the entry it finds into a new struct, removes the old entry, adds
 * the new one, and calls SortMemberList. SortMemberList reorders both lists and then raises each
 * offline member's LastConnect by the seconds since the last update. Guild levels are read from
 * Global.DataMgr, and contribution countdowns use the CSyncTimer clock.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDef;
using System;

public class CGuildManager
{
    // A guild's level is counted up from 1.
    public const ushort GUILD_TYPE_NEW = 1;

    /// <summary>
    /// Zero means the player has no guild; SetGuildId keeps m_bIsGuild in step with this value.
    /// </summary>
    ulong m_iGuildId;
    string m_GuildName;
    /// <summary>
    /// The player's own guild position. It is set by SetPosition and ChangeGuildMaster and read by
    /// IsGuildMater, and Clear leaves it unchanged.
    /// </summary>
    ushort m_Position;
    /// <summary>
    /// Members whose LastConnect is 0. SortMemberList re-sorts this list after each edit.
    /// </summary>
    List<PacketDataDef.GUILDMEMBER_INFO> m_OnlineMemberList = new List<PacketDataDef.GUILDMEMBER_INFO>();
    /// <summary>
    /// Members with a nonzero LastConnect, which UpdateOfflineTime keeps raising by the elapsed
    /// seconds.
    /// </summary>
    List<PacketDataDef.GUILDMEMBER_INFO> m_OfflineMemberList = new List<PacketDataDef.GUILDMEMBER_INFO>();
    /// <summary>
    /// The CSyncTimer SystemTime at which the contribution info was last stored or its countdown
    /// last advanced. Both SetContirbInfo overloads measure elapsed time from this stamp.
    /// </summary>
    uint m_SystemTime;

    /// <summary>
    /// Nullable because guild info may not have arrived yet. The setters that edit it return early
    /// while it is null, but AddExp reads Value directly and so needs it set.
    /// </summary>
    PacketDataDef.MYGUILDINFO? m_GuildInfo;
    PacketDataDef.GUILD_RECRUITINFO? m_GuildRecruitinfo;
    //기여도 정보
    PacketDef.ANS_GUILDCONTRIBSTATE m_ContribInfo;
    bool m_bIsGuild = false;

    public ulong GuildId
    {
        get { return m_iGuildId; }
    }

    public string GuildName
    {
        get { return m_GuildName; }
    }

    public ushort MyPosition
    {
        get { return m_Position; }
    }

    public PacketDataDef.MYGUILDINFO? GuildInfo
    {
        get { return m_GuildInfo; }
    }

    public PacketDataDef.GUILD_RECRUITINFO? RecruitInfo
    {
        get { return m_GuildRecruitinfo; }
    }

    public PacketDef.ANS_GUILDCONTRIBSTATE ContribInfo
    {
        get { return m_ContribInfo; }
    }

    public bool IsGuild
    {
        get { return m_bIsGuild; }
    }

    /// <summary>
    /// Only stored and read in this class; Clear resets it to false.
    /// </summary>
    bool m_NewGuildWait = false;
    public bool NewWait
    {
        get { return m_NewGuildWait; }
        set { m_NewGuildWait = value; }
    }

    /// <summary>
    /// Returns the live list, so a caller that changes it changes this manager's state directly.
    /// </summary>
    public List<PacketDataDef.GUILDMEMBER_INFO> OnLineMembList
    {
        get { return m_OnlineMemberList; }
    }

    public List<PacketDataDef.GUILDMEMBER_INFO> OffLineMembList
    {
        get { return m_OfflineMemberList; }
    }

    public uint ContribSysTime
    {
        get { return m_SystemTime; }
    }
    #region public voids
    public void Init()
    {
        Clear();
    }

    /// <summary>
    /// Returns to the no-guild state and empties both member lists; m_Position and
    /// m_GuildRecruitinfo are not touched. Resetting m_OfflineUpdateTime here means the next
    /// UpdateOfflineTime counts only the time since the clear.
    /// </summary>
    public void Clear()
    {
        m_iGuildId = 0;
        m_GuildName = string.Empty;
        m_SystemTime = 0;
        m_GuildInfo = null;

        m_ContribInfo.ContribState = 0;
        m_ContribInfo.LeftResetTime = 0;
        m_bIsGuild = false;
        m_NewGuildWait = false;
        m_OfflineUpdateTime = Time.time;

        m_OfflineMemberList.Clear();
        m_OnlineMemberList.Clear();
    }

    /// <summary>
    /// Empties both member lists and leaves every other piece of guild state as it is.
    /// </summary>
    public void ClearMemberLIst()
    {
        m_OfflineMemberList.Clear();
        m_OnlineMemberList.Clear();
    }

    /// <summary>
    /// A zero id marks the player as guildless; any other value makes IsGuild true.
    /// </summary>
    public void SetGuildId( ulong Id )
    {
        m_iGuildId = Id;
        
        if( 0 == m_iGuildId )
        {
            m_bIsGuild = false;
        }
        else
        {
            m_bIsGuild = true;
        }
    }

    public void SetGuildName( string GuildName )
    {
        m_GuildName = GuildName;
    }

    /// <summary>
    /// Returns the level reached by spending Exp level by level against each level's Exp
    /// requirement in the table, starting from Lev; no state changes. Suppose level 3 needs 100 and
    /// level 4 needs 200. Lev 3 with Exp 250 spends 100 to reach 4, then 150 is below 200, so 4 is
    /// returned. If there is no level 4 entry, the step is undone and 3 is returned. Exp 0, or no
    /// table entry for Lev, returns Lev unchanged.
    /// </summary>
    public UInt16 CalcGuildLev(UInt16 Lev, UInt32 Exp)
    {
        ushort Add = 0;

        if (0 < Exp)
        {
            var Data = Global.DataMgr.GetGuildLev((ushort)(Lev + Add));

            if (Data != null)
            {
                // Each pass pays for the current level and moves on to the next. The loop ends
                // when what is left is below the next requirement or the table has no further
                // entry.
                while (Exp >= Data.Value.Exp)
                {
                    Exp -= Data.Value.Exp;
                    Add++;

                    var Local = Global.DataMgr.GetGuildLev((ushort)(Lev + Add));

                    // This is past the last table entry, so the increment is undone and the result
                    // stays at the highest level that has data.
                    if (Local == null)
                    {
                        --Add;
                        Exp = Data.Value.Exp;
                        break;
                    }

                    Data = Local;
                }
            }
        }

        return (ushort)(Lev + Add);
    }

    /// <summary>
    /// MYGUILDINFO sits in a Nullable, so Value yields a copy. The copy is edited and then stored
    /// back, or the change would be lost. Nothing happens before guild info has been set.
    /// </summary>
    public void SetRanking( uint Ranking )
    {
        if( null == m_GuildInfo )
            return ;
        PacketDataDef.MYGUILDINFO GuildInfo = m_GuildInfo.Value;
        GuildInfo.Ranking = Ranking;
        m_GuildInfo = GuildInfo;
    }

    /// <summary>
    /// Also copies the guild name, so GuildName always matches the latest info.
    /// </summary>
    public void SetGuildInfo( PacketDataDef.MYGUILDINFO InfoData )
    {
        m_GuildInfo = InfoData;
        m_GuildName = InfoData.GuildName;
    }

    public void SetGuildRecruitInfo( PacketDataDef.GUILD_RECRUITINFO Info )
    {
        m_GuildRecruitinfo = Info;
    }

    /// <summary>
    /// 기여도 정보 설정 + 서버시간 저장
    /// </summary>
    /// <param name="Info"></param>
    public void SetContribInfo(PacketDef.ANS_GUILDCONTRIBSTATE Info)
    {
        // This stamp becomes the starting point for the countdown in both SetContirbInfo
        // overloads.
        m_ContribInfo = Info;
        m_SystemTime = CSyncTimer.g_Instance.SystemTime;
    }

    /// <summary>
    /// Counts LeftResetTime down by the time since m_SystemTime, restamps the clock, then ORs Type
    /// into ContribState as a flag. The clock difference is divided by 1000 and the result is
    /// clamped at 0. For example, with LeftResetTime 600 and the clock 60000 past the stamp, 60 is
    /// subtracted and 540 remains; a difference of 700000 gives 700, which is above 600, so the
    /// result is 0.
    /// </summary>
    public void SetContirbInfo(UInt16 Type)
    {
        m_ContribInfo.LeftResetTime = (uint)((CSyncTimer.g_Instance.SystemTime - m_SystemTime) / 1000) > m_ContribInfo.LeftResetTime ? 0 : (uint)(m_ContribInfo.LeftResetTime - ((CSyncTimer.g_Instance.SystemTime - m_SystemTime) / 1000));
        m_SystemTime = CSyncTimer.g_Instance.SystemTime; 
        // ORing keeps flags that are already set, so passing the same Type twice has no further
        // effect.
        m_ContribInfo.ContribState |= Type;
    }

    /// <summary>
    /// Runs the same countdown as the overload above without touching ContribState. Once
    /// LeftResetTime is 0, neither the value nor the stamp changes.
    /// </summary>
    public void SetContirbInfo()
    {
        if (m_ContribInfo.LeftResetTime > 0)
        {
            m_ContribInfo.LeftResetTime = (uint)((CSyncTimer.g_Instance.SystemTime - m_SystemTime) / 1000) > m_ContribInfo.LeftResetTime ? 0 : (uint)(m_ContribInfo.LeftResetTime - ((CSyncTimer.g_Instance.SystemTime - m_SystemTime) / 1000));
            m_SystemTime = CSyncTimer.g_Instance.SystemTime;
        }
    }

    public void SetPosition(ushort iPosition)
    {
        m_Position = iPosition;
    }

    /// <summary>
    /// Uses the same copy, edit and store-back steps as SetRanking, and does nothing while no guild
    /// info is stored.
    /// </summary>
    public void SetNotice(string szNotice)
    {
        if (null == m_GuildInfo)
            return;

        PacketDataDef.MYGUILDINFO Info = m_GuildInfo.Value;
        Info.Notice = szNotice;
        m_GuildInfo = Info;
    }

    public bool IsGuildMater()
    {
        // True only when the player's own position is EGUILDMEMBER_MASTER.
        if(m_Position == (short)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches by name in the online list first, then the offline list, using ordinal string
    /// equality.
    /// </summary>
    public bool IsGuildMember( string szName )
    {
        for( int i=0; i<m_OnlineMemberList.Count; i++ )
        {
            if( szName == m_OnlineMemberList[i].szName )
            {
                return true;
            }
        }

        for( int i=0; i<m_OfflineMemberList.Count; i++ )
        {
            if( szName == m_OfflineMemberList[i].szName )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a copy of the first entry with the given character index, searching the online list
    /// first, or null when neither list has it.
    /// </summary>
    public PacketDataDef.GUILDMEMBER_INFO? GetGuildMemberInfo(ulong CharIdx)
    {
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (CharIdx == m_OnlineMemberList[i].Idx)
            {
                return m_OnlineMemberList[i];
            }
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (CharIdx == m_OfflineMemberList[i].Idx)
            {
                return m_OfflineMemberList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Runs the same search as GetGuildMemberInfo but returns only the name, or null when the index
    /// is not found.
    /// </summary>
    public string GetGuildMemberName(ulong CharIdx)
    {
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (CharIdx == m_OnlineMemberList[i].Idx)
            {
                return m_OnlineMemberList[i].szName;
            }
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (CharIdx == m_OfflineMemberList[i].Idx)
            {
                return m_OfflineMemberList[i].szName;
            }
        }

        return null;
    }

    /// <summary>
    /// Checks only the online list.
    /// </summary>
    public bool IsGuildMember_Online( string szName )
    {
        for( int i=0; i<m_OnlineMemberList.Count; i++ )
        {
            if( szName == m_OnlineMemberList[i].szName )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only the offline list.
    /// </summary>
    public bool IsGuildMember_OffLine( string szName )
    {
        for( int i=0; i<m_OfflineMemberList.Count; i++ )
        {
            if( szName == m_OfflineMemberList[i].szName )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reorders both lists and then ages the offline entries, so every edit that sorts also brings
    /// LastConnect values up to the current time.
    /// </summary>
    void SortMemberList()
    {
        m_OnlineMemberList.Sort( CompareGuildMember );
        m_OfflineMemberList.Sort( CompareGuildMember );

        UpdateOfflineTime();
    }

    /// <summary>
    /// Orders by Position ascending, then by CharLev descending. For example, a member with
    /// Position 1 comes before one with Position 2 whatever their levels, and between two members
    /// with the same Position the level 50 one comes before the level 30 one. Ties return 0, and
    /// List.Sort is not stable, so tied members have no fixed order.
    /// </summary>
    int CompareGuildMember( PacketDataDef.GUILDMEMBER_INFO rhs, PacketDataDef.GUILDMEMBER_INFO lhs )
    {
        if( rhs.Position < lhs.Position )
        {
            return -1;
        }
        if( rhs.Position > lhs.Position )
        {
            return 1;
        }

        if( rhs.CharLev > lhs.CharLev )
        {
            return -1;
        }
        if( rhs.CharLev < lhs.CharLev )
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// MemberNum is the expected total, and the lists are sorted only when the combined count
    /// equals it, so loading N members sorts just once. The first member added to empty lists
    /// restarts the offline clock. If the count never lands exactly on MemberNum, the lists stay in
    /// the order the members arrived.
    /// </summary>
    public void AddGUildMember( PacketDataDef.GUILDMEMBER_INFO MemberData, ushort MemberNum )
    {
        if( 0 == m_OnlineMemberList.Count + m_OfflineMemberList.Count )
            m_OfflineUpdateTime = Time.time;

        // A LastConnect of 0 means the member is online.
        if( 0 == MemberData.LastConnect )
        {
            m_OnlineMemberList.Add( MemberData );
        }
        else
        {
            m_OfflineMemberList.Add( MemberData );
        }

        if( m_OnlineMemberList.Count + m_OfflineMemberList.Count == MemberNum )
        {
            SortMemberList();
        }
    }

    /// <summary>
    /// Adds one member and sorts at once, without resetting the offline clock.
    /// </summary>
    public void AddGUildMember(PacketDataDef.GUILDMEMBER_INFO MemberData)
    {
        if (0 == MemberData.LastConnect)
        {
            m_OnlineMemberList.Add(MemberData);
        }
        else
        {
            m_OfflineMemberList.Add(MemberData);
        }

        SortMemberList();
    }


    /// <summary>
    /// Removes at most one matching entry from each list; an index that is in neither list is
    /// ignored.
    /// </summary>
    public void RemoveGuildMember( UInt64 CharacterIdx )
    {
        for( int i=0; i<m_OnlineMemberList.Count; i++ )
        {
            if( CharacterIdx == m_OnlineMemberList[i].Idx )
            {
                m_OnlineMemberList.Remove( m_OnlineMemberList[i] );
                break;
            }
        }

        for( int i=0; i<m_OfflineMemberList.Count; i++ )
        {
            if( CharacterIdx == m_OfflineMemberList[i].Idx )
            {
                m_OfflineMemberList.Remove( m_OfflineMemberList[i] );
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the member's entry and puts it in the online list when bLogIn is 1, otherwise in
    /// the offline list. The offline list is searched first, and the online list only if the index
    /// was not found there. LastConnect becomes 0 for online, or 1 for offline, after which
    /// UpdateOfflineTime keeps raising it. An unknown index changes nothing, but SortMemberList
    /// still runs.
    /// </summary>
    public void ChangeMemberState( UInt64 CharacterIdx, UInt16 Lev, UInt32 GearScore, byte bLogIn )
    {
        PacketDataDef.GUILDMEMBER_INFO GuildMemberInfo = new PacketDataDef.GUILDMEMBER_INFO();

        bool bFindResult = false;
        for( int i=0; i<m_OfflineMemberList.Count; i++ )
        {
            if( m_OfflineMemberList[i].Idx == CharacterIdx )
            {
                GuildMemberInfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                GuildMemberInfo.Position = m_OfflineMemberList[i].Position;
                GuildMemberInfo.Idx = m_OfflineMemberList[i].Idx;
                GuildMemberInfo.szName = m_OfflineMemberList[i].szName;
                GuildMemberInfo.Class = m_OfflineMemberList[i].Class;
                // A Lev of 0 keeps the stored level, and a GearScore of 0 below keeps the stored
                // score in the same way.
                if(0 < Lev )
                {
                    GuildMemberInfo.CharLev = Lev;
                }
                else
                {
                    GuildMemberInfo.CharLev = m_OfflineMemberList[i].CharLev;
                }
                
                GuildMemberInfo.Contrib = m_OfflineMemberList[i].Contrib;
                if( 0 < GearScore )
                {
                    GuildMemberInfo.GearScore = GearScore;
                }
                else
                {
                    GuildMemberInfo.GearScore = m_OfflineMemberList[i].GearScore;
                }
                GuildMemberInfo.Gender = m_OfflineMemberList[i].Gender;
                GuildMemberInfo.Race = m_OfflineMemberList[i].Race;

                bFindResult = true;
                // The loop breaks right after the removal, so the shifted indices are never read.
                m_OfflineMemberList.Remove( m_OfflineMemberList[i] );
                break;
            }
        }

        if( false == bFindResult )
        {
            for( int i=0; i<m_OnlineMemberList.Count; i++ )
            {
                if( m_OnlineMemberList[i].Idx == CharacterIdx )
                {
                    GuildMemberInfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                    GuildMemberInfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                    GuildMemberInfo.Position = m_OnlineMemberList[i].Position;
                    GuildMemberInfo.Idx = m_OnlineMemberList[i].Idx;
                    GuildMemberInfo.szName = m_OnlineMemberList[i].szName;
                    GuildMemberInfo.Class = m_OnlineMemberList[i].Class;
                    if(0 < Lev )
                    {
                        GuildMemberInfo.CharLev = Lev;
                    }
                    else
                    {
                        GuildMemberInfo.CharLev = m_OnlineMemberList[i].CharLev;
                    }
                    GuildMemberInfo.Contrib = m_OnlineMemberList[i].Contrib;
                    if( 0 < GearScore )
                    {
                        GuildMemberInfo.GearScore = GearScore;
                    }
                    else
                    {
                        GuildMemberInfo.GearScore = m_OnlineMemberList[i].GearScore;
                    }
                    GuildMemberInfo.Gender = m_OnlineMemberList[i].Gender;
                    GuildMemberInfo.Race = m_OnlineMemberList[i].Race;

                    bFindResult = true;
                    m_OnlineMemberList.Remove( m_OnlineMemberList[i] );
                    break;
                }
            }
        }

        if( bFindResult )
        {
            if( 1 == bLogIn )
            {
                GuildMemberInfo.LastConnect = 0;
                m_OnlineMemberList.Add( GuildMemberInfo );
            }
            else
            {
                GuildMemberInfo.LastConnect = 1;
                m_OfflineMemberList.Add( GuildMemberInfo );
            }
        }

        SortMemberList();
    }

    /// <summary>
    /// Adds AddContribPoint to the member's Contrib by building a new entry, replacing the old one,
    /// and sorting. An index that is in neither list is ignored, and no sort runs.
    /// </summary>
    public void AddContribPoint( UInt64 CharacterIdx, UInt32 AddContribPoint )
    {
        PacketDataDef.GUILDMEMBER_INFO GuildMemberInfo = new PacketDataDef.GUILDMEMBER_INFO();
        for( int i=0; i<m_OnlineMemberList.Count; i++ )
        {
            if( m_OnlineMemberList[i].Idx == CharacterIdx )
            {
                GuildMemberInfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                GuildMemberInfo.Position = m_OnlineMemberList[i].Position;
                GuildMemberInfo.Idx = m_OnlineMemberList[i].Idx;
                GuildMemberInfo.szName = m_OnlineMemberList[i].szName;
                GuildMemberInfo.Class = m_OnlineMemberList[i].Class;
                GuildMemberInfo.CharLev = m_OnlineMemberList[i].CharLev;
                GuildMemberInfo.Contrib = m_OnlineMemberList[i].Contrib + AddContribPoint;
                GuildMemberInfo.GearScore = m_OnlineMemberList[i].GearScore;
                GuildMemberInfo.Gender = m_OnlineMemberList[i].Gender;
                GuildMemberInfo.Race = m_OnlineMemberList[i].Race;

                m_OnlineMemberList.Remove( m_OnlineMemberList[i] );
                m_OnlineMemberList.Add( GuildMemberInfo );

                SortMemberList();
                return ;
            }
        }
        for( int i=0; i<m_OfflineMemberList.Count; i++ )
        {
            if( m_OfflineMemberList[i].Idx == CharacterIdx )
            {
                GuildMemberInfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                GuildMemberInfo.Position = m_OfflineMemberList[i].Position;
                GuildMemberInfo.Idx = m_OfflineMemberList[i].Idx;
                GuildMemberInfo.szName = m_OfflineMemberList[i].szName;
                GuildMemberInfo.Class = m_OfflineMemberList[i].Class;
                GuildMemberInfo.CharLev = m_OfflineMemberList[i].CharLev;
                GuildMemberInfo.Contrib = m_OfflineMemberList[i].Contrib + AddContribPoint;
                GuildMemberInfo.GearScore = m_OfflineMemberList[i].GearScore;
                GuildMemberInfo.Gender = m_OfflineMemberList[i].Gender;
                GuildMemberInfo.Race = m_OfflineMemberList[i].Race;

                // An offline member who gains contribution is moved to the online list with the
                // points added, and LastConnect is still copied into the entry as it was.
                m_OfflineMemberList.Remove( m_OfflineMemberList[i] );
                m_OnlineMemberList.Add( GuildMemberInfo );

                SortMemberList();
                return ;
            }
        }
    }

    /// <summary>
    /// Writes iPosition into the member's entry and keeps the entry in the list where it was found;
    /// only the first list that has the index changes. An index that is in neither list is ignored.
    /// </summary>
    public void ChangeGuildMemberPosition( UInt64 iCharacterIdx, UInt16 iPosition )
    {
        PacketDataDef.GUILDMEMBER_INFO GuildMemberInfo = new PacketDataDef.GUILDMEMBER_INFO();

        for( int i=0; i<m_OnlineMemberList.Count; i++ )
        {
            if( m_OnlineMemberList[i].Idx == iCharacterIdx )
            {
                GuildMemberInfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                GuildMemberInfo.Position = iPosition;
                GuildMemberInfo.Idx = m_OnlineMemberList[i].Idx;
                GuildMemberInfo.szName = m_OnlineMemberList[i].szName;
                GuildMemberInfo.Class = m_OnlineMemberList[i].Class;
                GuildMemberInfo.CharLev = m_OnlineMemberList[i].CharLev;
                GuildMemberInfo.Contrib = m_OnlineMemberList[i].Contrib;
                GuildMemberInfo.GearScore = m_OnlineMemberList[i].GearScore;
                GuildMemberInfo.Gender = m_OnlineMemberList[i].Gender;
                GuildMemberInfo.Race = m_OnlineMemberList[i].Race;

                m_OnlineMemberList.Remove( m_OnlineMemberList[i] );
                m_OnlineMemberList.Add( GuildMemberInfo );

                SortMemberList();
                return ;
            }
        }
        for( int i=0; i<m_OfflineMemberList.Count; i++ )
        {
            if( m_OfflineMemberList[i].Idx == iCharacterIdx )
            {
                GuildMemberInfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                GuildMemberInfo.Position = iPosition;
                GuildMemberInfo.Idx = m_OfflineMemberList[i].Idx;
                GuildMemberInfo.szName = m_OfflineMemberList[i].szName;
                GuildMemberInfo.Class = m_OfflineMemberList[i].Class;
                GuildMemberInfo.CharLev = m_OfflineMemberList[i].CharLev;
                GuildMemberInfo.Contrib = m_OfflineMemberList[i].Contrib;
                GuildMemberInfo.GearScore = m_OfflineMemberList[i].GearScore;
                GuildMemberInfo.Gender = m_OfflineMemberList[i].Gender;
                GuildMemberInfo.Race = m_OfflineMemberList[i].Race;

                m_OfflineMemberList.Remove( m_OfflineMemberList[i] );
                m_OfflineMemberList.Add( GuildMemberInfo );

                SortMemberList();
                return ;
            }
        }
    }

    /// <summary>
    /// Updates the player's own position first by comparing both ids with the hero's object index.
    /// The new-master check runs second, so if both ids are the hero's, the player ends up as
    /// master. List entries change only when both members are found: the old master is demoted
    /// before the new one is promoted.
    /// </summary>
    public void ChangeGuildMaster( UInt64 iOldGuildMatserId, UInt64 iNewGuildMatserId )
    {
        PacketDataDef.GUILDMEMBER_INFO? OldGuildMember = GetGuildMemberInfo( iOldGuildMatserId );
        PacketDataDef.GUILDMEMBER_INFO? NewGuildMember = GetGuildMemberInfo( iNewGuildMatserId );

        if( iOldGuildMatserId == Global.HERO.ObjectIdentity.m_Idx )
        {
            m_Position = (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL;
        }

        if( iNewGuildMatserId == Global.HERO.ObjectIdentity.m_Idx )
        {
            m_Position = (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER;
        }

        if( ( null != OldGuildMember ) && ( null != NewGuildMember ) )
        {
            ChangeGuildMemberPosition( iOldGuildMatserId, (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL );
            ChangeGuildMemberPosition( iNewGuildMatserId, (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER );
        }
    }
    #endregion


    #region private methods
    /// <summary>
    /// Adds AddExp to the stored guild Exp, carries the result into levels using the table as
    /// CalcGuildLev does, and stores a rebuilt MYGUILDINFO. Suppose Lev 5 has Exp 80, level 5 needs
    /// 100 and level 6 needs 150. Adding 50 gives 130; 100 is spent to reach level 6, and 30
    /// remains. With no level 6 entry, the increment is undone and Exp is set to the full 100.
    /// Guild info must be set, since Value is read at once.
    /// </summary>
    public void AddExp(UInt32 AddExp)
    {
        ushort LevInc = 0;
        UInt32 ChangeExp = m_GuildInfo.Value.Exp;

        if (0 < AddExp)
        {
            var Data = Global.DataMgr.GetGuildLev((ushort)(m_GuildInfo.Value.Lev + LevInc));

            if (Data != null)
            {
                ChangeExp += AddExp;

                while (ChangeExp >= Data.Value.Exp)
                {
                    ChangeExp -= Data.Value.Exp;
                    LevInc++;

                    var Local = Global.DataMgr.GetGuildLev((ushort)(m_GuildInfo.Value.Lev + LevInc));

                    if (Local == null)
                    {
                        --LevInc;
                        ChangeExp = Data.Value.Exp;
                        break;
                    }

                    Data = Local;
                }

                // Fields not assigned below keep their default values in the new struct.
                PacketDataDef.MYGUILDINFO GuildData = new PacketDataDef.MYGUILDINFO();
                GuildData.Ranking = m_GuildInfo.Value.Ranking;
                GuildData.Idx = m_GuildInfo.Value.Idx;
                GuildData.GuildName = m_GuildInfo.Value.GuildName;
                GuildData.Lev = (UInt16)(m_GuildInfo.Value.Lev + LevInc);
                GuildData.Exp = ChangeExp;
                GuildData.Notice = m_GuildInfo.Value.Notice;
                GuildData.IndunId = m_GuildInfo.Value.IndunId;
                GuildData.MemberCnt = m_GuildInfo.Value.MemberCnt;

                m_GuildInfo = GuildData;
            }
        }
    }

    /// <summary>
    /// True when either list holds any member; this does not depend on IsGuild.
    /// </summary>
    public bool IsMember()
    {
        return ( ( 0 < (m_OnlineMemberList.Count + m_OfflineMemberList.Count ) ) ? true : false ) ;
    }
    #endregion

    #region offlinetime
    /// <summary>
    /// The Time.time of the last aging pass. UpdateOfflineTime adds the seconds since this value to
    /// every offline entry.
    /// </summary>
    float m_OfflineUpdateTime;

    /// <summary>
    /// Adds the elapsed seconds to each offline LastConnect and then restarts the clock. Each entry
    /// is a struct, so it is copied, changed, and written back through the indexer. The cast to
    /// uint drops the fraction, so after 2.7 seconds each entry grows by 2.
    /// </summary>
    public void UpdateOfflineTime()
    {
        for (int i = 0; i < m_OfflineMemberList.Count; ++i)
        {
            PacketDataDef.GUILDMEMBER_INFO GuildData = m_OfflineMemberList[i];
            GuildData.LastConnect = m_OfflineMemberList[i].LastConnect + (uint)(Time.time - m_OfflineUpdateTime);
            m_OfflineMemberList[i] = GuildData;
        }

        m_OfflineUpdateTime = Time.time;
    }
    #endregion

}
