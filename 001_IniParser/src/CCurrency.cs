/// <summary>
/// Holds one currency's amount and an optional timer. A nonzero InitTime sets m_EndTime to Unity's
/// Time.time plus InitTime, while zero leaves the current end time untouched.
/// </summary>
public class CCurrency
{
    public EPOINT_TYPE m_PointType;
    public long m_Point;
    public float m_EndTime;
    public float m_InitTime;

    public CCurrency(EPOINT_TYPE PointType, long Point, float InitTime)
    {
        m_PointType = PointType;
        m_Point = Point;
        m_InitTime = InitTime;
        if (m_InitTime != 0)
        {
            m_EndTime = UnityEngine.Time.time + m_InitTime;
        }
    }

    public void SetEndTime(float InitTime)
    {
        if (InitTime != 0)
        {
            m_InitTime = InitTime;
            m_EndTime = UnityEngine.Time.time + m_InitTime;
        }
    }
}
