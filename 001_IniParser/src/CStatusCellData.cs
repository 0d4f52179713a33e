/*
 * One status line: its type, a float value and display text; Index fixed at 0.
 */
using PacketDataDef;
using System;
 
public class CStatusCellData : IReuseCellData
{

    public ESTATUS_TYPE m_Type;
    public float        m_Status;
    public string       m_Text;
 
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
}
