/*
 * Shows one notice message as a reusable list row. Bottom notices that have a delete time get the
 * remaining seconds appended in parentheses, and Co_Update refreshes that count once a second. The
 * sprite m_C is shown only for bottom notices. A click hands the notice's alarm to the notice
 * manager.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class CNoticeListCell : UIReuseScrollViewCell
{
    public UILabel           m_Label         = null;
    public UISprite          m_C             = null;

    private CNoticeListData  m_Data          = null;
    private StringBuilder    SB              = new StringBuilder();

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CNoticeListData;
        
        // The coroutine is stopped by name before rebinding so a countdown left from the previous
        // data cannot overwrite the new label.
        StopCoroutine("Co_Update");

        if (m_Data.m_NoticeAlarm.Value.m_DeleteTime != 0f && m_Data.m_MsgType == CNoticeListData.EType.Bottom)
        {
            SB.Clear();
            SB.Append(m_Data.m_NoticeMsg);
            // Example: a delete time of 65.4 at Time.time 10 gives 55.4, which rounds to 55, so
            // the label reads the message followed by "(55)".
            int nTime = Mathf.RoundToInt(m_Data.m_NoticeAlarm.Value.m_DeleteTime - Time.time);
            SB.AppendFormat("({0})", nTime);

            m_Label.text = SB.ToString();

            // StartCoroutine cannot run on an inactive object, so an inactive cell shows the first
            // value without a countdown.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("Co_Update");
            }
        }
        else
        {
            m_Label.text = m_Data.m_NoticeMsg;
        }
        
        if (m_Data.m_MsgType == CNoticeListData.EType.Bottom)
            m_C.gameObject.SetActive(true);
        else
            m_C.gameObject.SetActive(false);
    }

    IEnumerator Co_Update()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while (true)
        {
            int nTime = Mathf.RoundToInt(m_Data.m_NoticeAlarm.Value.m_DeleteTime - Time.time);
            
            // When the count reaches zero the loop ends and the last shown count stays on the
            // label.
            if (nTime <= 0)
                yield break;

            SB.Clear();
            SB.Append(m_Data.m_NoticeMsg);
            SB.AppendFormat("({0})", nTime);

            m_Label.text = SB.ToString();
            yield return Wait;
        }
    }

    public void OnClick()
    {
        Global.NoticeMgr.SetFunction(m_Data.m_NoticeAlarm);
    }
}
