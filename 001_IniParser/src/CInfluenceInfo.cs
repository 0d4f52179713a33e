using UnityEngine;

/// <summary>
/// 영향에 대한 모든 정보를 담는다
/// </summary>
public class CInfluenceInfo
{
	/// <summary>
	/// 영향DEF
	/// </summary>
	public SInfluenceDEF? m_InfluenceDEF;
	/// <summary>
	/// 영향에 의해 설정된 이펙트
	/// </summary>
	public CEffect m_InfluenceEffect;
	/// <summary>
	/// 영향 적용 시간
	/// </summary>
	public float m_ApplyTime;		// 영향 적용 시간
	/// <summary>
	/// 효과 수치
	/// </summary>
	public float m_Value;			// 효과 수치

  /// <summary>
  /// 중첩수 반환
  /// </summary>
  /// <returns>중첩 갯수</returns>
  public uint GetOverlapCount()
  {
    // Non-stacking influences always report zero stacks.
    uint Count = 0;

    if ((m_InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.INFLUENCE_ATTRIB_OVERLAP) != 0)
    {
      // Value is the summed effect, so dividing by the per-stack rate gives the count, e.g. 30 /
      // 10 = 3; Abs keeps it positive for negative rates.
      Count = (uint)Mathf.Abs(Mathf.RoundToInt(m_Value / m_InfluenceDEF.Value.Rate));
    }

    return Count;
  }
}
