/*
 * One mail list row: mail id, sender name, title, type and a read byte, with Index stored in
 * m_Idx.
 */
using UnityEngine;
using PacketDataDef;
using System;
 
public class CMailData : IReuseCellData
{
    int         m_Idx;
    public long m_MailIdx;
    public string m_szSenderName;
    public string m_szTitle;
    public ushort m_Type;
    public byte m_bRead;
              
   
  public int Index
  {
   
    get
    {
        return m_Idx;
    }

    set
    {
        m_Idx = value;
    }
  }
}
