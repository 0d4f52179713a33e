/*
 * Holds one friend entry: id, race, class, level, gear score, state, connection and gender bytes,
 * the name, and the messenger list type; Index always returns 0 and ignores writes.
 */
using UnityEngine;
using System;

 
public class CFriendListData : IReuseCellData
{
    public ulong    m_Idx;
    public ushort   m_Race;
    public ushort   m_Class;
    public ushort   m_Lev;
    public uint     m_GearsCore;
    public byte     m_State;
    public byte m_bConnect;
    public byte m_Gender;
    public string   m_CharName;

    
    public CMessengerWindow.ELIST_TYPE m_MessListType;        // 현재 타입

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
