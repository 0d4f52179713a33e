using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 오브젝트가 가지는 영향 정보를 담는다
/// </summary>
public class CInfluence
{
	/// <summary>
	/// 오브젝트
	/// </summary>
	private CBaseObject m_BaseObjcet;
	/// <summary>
	/// 영향 정보
	/// </summary>
	private Dictionary<ushort, CInfluenceInfo> m_InfluenceInfo = new Dictionary<ushort, CInfluenceInfo>();

	/// <summary>
	/// 생성자
	/// </summary>
	/// <param name="BaseObjcet">바인딩 될 오브젝트</param>
	public CInfluence( CBaseObject BaseObjcet )
    {
		m_BaseObjcet = BaseObjcet;
	}

    /// <summary>
    /// 이펙트 적용
    /// </summary>
    public void Init()
    {
        SyncApplyEffect();
    }

  /// <summary>
  /// Ends every effect before emptying the map so no effect is left playing on the model.
  /// </summary>
  public void Clear()
  {
    Dictionary<ushort, CInfluenceInfo>.Enumerator i = m_InfluenceInfo.GetEnumerator();

    while (i.MoveNext() == true)
    {
      CInfluenceInfo Info = i.Current.Value;

      if (Info.m_InfluenceEffect != null)
      {
        Info.m_InfluenceEffect.EffectEnd(true);
      }
    }

    m_InfluenceInfo.Clear();
  }

	/// <summary>
	/// 설정된 영향 이펙트를 동기화 한다
	/// ( 모델과 이펙트가 생성 된 순서에 차이가 생기면 적용이 안되는 문제 발생 함으로 이 함수가 필요하다 )
	/// </summary>
	public void SyncApplyEffect()
	{
		Dictionary<ushort, CInfluenceInfo>.Enumerator i = m_InfluenceInfo.GetEnumerator();
		while ( i.MoveNext() == true )
		{
			CInfluenceInfo InfluenceInfo = i.Current.Value;
			// Entries added before the model exists get their effect here once Unit is set;
			// entries that already have one are skipped, so calling this again does not duplicate
			// effects.
			if ( m_BaseObjcet.Unit != null )
			{
				if ( InfluenceInfo.m_InfluenceEffect == null )
				{
					// Influences flagged NO_APPLY_EFFECT get no visual effect, as in ApplyInfluence.
					if ( InfluenceInfo.m_InfluenceDEF.Value.FileListId != 0 && ( InfluenceInfo.m_InfluenceDEF.Value.Attrib & ( uint )EINFLUENCE_ATTRIB.NO_APPLY_EFFECT ) == 0 )
					{
						Global.InfluenceMgr.SetInfluenceEffect( InfluenceInfo.m_InfluenceDEF.Value.FileListId , m_BaseObjcet , ( eff ) =>
						{
							if ( eff == null )
							{
								Debug.LogWarning( "eff==null" );
								return;
							}
							// The effect loads asynchronously, so the object or its model may be
							// gone by the time the callback runs.
							if ( m_BaseObjcet == null || m_BaseObjcet.Unit == null )
							{
								eff.EffectEnd( false );
								return;
							}
							// Also ends an effect whose entry was deleted or cleared while it loaded.
							if ( m_BaseObjcet.Unit.DestroyModel == true || !m_InfluenceInfo.ContainsValue( InfluenceInfo ) )
							{
								eff.EffectEnd( false );
								return;
							}

							if ( ( InfluenceInfo.m_InfluenceDEF.Value.Attrib & ( int )EINFLUENCE_ATTRIB.INFLUENCE_ATTRIB_EFFECT_AUTO_SCALE ) != 0 )
							{
								float Size = m_BaseObjcet.GetModelAutoScaleValue();
								if ( Size != 0 )
								{
									switch ( m_BaseObjcet.ObjectIdentity.m_Type )
									{
									case EOBJECT_TYPE.OBJECT_HERO:
                  case EOBJECT_TYPE.OBJECT_CHARACTER:
                    // Heroes and parts use half the auto-scale value.
                    Size *= 0.5f;
										break;
									}
									eff.transform.localScale = new Vector3( Size , Size , Size );
								}
							}
							float ModelCenter = m_BaseObjcet.Unit.ModelCenter;
							// A zero model center falls back to 1.5 for heroes and parts; other
							// types stay at 0.
							if ( ModelCenter == 0 )
							{
								switch ( m_BaseObjcet.ObjectIdentity.m_Type )
								{
								case EOBJECT_TYPE.OBJECT_HERO:
								case EOBJECT_TYPE.OBJECT_CHARACTER:
									ModelCenter = 1.5f;
									break;
								}
							}
							eff.transform.localPosition = new Vector3( 0 , ModelCenter , 0 );
							InfluenceInfo.m_InfluenceEffect = eff;
							eff.Play();
						} );
					}
				}
			}
		}
	}

