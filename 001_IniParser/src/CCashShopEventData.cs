/*
 * Keeps one dated record per cash shop event category and persists all records as fixed-size
 * binary blocks in an application file. LoadData fills the map from that file. SaveData stamps a
 * category with today's local date and rewrites the whole file. IsTodayNotOpen reports whether a
 * category is stamped with today's date and drops stale stamps from memory. Reset deletes the file
 * and empties the map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class CCashShopEventData
{
    /// <summary>
    /// One record as stored on disk: the category key, an index and the calendar date when it was
    /// saved.
    /// </summary>
    struct SCashShopEventInfo
    {
        public ushort Category;
        public uint Idx;
        public ushort Year;
        public ushort Month;
        public ushort Day;
    }

    private string m_FileName;
    Dictionary<ushort, SCashShopEventInfo> m_EventDataDic = new Dictionary<ushort, SCashShopEventInfo>();

    public CCashShopEventData(string FileName)
    {
        m_FileName = FileName;
        if(m_EventDataDic == null)
            m_EventDataDic = new Dictionary<ushort, SCashShopEventInfo>();

        Clear();
    }

    public void Clear()
    {
        if (m_EventDataDic != null)
            m_EventDataDic.Clear();
    }

    public void Reset()
    {
        // Deletes the file before clearing memory, so a later LoadData starts from nothing.
        System.IO.File.Delete(Util.CFilePath.GetApplicationPathForFile(m_FileName));

        Clear();
    }

    public void LoadData()
    {
        string PathFile = Util.CFilePath.GetApplicationPathForFile(m_FileName);
        if (System.IO.File.Exists(PathFile) == true)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(PathFile);
            // Each record is 2 + 4 + 2*3 = 12 bytes: Category, Idx, Year, Month, Day, in the same
            // order Save writes them.
            int block = sizeof(ushort) + sizeof(uint) + sizeof(ushort) * 3;

            int index = 0;
            while (index < bytes.Length)
            {
                SCashShopEventInfo info = new SCashShopEventInfo();
                info.Category = BitConverter.ToUInt16(bytes, index);
                info.Idx = BitConverter.ToUInt32(bytes, index + sizeof(ushort));
                info.Year = BitConverter.ToUInt16(bytes, index + sizeof(ushort) + sizeof(uint));
                info.Month = BitConverter.ToUInt16(bytes, index + sizeof(ushort) + sizeof(uint) + sizeof(ushort));
                info.Day = BitConverter.ToUInt16(bytes, index + sizeof(ushort) + sizeof(uint) + sizeof(ushort) + sizeof(ushort));
                // Keyed by Category, so the file is expected to hold one block per category.
                m_EventDataDic.Add(info.Category, info);
                index += block;
            }
        }
    }

    /// <summary>
    /// Replaces any earlier record for the category, dates it with DateTime.Now, then writes every
    /// record back to the file.
    /// </summary>
    public void SaveData(uint Idx, ushort Category)
    {
        if (m_EventDataDic.ContainsKey(Category))
            m_EventDataDic.Remove(Category);

        SCashShopEventInfo info = new SCashShopEventInfo();
        info.Category = Category;
        info.Idx = Idx;
        info.Year = (ushort)DateTime.Now.Year;
        info.Month = (ushort)DateTime.Now.Month;
        info.Day = (ushort)DateTime.Now.Day;

        m_EventDataDic.Add(info.Category, info);

        Save();
    }

    private void Save()
    {
        string PathFile = Util.CFilePath.GetApplicationPathForFile(m_FileName);

        // FileMode.Create truncates an existing file, so after each save the file mirrors the map
        // exactly.
        using (FileStream fs = new FileStream(PathFile, System.IO.FileMode.Create, FileAccess.Write))
        {
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                Dictionary<ushort, SCashShopEventInfo>.Enumerator iter = m_EventDataDic.GetEnumerator();
                while (iter.MoveNext())
                {
                    writer.Write(iter.Current.Value.Category);
                    writer.Write(iter.Current.Value.Idx);
                    writer.Write(iter.Current.Value.Year);
                    writer.Write(iter.Current.Value.Month);
                    writer.Write(iter.Current.Value.Day);
                }
            }
        }
    }

    /// <summary>
    /// True only when the category has a record dated today. A record from another day is removed
    /// from memory only, and the file keeps it until the next Save.
    /// </summary>
    public bool IsTodayNotOpen(ushort Category)
    {
        if (!m_EventDataDic.ContainsKey(Category))
            return false;

        if (m_EventDataDic[Category].Year != DateTime.Now.Year ||
            m_EventDataDic[Category].Month != DateTime.Now.Month ||
            m_EventDataDic[Category].Day != DateTime.Now.Day)
        {
            m_EventDataDic.Remove(Category);
            return false;
        }

        return true;
    }
}
