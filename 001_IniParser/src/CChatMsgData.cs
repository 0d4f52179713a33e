/*
 * Holds one chat message, its display text, a selection flag, a start flag and an end number, all
 * starting false or zero; Index is always 0.
 */
using UnityEngine;
using System;

 
public class CChatMsgData : IReuseCellData
{
    public SChatData    m_ChatData;
    public string       m_CellText;
    
    public bool         m_bSelectCell       = false;
    public bool         m_bCellStart        = false; 
    public int          m_CellEndNo         = 0;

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