	/// <summary>
	/// 영향 정보 반환
	/// </summary>
	/// <param name="Idx">영향 인덱스</param>
	/// <returns>영향 정보</returns>
	public CInfluenceInfo GetInfluenceInfo( ushort Idx )
	{
		// Returns null for an unknown index instead of throwing.
		if ( m_InfluenceInfo.ContainsKey( Idx ) == false )
            return null;

		return m_InfluenceInfo[ Idx ];
	}

	/// <summary>
	/// 영향 정보를 삭제 한다
	/// </summary>
	/// <param name="Idx">영향 인덱스</param>
	public void DelInfluenceInfo( ushort Idx )
	{
		m_InfluenceInfo.Remove( Idx );
	}

	/// <summary>
	/// 영향 정보 저장
	/// </summary>
	/// <param name="Idx">영향 인덱스</param>
	/// <param name="InfluenceInfo">영향 정보</param>
	public void AddInfluenceInfo( ushort Idx , CInfluenceInfo InfluenceInfo )
	{
		// Dictionary.Add throws on a duplicate index, so callers must delete or update an existing
		// entry first.
		m_InfluenceInfo.Add( Idx , InfluenceInfo );
	}

	/// <summary>
	/// 영향 정보를 변경 한다
	/// </summary>
	/// <param name="Idx">영향 인덱스</param>
	/// <param name="ApplyTime">영향 적용 시간</param>
	/// <param name="Value">효과 수치</param>
	public void UpdateInfluenceInfo( ushort Idx , float ApplyTime , float Value )
	{
		if ( m_InfluenceInfo.ContainsKey( Idx ) == false )
			return;

		CInfluenceInfo InfluenceInfo = m_InfluenceInfo[ Idx ];
		if ( InfluenceInfo == null )
			return;

		// The server sends milliseconds; stored in seconds, e.g. 2500 becomes 2.5.
		InfluenceInfo.m_ApplyTime = ApplyTime / 1000.0f;
		InfluenceInfo.m_Value = Value;
	}

	/// <summary>
	/// 해당 속성의 영향 리스트 정보를 가져 온다
	/// </summary>
	/// <param name="Type">영향 속성</param>
	/// <param name="List">인덱스 리스트 ( Out )</param>
	public void GetAttrib( EINFLUENCE_ATTRIB Type , ref List<ushort> List )
	{
		Dictionary<ushort, CInfluenceInfo>.Enumerator i = m_InfluenceInfo.GetEnumerator();
		while ( i.MoveNext() == true )
		{
			CInfluenceInfo InfluenceInfo = i.Current.Value;
			if ( InfluenceInfo.m_InfluenceDEF != null )
			{
				if ( ( InfluenceInfo.m_InfluenceDEF.Value.Attrib & ( int )Type ) != 0 )
				{
					// Only indexes are collected, so callers can delete entries without changing
					// the dictionary while it is enumerated.
					List.Add( i.Current.Key );
				}
			}
		}
	}
}
