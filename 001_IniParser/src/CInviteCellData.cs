/*
 * Holds one invite candidate: id, name, level, class, race, gear, gender and whether invited, all
 * zero or false by default; Index always reads 0 and ignores writes.
 */
using UnityEngine;
using System;

 
public class CInviteCellData :IReuseCellData
{

    public ulong    m_Idx       = 0;
    public string   m_Name;
    public ushort   m_Level     = 0;
    public ushort   m_Class     = 0;
    public ushort   m_Race      = 0;
    public uint     m_Gear      = 0;
    public byte     m_Gender    = 0;
    public bool     m_bInvite   = false;

    #region IReuseCellData member

    public int Index
    {
        get
        {
            return 0;
        }

        set
        {

        }
    }

    #endregion
}
