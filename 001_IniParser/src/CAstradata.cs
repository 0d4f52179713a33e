/*
 * Holds an optional booty definition and a CAstraWindow; Index is always 0.
 */
using System;

 
public class CAstradata : IReuseCellData
{
  
  public SBootyDEF?  m_BootyDef;

  public CAstraWindow m_Win;
 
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
