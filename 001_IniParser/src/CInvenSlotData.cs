/*
 * Describes one inventory slot by position and slot type, with the inventory window; Index uses
 * m_Idx.
 */
using System;
 
public class CInvenSlotData : IReuseCellData
{
  /// <summary>
  /// Enable, Lock and Disable take 0 to 2 implicitly, so Free = 3 and Default = 4 continue the
  /// sequence.
  /// </summary>
  public enum ESlotType
  {
    Enable,
    Lock,
    Disable,
    Free = 3,
    Default = 4,
  }

  int             m_Idx;
  public ushort   m_ItemSlotPos;
  public ESlotType  m_SlotType;

  public CInventoryWindow m_Win;
 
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
