/*
 * Shows the last 20 lines passed to AddLog in a label, rebuilding the text every frame while the
 * window is active. OnActive starts and stops the coroutine by name, so the string must match
 * Coroutine_Log. OnBtnOnOff toggles only the label, and OnBtnClear empties the stored history.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CDebugWindow : CWindow
{
    public UILabel m_label;
    private List<string> m_List = new List<string>();
    private StringBuilder m_SB = new StringBuilder();

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            StartCoroutine("Coroutine_Log");
        }
        else
        {
            StopCoroutine("Coroutine_Log");
        }
    }

    public void AddLog(string szLog)
    {
        m_List.Add(szLog);
    }

    IEnumerator Coroutine_Log()
    {
        while (true)
        {
            int begin = 0;
            int end = m_List.Count;
            // With 25 entries begin is 5 and end is 25, so entries 5..24 show; with 20 or fewer,
            // the whole list shows.
            if (m_List.Count > 20)
            {
                begin = m_List.Count - 20;
                end = m_List.Count;
            }

            m_label.text = string.Empty;
            // The builder is reused across frames and emptied here rather than reallocated.
            m_SB.Remove(0, m_SB.Length);

            for (int i = begin; i < end; ++i)
            {
                m_SB.AppendFormat("{0}\n", m_List[i]);
            }

            m_label.text = m_SB.ToString();
            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
    }

    public void OnBtnOnOff()
    {
        if (m_label.gameObject.activeSelf)
        {
            m_label.gameObject.SetActive(false);
        }
        else
        {
            m_label.gameObject.SetActive(true);
        }
    }

    public void OnBtnClear()
    {
        m_List.Clear();
    }
}
