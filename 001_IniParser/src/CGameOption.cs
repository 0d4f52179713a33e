/*
 * Stores one per-server option, AutoBattlePotionPercent, in a binary file named at construction,
 * and defaults it to 0.5 when that file is missing.
 */
using UnityEngine;

public class CGameOption
{
    string m_FileName;
    public float AutoBattlePotionPercent;

    public CGameOption( string FileName)
    {
        m_FileName = FileName;
    }

    public void SetDefault()
    {
        AutoBattlePotionPercent = 0.5f;
    }

    public void LoadData()
    {
        string strFileName = Util.CFilePath.GetApplicationPathForFile(m_FileName);

    
        if (System.IO.File.Exists(strFileName))
        {
            using (System.IO.FileStream fs = System.IO.File.OpenRead(strFileName))
            {
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs))
                {
                    // The file holds a single 4-byte float, the same layout that SaveData writes.
                    AutoBattlePotionPercent = reader.ReadSingle();
                }
            }
        }
        else
        {
            AutoBattlePotionPercent = 0.5f;      
        }
    }

    public void SaveData()
    {
        string strFileName = Util.CFilePath.GetApplicationPathForFile(m_FileName);
        // FileMode.Create truncates any existing file, so each save replaces the whole file.
        using (System.IO.FileStream fs = new System.IO.FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs))
            {
                writer.Write(AutoBattlePotionPercent);
            }
        }
    }
}
