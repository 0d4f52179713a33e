/*
 * Runs in-app purchases through a OneStoreIapManager component and keeps a pending-purchase record
 * in a CPayLoader file, so an interrupted purchase can be replayed. Init must run before any other
 * call. AnsPaymentPayload saves a record keyed by the payload and asks the store to buy. On a
 * failed answer it cancels on the server and drops the record; on success it stores the store's
 * txid and signature and sends them to the server. AnsPaymentPurchaseProduct finishes by deleting
 * the record named by m_SelectPayload, which both AnsPaymentPayload and PaymentRestore set before
 * their server requests. CheckRestoreIAP and PaymentRestore reload the file to find records left
 * by an earlier purchase.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Util;
using SimpleJSON;

public class CIAPOne
{
  OneStoreIapManager m_One;

  CPayLoader m_Payloader;
  /// <summary>
  /// Payload of the purchase now in progress; AnsPaymentPurchaseProduct removes the record stored
  /// under this key.
  /// </summary>
  string m_SelectPayload;

  // 생성자
  public CIAPOne()
  {
  }

  public void Init(int idx, string val)
  {
    m_One = (new GameObject("OneStoreIapManager")).AddComponent<OneStoreIapManager>();
    m_One.RequestlAPInit(GlobalValue.Loacle, Global.GameMgr.m_StoreType, idx, val);
    // Each change to the records in this class is followed by Save, so the file keeps the pending
    // purchase if the app stops midway.
    m_Payloader = new CPayLoader("loader.txt");
  }

  public void Destory()
  {
    if (m_One != null)
    {
      UnityEngine.Object.Destroy(m_One);
      m_One = null;
      m_Payloader = null;
    }
  }

  public bool CheckRestoreIAP(string productId)
  {
    // Reloads so that records saved by an earlier session are seen.
    m_Payloader.Load();

    if (m_Payloader.IsPayload() == true)
    {
      // A pending record for this same product blocks a new purchase: it returns false after
      // offering to open the restore option. It returns true when there is no record or the record
      // is for another product.
      if (m_Payloader.IsProductId(productId) == true)
      {
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12068), EMSG_BOX_STYLE.YES_NO, null,
        (bool bResult) =>
        {
          if (bResult == true)
          {
            CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (win != null)
            {
              win.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
            }
          }
        });

        return false;
      }
      else
      {
        return true;
      }
    }
    else
    {
      return true;
    }
  }

  public void AnsPaymentPayload(string purchaseId, string payload)
  {
    // The record is saved before the store request, so a purchase cut off midway still leaves it
    // for PaymentRestore.
    m_Payloader.CreatePayload(payload, purchaseId);
    m_Payloader.Save();

    m_SelectPayload = payload;

    m_One.RequestlAPBuy(purchaseId, payload,
      (string json) =>
      {
        // With an empty answer the record stays on file and nothing is sent to the server.
        if ((json == null) || (json == string.Empty))
        {
          Debug.Log("RequestlAPBuy json == null");

          return;
        }

        JSONNode Data = JSON.Parse(json);

        if (Data != null)
        {
          string PAYMENTID = Data["reqid"].Value;

          // A non-empty reqid means a failed or cancelled purchase. Errcode 9100 shows errmsg
          // alone, and any other code shows text such as "ErrorCode:1 msg". The record is dropped
          // and the server is asked to cancel.
          if (!string.IsNullOrEmpty(PAYMENTID))
          {
            string errcode = Data["errcode"].Value;
            string errmsg = Data["errmsg"].Value;

            string messageText = string.Empty;

            if (errcode == "9100")
            {
              messageText = errmsg;
            }
            else
            {
              messageText = string.Format("ErrorCode:{0} {1}", errcode, errmsg);
            }

            m_Payloader.Remove(payload);
            m_Payloader.Save();

            //  네트워크 점검 화면이 닫아지지 않은상태에서 유저 취소시 유저정보를 가져옴
            Global.WindowMgr.WaitingWindow.Play(true, true);

            Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
            Global.WindowMgr.CreateMsgBox(messageText, EMSG_BOX_STYLE.OK, null);
            return;
          }
        }
        else
        {
          // JSON that fails to parse is shown to the user as raw text and handled like a cancel.
          m_Payloader.Remove(payload);
          m_Payloader.Save();

          //  네트워크 점검 화면이 닫아지지 않은상태에서 유저 취소시 유저정보를 가져옴
          Global.WindowMgr.WaitingWindow.Play(true, true);

          Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
          Global.WindowMgr.CreateMsgBox(json, EMSG_BOX_STYLE.OK, null);
          return;
        }

        string txid = Data["txid"].Value;
        string signdata = Data["signdata"].Value;

        // A successful answer stores txid and signdata with the payload before the server call, so
        // PaymentRestore can resend them if no reply arrives.
        m_Payloader.Add(payload, txid, signdata);
        m_Payloader.Save();

        //  네트워크 점검 화면이 닫아지지 않은상태에서 유저 취소시 유저정보를 가져옴
        Global.WindowMgr.WaitingWindow.Play(true, true);

        Global.NetworkMgr.ReqPaymentPurchaseProduct(txid, signdata, payload, payload);
      });
  }

  public void AnsPaymentPurchaseProduct(bool ConsumeError)
  {
    // Runs after the server answers; the record is removed whether or not ConsumeError is set.
    m_Payloader.Remove(m_SelectPayload);
    m_Payloader.Save();

    if (ConsumeError == true)
    {
      Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.OK, null);
    }
    else
    {
      Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12060), EMSG_BOX_STYLE.OK, null);
    }

    Global.WindowMgr.WaitingWindow.Stop(0.0f);
  }

  public void PaymentRestore()
  {
    if (m_One == null)
    {
      Debug.LogWarning("IAP == null");
      return;
    }

		// Does nothing while the cash network lock is held.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH) == true)
		{
			return;
		}

    m_Payloader.Load();

    if (m_Payloader.IsPayload() == true)
    {
      m_SelectPayload = m_Payloader.GetPayload();

      SPayloadData? data = m_Payloader.GetData(m_SelectPayload);

      // A record without a txid or receipt never got a store answer, so it is discarded instead of
      // sent.
      if (string.IsNullOrEmpty(data.Value.txId) || string.IsNullOrEmpty(data.Value.receipt))
      {
        m_Payloader.Remove(m_SelectPayload);
        m_Payloader.Save();
      }
      else
      {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        // m_SelectPayload, set above, lets AnsPaymentPurchaseProduct remove this record once the
        // server answers.
        Global.NetworkMgr.ReqPaymentPurchaseProduct(data.Value.txId, data.Value.receipt, m_SelectPayload, m_SelectPayload);
      }
    }
    else
    {
      // With no pending record it shows interface text 12067, the same text used for a consume
      // error.
      Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.OK, null);
    }
  }
}
