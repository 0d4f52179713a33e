/*
 * Groups the in-app billing entry points (init, buy by product code, payment and message display).
 * Buy only places the product code into a local parameter list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CBillingManager
{
    public CBillingManager()
    {

    }

    #region Naver In-App Billing

    private void NaverBilling_ShowMessage(string message)
    {
    }

    public void NaverBilling_Init()
    {
    }

    public void NaverBilling_Buy(string productCode)
    {
        List<string> params_ = new List<string>();
        params_.Add(productCode);
    }

    private void NaverBilling_Payment(string productCode)
    {
    }
	
    #endregion

}
