/*
 * Sends each purchase step to the handler for the store in Global.GameMgr.m_StoreType.
 * CIAPManager.Create builds one CIAPGoogle or CIAPOne. ReqPaymentPayload remembers the sku and
 * asks the server for a payload, AnsPaymentPayload passes that payload and the sku to the store
 * handler, and AnsPaymentPurchaseProduct consumes the purchase and shows the result. CIAPGoogle
 * parses each store reply, a JSON string, into SPurchase and branches on its Response code:
 * success forwards the token, order id and payload to the server, while other codes cancel the
 * payload on the server and show a message box. Several steps return at once while the CASH net
 * lock is set.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Owns one GoogleIAP component on its own GameObject. Every request goes through m_Google, so the
/// methods other than PaymentRestore assume Init has already run.
/// </summary>
public class CIAPGoogle
{
    private GoogleIAP m_Google;
    /// <summary>
    /// Creates the component and starts store setup with the locale, the store type and the
    /// caller's idx and val. The callback goes straight to RequestlAPInit, so its argument is
    /// whatever that call reports.
    /// </summary>
    public void Init(int idx, string val, Action<string> callback)
    {
        m_Google = ( new GameObject("GoogleIAP") ).AddComponent<GoogleIAP>();
        m_Google.RequestlAPInit(GlobalValue.Loacle, Global.GameMgr.m_StoreType, idx, val, callback);
    }

    /// <summary>
    /// Setting m_Google to null after destroying it makes a second call do nothing.
    /// </summary>
    public void Destory()
    {
        if (m_Google != null)
        {
            GameObject.Destroy(m_Google);
            m_Google = null;
        }
    }

    /// <summary>
    /// Starts the store purchase for sku with the payload the server sent; all further work happens
    /// in the reply callback. An empty reply is only logged, and the waiting window is left as it
    /// is.
    /// </summary>
    public void AnsPaymentPayload(string sku, string payload)
    {
        m_Google.RequestlAPBuy(sku, payload, (string json) =>
        {
            if (string.IsNullOrEmpty(json))
            {
                Debug.Log("RequestlAPBuy json == null");
                return;
            }
            else
            {
                // Response is cast to EIABHELPER_ERROR to choose the branch. A code that matches
                // no case goes to default, and its number is put into the message through {0}.
                SPurchase PurchaseData = new SPurchase(json);
                switch ((EIABHELPER_ERROR)PurchaseData.Response)
                {
                    case EIABHELPER_ERROR.OK:

                        // Play is called before the server request, and nothing in this callback
                        // stops it.
                        Global.WindowMgr.WaitingWindow.Play(true, true);
                        // A missing order id is sent as string.Empty, never as null, so the
                        // request always carries a string in that position.
                        if (string.IsNullOrEmpty(PurchaseData.OrderId))
                        {
                            Global.NetworkMgr.ReqPaymentPurchaseProduct(sku, PurchaseData.Token, string.Empty, PurchaseData.Payload);
                        }
                        else
                        {
                            Global.NetworkMgr.ReqPaymentPurchaseProduct(sku, PurchaseData.Token, PurchaseData.OrderId, PurchaseData.Payload);
                        }
                        break;
                    // A user cancel first tells the server to drop the payload, then shows a
                    // YES_NO box. YES opens the restore page of the game options, but only if the
                    // hero menu window is active.
                    case EIABHELPER_ERROR.IABHELPER_USER_CANCELLED:

                        Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12068), EMSG_BOX_STYLE.YES_NO, null, (bool bResult) =>
                        {
                            if (bResult)
                            {
                                //이전 구매정보 복구 화면 처리
                                CHeroMenuWindow _HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                                if (_HeroMenu != null)
                                {
                                    _HeroMenu.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
                                }
                            }
                        } );
                        
                        break;
                    // Items that are already owned or unavailable both cancel the payload and show
                    // an OK box with no follow-up action.
                    case EIABHELPER_ERROR.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED:

                        Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12062), EMSG_BOX_STYLE.OK ,null ,null ); // 구매한 아이템 입니다.

                        break;
                    case EIABHELPER_ERROR.ITEM_UNAVAILABLE:

                        Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12061), EMSG_BOX_STYLE.OK, null, null);  // 구매에 실패 했습니다.계정을 확인하시고 다시 시도해 주세요.
                        break;
                    // Any other response also cancels the payload. YES on the box opens the web
                    // notice window with interface texts 791 and 12064.
                    default:
                        string strMessage = string.Format(Global.DataMgr.GetInterFaceText(12063), PurchaseData.Response); // 구매에 실패했습니다. - 오류코드::{0}
                        Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                        Global.WindowMgr.CreateMsgBox( strMessage, EMSG_BOX_STYLE.YES_NO, null, ( bool bResult ) =>
                        {
                            if( bResult == true )	// 고객센터
                            {
                                CWebNoticeWindow	pWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>( EWINDOW_ID.WebNoticeWindow );
                                if ( pWindow != null ) 
                                    pWindow.Init( EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText( 791 ) , Global.DataMgr.GetInterFaceText( 12064 ) );
                            }
                        } );
                        break;
                }
            }
        });
    }

    /// <summary>
    /// Shows the waiting window, asks the store to consume, and calls Stop(0) once the reply
    /// arrives, whatever its code. Only an OK reply shows a box: text 12067 when ConsumeError is
    /// true, 12060 otherwise. Any other code closes the window without a message.
    /// </summary>
    public void AnsPaymentPurchaseProduct(bool ConsumeError)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        m_Google.RequestlAPConsume((string json) =>
        {
            SPurchase aPurchase = new SPurchase(json);
            if (aPurchase.Response == (int)EIABHELPER_ERROR.OK)
            {
                if (ConsumeError == true)
                {
                    // 충전에 실패했습니다. 계정을 확인하시고 다시 시도해 주세요. ---- 
                    // 인앱 구입(상품 구입)은 정문적으로 구입후 소비처리,, 실제 보상받는 루틴은 서버가 검증후 보상,
                    // 구입완료는 보상이 아님...  아이템이나 게임머니등 상품에 대해서는 보상에 대한 검증해야함.
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.OK, null, null);     // 계정 정리
                }
                else
                {
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12060), EMSG_BOX_STYLE.OK, null, null);   // 구매가 완료되었습니다
                }
            }

            Global.WindowMgr.WaitingWindow.Stop( 0 );
        });
    }

    /// <summary>
    /// Returns early if there is no component or the CASH lock is set. A restore reply is sent to
    /// the server as if it were a new purchase, using the sku taken from the reply rather than a
    /// remembered one. An empty reply shows text 12067.
    /// </summary>
    public void PaymentRestore()
    {
        if( m_Google == null )
        {
            Debug.LogWarning( "IAP == null" );
            return;
        }

        if( Global.NetworkMgr.IsNetLock( ENET_LOCK.CASH ) )
            return;

        m_Google.RequestlAPRestore( ( string json ) =>
        {
            if( string.IsNullOrEmpty( json ) )
            {
                // 계정 정리
                // 충전에 실패했습니다. 계정을 확인하시고 다시 시도해 주세요.
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.OK, null, null);
            }
            else
            {
                SPurchase PurchaseData = new SPurchase( json );
                if( string.IsNullOrEmpty( PurchaseData.OrderId ) )
                {
                    Global.NetworkMgr.ReqPaymentPurchaseProduct( PurchaseData.Sku, PurchaseData.Token, string.Empty, PurchaseData.Payload );
                }
                else
                {
                    Global.NetworkMgr.ReqPaymentPurchaseProduct( PurchaseData.Sku, PurchaseData.Token, PurchaseData.OrderId, PurchaseData.Payload );
                }
            }
        } );
    }
}

/// <summary>
/// Holds at most one handler for each store type, plus the sku of the current purchase. m_szSku is
/// written by ReqPaymentPayload, read by AnsPaymentPayload, and cleared only by ReSetSku.
/// </summary>
public class CIAPManager
{
    private CIAPGoogle m_Google;
    private CIAPOne m_One;

    private string m_szSku = string.Empty;

    /// <summary>
    /// An empty val logs an error and builds nothing. If the current store already has a handler,
    /// setup is skipped and the callback is invoked with "0" at once. In the ONESTORE case the
    /// callback is not passed to CIAPOne.Init, and any locale other than Korea, ENG or JPN logs an
    /// error.
    /// </summary>
    public void Create(int idx, string val, Action<string> callback)
    {
        if (string.IsNullOrEmpty(val))
        {
            Debug.LogError("val is null or empty");
            return;
        }

        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                if (m_Google != null)
                {
                    if( callback != null )
                        callback.Invoke("0");
                    return;
                }

                m_Google = new CIAPGoogle();
                m_Google.Init(idx, val, callback);
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (GlobalValue.Loacle)
                {
                    case ELOCALE.Korea:
                    case ELOCALE.ENG:
                    case ELOCALE.JPN:
                        if (m_One != null)
                        {
                            if( callback != null )
                                callback.Invoke("0");
                            return;
                        }

                        m_One = new CIAPOne();
                        m_One.Init(idx, val);
                        break;
                    default:
                        Debug.LogError("StoreType: One -> Locale : " + GlobalValue.Loacle);
                        return;
                }
                
                break;
            default:
                Debug.LogError("Out of Range create iap");
                return;
        }
    }

    /// <summary>
    /// Tears down both handlers whatever the current store type is. Setting each to null lets a
    /// later Create build a new one.
    /// </summary>
    public void Destory()
    {
        if (m_Google != null)
        {
            m_Google.Destory();
            m_Google = null;
        } 
        if (m_One != null)
        {
            m_One.Destory();
            m_One = null;
        }
    }


    /// <summary>
    /// The sku is stored before any store check, so it stays set even when no request goes out.
    /// Inside both store cases, every path that does not send the request stops the waiting window.
    /// The CASH-lock return and a store type that is neither case do not touch the window.
    /// </summary>
    public  void ReqPaymentPayload(string sku, UInt16 SeverProductID)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        m_szSku = sku;

        switch( Global.GameMgr.m_StoreType )
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                switch (GlobalValue.Loacle)
                {
                    case ELOCALE.Korea:
                    case ELOCALE.ENG:
                    case ELOCALE.JPN:
                        if (m_Google == null)
                        {
                            Debug.LogWarning("m_Google == null");
                            Global.WindowMgr.WaitingWindow.Stop(0.0f);
                        }
                        else
                            Global.NetworkMgr.ReqPaymentPayload(SeverProductID);
                        break;
                    default:
                        Debug.LogError("Out of Range... Locale");
                        Global.WindowMgr.WaitingWindow.Stop(0.0f);
                        break;
                }
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (GlobalValue.Loacle)
                {
                    case ELOCALE.Korea:
                    case ELOCALE.ENG:
                    case ELOCALE.JPN:
                        if (m_One == null)
                        {
                            Debug.LogWarning("m_One == null");
                            Global.WindowMgr.WaitingWindow.Stop(0.0f);
                        }
                        else
                        {
                            //콜백없이 진행(서버에 정상적인 트랜잭션인지 질의).
                            if (m_One.CheckRestoreIAP(m_szSku))
                                Global.NetworkMgr.ReqPaymentPayload(SeverProductID);
                            else
                                Global.WindowMgr.WaitingWindow.Stop(0.0f);
                            
                        }

                        break;
                    default:
                        Global.WindowMgr.WaitingWindow.Stop(0.0f);
                        Debug.LogError("Out of Range... Locale");
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Passes on the sku remembered by ReqPaymentPayload, not anything from the server answer.
    /// Create must already have built the handler for the current store type, because m_Google or
    /// m_One is called directly.
    /// </summary>
    public  void AnsPaymentPayload(UInt16 ServerProductID, string payload)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        switch( Global.GameMgr.m_StoreType )
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                m_Google.AnsPaymentPayload(m_szSku, payload);
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                m_One.AnsPaymentPayload(m_szSku, payload);
                break;
        }
    }

    /// <summary>
    /// Unlike the payload steps, this one does not check the CASH lock. A missing handler logs a
    /// warning and returns.
    /// </summary>
    public void AnsPaymentPurchaseProduct( bool ConsumeError )
    {
        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                if (m_Google == null)
                {
                    Debug.LogWarning("Google == null");
                    return;
                }
                m_Google.AnsPaymentPurchaseProduct(ConsumeError);
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                if (m_One == null)
                {
                    Debug.LogWarning("One == null");
                    return;
                }
                m_One.AnsPaymentPurchaseProduct(ConsumeError);
                break;
            default:
                Debug.LogError("Out of Range");
                return;
        }
    }

    /// <summary>
    /// A missing handler or an unknown store type is logged, and no restore is attempted.
    /// </summary>
    public void PaymentRestore()
    {
        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                if (m_Google == null)
                {
                    Debug.LogWarning("m_Google == null");
                    return;
                }

                m_Google.PaymentRestore();
                break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                if (m_One == null)
                {
                    Debug.LogWarning("m_One == null");
                    return;
                }

                m_One.PaymentRestore();
                break;
            default:
                Debug.LogError("Out of Range storetype");
                return;
        }
    }

    /// <summary>
    /// After this, an AnsPaymentPayload call would pass an empty sku to the store handler.
    /// </summary>
    public void ReSetSku()
    {
        m_szSku = string.Empty;
    }
}
