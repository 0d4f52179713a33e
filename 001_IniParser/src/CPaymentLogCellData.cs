/*
 * Carries one payment log entry and the game option window; Index is always 0.
 */
using UnityEngine;
using PacketDataDef;
using System;

 
public class CPaymentLogCellData : IReuseCellData
{                 
    public PacketDataDef.PAYMENTLOG m_PaymentLog;
    public CGameOptionWindow m_Win;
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
