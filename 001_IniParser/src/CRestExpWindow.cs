/*
 * Offers bonus-experience options for the player's rest exp and then shows the result. InitUI
 * switches between the request view and the answer view. In the request view, each price entry
 * from the data manager is laid onto one button, which keeps the entry in m_TempData.
 * OnClickReqOKBtn reads that entry back, checks the hero's currency and sends the request.
 * OnClickAnsOKBtn runs the stored callback, closes this window and opens the cash shop event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CRestExpWindow : CWindow
{
    /// <summary>
    /// UI 상태
    /// </summary>
    public enum ERESTEXP_UI_STATE
    {
        ERESTEXP_UI_STATE_REQ = 0,
        ERESTEXP_UI_STATE_ANS
    }

    public GameObject UIStateReq;
    public GameObject UIStateAns;

    public CButtonControl[] m_ReqBtns;
    public UI2DSprite[] m_PriceTypeSprite;
    public UILabel[] m_PriceLabel;
    public UILabel[] m_ExpLabel;

    public UILabel m_ExpInfoLabel;
    public UILabel m_RestExpInfoLabel;

    /// <summary>
    /// Rest exp from the last InitUI, used to compute each option's resulting exp.
    /// </summary>
    int m_iRestExp;
    /// <summary>
    /// Replaced on each InitUI and invoked by OnClickAnsOKBtn.
    /// </summary>
    Action m_EndCallBack = null;

    protected override void InitWindow()
    {
        Clear();
    }

    void Clear()
    {
        // A button left with null data makes OnClickReqOKBtn return early, so a button never
        // filled by InitReqPriceInfo sends no request.
        for (int i = 0; i < m_ReqBtns.Length; ++i)
        {
            m_ReqBtns[i].m_TempData = null;
        }
    }

    //-------------------------------------------------
    //갱신
    public void InitUI(ERESTEXP_UI_STATE eUIType, int iRestExp, Action EndCallBack)
    {
        // The rest exp is stored before the request view is built, because InitReqPriceInfo reads
        // it.
        m_iRestExp = iRestExp;
        switch(eUIType)
        {
            case CRestExpWindow.ERESTEXP_UI_STATE.ERESTEXP_UI_STATE_REQ:
                {
                    UIStateReq.SetActive(true);
                    UIStateAns.SetActive(false);
                    InitReqStateBtn();

                    m_ExpInfoLabel.text = string.Format("{0:n0}", iRestExp);
                }
                break;
            case CRestExpWindow.ERESTEXP_UI_STATE.ERESTEXP_UI_STATE_ANS:
                {
                    UIStateReq.SetActive(false);
                    UIStateAns.SetActive(true);

                    m_RestExpInfoLabel.text = string.Format("{0:n0}", iRestExp);
                }
                break;
        }

        m_EndCallBack = EndCallBack;
    }

    void InitReqStateBtn()
    {
        Dictionary<UInt16, SCharacterExpPrice> dicCharacterExpPrice = Global.DataMgr.GetCharacterExpPrice();
        if (null == dicCharacterExpPrice)
            return;

        if (dicCharacterExpPrice.Count == 0)
            return;

        // Entries map to buttons by enumeration position: the first entry goes to button 0, the
        // second to button 1, and so on.
        Dictionary<UInt16, SCharacterExpPrice>.Enumerator DicEnum = dicCharacterExpPrice.GetEnumerator();
        int i = 0;
        while (DicEnum.MoveNext())
        {
            InitReqPriceInfo(i, DicEnum.Current.Value);
            ++i;
        }
    }

    void InitReqPriceInfo(int i, SCharacterExpPrice? PriceData)
    {
        // Entries past the end of any of the three checked arrays are ignored.
        if (i >= m_ReqBtns.Length)
            return;

        if (i >= m_PriceTypeSprite.Length)
            return;

        if (i >= m_PriceLabel.Length)
            return;

        if (PriceData == null)
        {
            m_ReqBtns[i].gameObject.SetActive(false);
            return;
        }

        m_ReqBtns[i].m_TempData = PriceData;

        // The icon is hidden first and shown again only when a point definition is found for the
        // price type.
        m_PriceTypeSprite[i].gameObject.SetActive(false);
        if (PriceData.Value.Price != 0)
        {
            SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)PriceData.Value.PriceType);
            if (PointDef != null)
            {
                m_PriceTypeSprite[i].gameObject.SetActive(true);
                Global.DataMgr.SetAtlasSprite2D(PointDef.Value.IconId, m_PriceTypeSprite[i], true);
                m_PriceLabel[i].text = string.Format(Global.DataMgr.GetInterFaceText(48), PriceData.Value.Price);
            }
        }
        else
        {
            // A zero price hides the icon and shows interface text 470 instead of an amount.
            m_PriceTypeSprite[i].gameObject.SetActive(false);
            m_PriceLabel[i].text = Global.DataMgr.GetInterFaceText(470);
        }

        // ExpBonus is a fraction added to the base: 0.5 gives 150 in the button text and, for rest
        // exp 10000, "15,000" in the exp label.
        m_ReqBtns[i].SetText(string.Format(Global.DataMgr.GetInterFaceText(471), PriceData.Value.ExpBonus * 100.0f + 100.0f));

        m_ExpLabel[i].text = string.Format("{0:n0}", m_iRestExp * (PriceData.Value.ExpBonus + 1.0f));
    }

    public void OnClickReqOKBtn(CButtonControl BtnCtrl)
    {
        if (null == BtnCtrl)
            return;

        SCharacterExpPrice? CharaterExpPrice = (SCharacterExpPrice?)BtnCtrl.m_TempData;
        if (CharaterExpPrice == null)
            return;

        SPointDEF? pointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)CharaterExpPrice.Value.PriceType);
        if (pointDef == null)
            return;

        // If the hero holds less of the price currency than the price, a notice naming that
        // currency is shown and nothing is sent.
        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)CharaterExpPrice.Value.PriceType) < CharaterExpPrice.Value.Price)
        {
            Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(473), Global.DataMgr.GetGameText(pointDef.Value.NameId)));
            return;
        }

        // The waiting window is shown before the request goes out.
        Global.WindowMgr.WaitingWindow.Play(true, true);

        Global.NetworkMgr.ReqCharacterRestExp(CharaterExpPrice.Value.Id);
    }

    public void OnClickAnsOKBtn()
    {
        if (null != m_EndCallBack)
            m_EndCallBack();

        SetActiveWindow(false);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);

        //캐시상점을 오픈해준다.
        Global.CashShopMgr.CashEventOpen();
    }        
}
