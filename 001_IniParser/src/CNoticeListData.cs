/*
 * Holds an optional notice alarm, its message text and a display position among Top, Center and
 * Bottom, defaulting to Top; Index is always 0.
 */
using System;

public class CNoticeListData : IReuseCellData
{
    public SNoticeAlarm? m_NoticeAlarm;

    public string m_NoticeMsg = null;

    public EType m_MsgType = EType.Top;

    public enum EType
    {
        Top,
        Center,
        Bottom,
    }

    #region IReuseCellData member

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

    #endregion
}
