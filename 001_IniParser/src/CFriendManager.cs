/*
 * Keeps the player's friend list in memory and a block list that persists to BlockList.txt in the
 * application path. Init clears both lists and reloads the blocks from that file. Friends arrive
 * as packets through InsertFriend, DeleteFriend and SynFriendInfo and are matched by Idx, while
 * blocked users are matched by name. WriteBlockList rewrites the file from memory with one
 * "Race,Class,Name" line per entry, and LoadBlockList reads that same layout back.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using PacketDef;
using PacketDataDef;
using Util;

public class CFriendManager 
{
    public struct sBLockInfo
    {
        public ushort Race;
        public ushort Class;
        public string szName;
    }

    /// <summary>
    /// Reused by WriteBlockList for every line and cleared before each format.
    /// </summary>
    StringBuilder SB = new StringBuilder();
    List<PacketDataDef.FRIEND_INFO> m_FriendList = new List<PacketDataDef.FRIEND_INFO>();
    List<sBLockInfo> m_BlockList = new List<sBLockInfo>();

    public CFriendManager()
    {
    }

    public List<PacketDataDef.FRIEND_INFO> FriendList
    {
        get { return m_FriendList; }
    }

    public List<CFriendManager.sBLockInfo> BlockList
    {
        get { return m_BlockList; }
    }

	public void Init()
	{
        Clear();
	}

    void Clear()
    {
        m_FriendList.Clear();
        m_BlockList.Clear();

        // Reloading after the clear means Init restores the blocks saved on disk rather than
        // leaving the list empty.
        LoadBlockList();
    }

    public void LoadBlockList()
    {
        m_BlockList.Clear();

        string strFileName = CFilePath.GetApplicationPathForFile("BlockList.txt");
        if (File.Exists(strFileName))
        {
            using (FileStream fs = File.OpenRead(strFileName))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    // Example: "3,7,Bob" gives Race 3 (before the first comma), Class 7 (between
                    // the first two commas) and the name "Bob". Everything after the second comma
                    // is the name, commas included. A line with fewer than two commas or
                    // non-numeric fields makes Substring or ushort.Parse throw.
                    string line = reader.ReadLine();
                    Char delimiter = ',';
                    while (line != null)
                    {
                        sBLockInfo Info = new sBLockInfo();
                        int Index = line.IndexOf(delimiter, 0);
                        Info.Race = ushort.Parse(line.Substring(0, Index));
                        int Index2 = line.IndexOf(delimiter, Index + 1);
                        Info.Class = ushort.Parse(line.Substring(Index + 1, Index2 - Index - 1));
                        Info.szName = line.Substring(Index2 + 1, line.Length - 1 - Index2);
                        m_BlockList.Add(Info);
                        line = reader.ReadLine();
                    }
                }
            }
        }
    }

    public void WriteBlockList()
    {
        string strFileName = CFilePath.GetApplicationPathForFile("BlockList.txt");
        if (File.Exists(strFileName))
            File.Delete(strFileName);

        // The old file is already deleted, so an empty list leaves no file and the next load
        // yields no blocks.
        if (1 > m_BlockList.Count)
            return;

        using (FileStream fs = File.OpenWrite(strFileName))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                for (int i = 0; i < m_BlockList.Count; ++i)
                {
                    SB.Clear();
                    // The field order must match LoadBlockList's parsing: race, then class, then
                    // the name last.
                    SB.AppendFormat("{0},{1},{2}", m_BlockList[i].Race, m_BlockList[i].Class, m_BlockList[i].szName);
                    string line = SB.ToString();
                    writer.WriteLine(line);
                }
            }
        }
    }

    public void DeleteBlockList()
    {
        string strFileName = CFilePath.GetApplicationPathForFile("BlockList.txt");
        if (File.Exists(strFileName))
            File.Delete(strFileName);
    }

    public PacketDataDef.FRIEND_INFO GetFriend(int i)
    {
        return m_FriendList[i];
    }

    public void InsertFriend(PacketDataDef.FRIEND_INFO FriendData)
    {
        // Removing any entry with the same Idx first keeps one entry per friend, and a re-inserted
        // friend moves to the end.
        DeleteFriend(FriendData.Idx);
        m_FriendList.Add(FriendData);       
    }

    public void DeleteFriend(ulong FriendIdx)
    {
        for (var i = 0; i < m_FriendList.Count; ++i)
        {
            if (FriendIdx == m_FriendList[i].Idx)
            {
                m_FriendList.Remove(m_FriendList[i]);
                break;
            }
        }
    }

    public CFriendManager.sBLockInfo GetBlock(int i)
    {
        return m_BlockList[i];
    }

    /// <summary>
    /// Names already present are ignored. The parameter order is Class then Race, unlike the file's
    /// Race, Class order.
    /// </summary>
    public void InsertBlock(ushort Class, ushort Race, string szName)
    {
        for (var i = 0; i < m_BlockList.Count; ++i)
        {
            if (m_BlockList[i].szName == szName)
                return;
        }

        sBLockInfo sBlockInfo = new sBLockInfo();
        sBlockInfo.Class = Class;
        sBlockInfo.Race = Race;
        sBlockInfo.szName = szName;
        m_BlockList.Add(sBlockInfo);
    }

    public void DeleteBlock(string szName)
    {
        for (var i = 0; i < m_BlockList.Count; ++i)
        {
            if (m_BlockList[i].szName == szName)
            {
                m_BlockList.Remove(m_BlockList[i]);
                break;
            }
        }
    }

    public void SynFriendInfo(PacketDef.SYN_FRIENDINFO SynData)
    {
        for (var i = 0; i < m_FriendList.Count; ++i)
        {
            if (SynData.CharacterIdx == m_FriendList[i].Idx)
            {
                // The element is copied out, changed and stored back at index i, so the list holds
                // the new level, gear score and connection state.
                PacketDataDef.FRIEND_INFO FriendInfo = m_FriendList[i];
                FriendInfo.Lev = SynData.Lev;
                FriendInfo.GearScore = SynData.GearScore;
                FriendInfo.bConnect = SynData.bConnect;
                m_FriendList[i] = FriendInfo;
                break;
            }
        }
    }

    public bool IsFriend(ulong Idx)
    {
        for (var i = 0; i < m_FriendList.Count; ++i)
        {
            if (m_FriendList[i].Idx == Idx)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsFriendMax()
    {
        // The list counts as full at 50 or more friends.
        if (50 > m_FriendList.Count)
            return false;

        return true;
    }

    public bool IsBlockUser(string szName)
    {
        for (var i = 0; i < m_BlockList.Count; ++i)
        {
            if (m_BlockList[i].szName == szName)
            {
                return true;
            }
        }

        return false;
    }
}
