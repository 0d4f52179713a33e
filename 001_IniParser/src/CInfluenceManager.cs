/*
 * Turns influence packets into CInfluenceInfo entries stored in an object's ObjectInfluence, keyed
 * by the packet's Pos. It attaches a visual effect to the object's model and, when the object is a
 * hero, mirrors each change in the hero state window. ApplyInfluence builds and stores a new
 * entry. UpdateInfluence changes time and value in place, or falls back to ApplyInfluence when Pos
 * has no entry. DelInfluence, ClearInfluence and DeletebyAttrib end effects before removing
 * entries. Effects load through SetInfluenceEffect with a callback, so each callback checks again
 * that the object, its model and the entry still exist before the effect plays.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 영향을 관리 하는 모듈
/// </summary>
public class CInfluenceManager
{
    /// <summary>
    /// 생성자
    /// </summary>
    public CInfluenceManager()
    { }

	/// <summary>
	/// 오브젝트에 영향을 적용 한다
	/// </summary>
	/// <param name="InfluenceInfo">영향 정보</param>
	/// <param name="ApplyObject">적용 될 오브젝트</param>
	public void ApplyInfluence( PacketDataDef.INFLUENCE_INFO InfluenceInfo , CBaseObject ApplyObject )
	{
		if ( ApplyObject == null )
			return;

		// An unknown InfluenceId yields null, and then nothing is stored.
		SInfluenceDEF? InfluenceDEF = Global.DataMgr.GetInfluenceDef( InfluenceInfo.InfluenceId );
		if ( InfluenceDEF != null )
		{
			CInfluenceInfo Info = new CInfluenceInfo();
			Info.m_InfluenceDEF = InfluenceDEF;
			// LeftTime arrives in milliseconds and is kept in seconds, e.g. 2500 becomes 2.5.
			Info.m_ApplyTime = ( float )InfluenceInfo.LeftTime / 1000.0f;
			Info.m_Value = ( float )InfluenceInfo.Value;
			// If the effect callback runs before AddInfluenceInfo below, Stored is still false and
			// the entry-identity check in the callback is skipped. After storing, that check ends
			// the effect when the entry at Pos is no longer this Info.
			bool Stored = false;
			if ( ApplyObject.Unit != null )
			{
				// A FileListId of 0 or the NO_APPLY_EFFECT flag means no effect, but the entry is
				// still stored below.
				if ( InfluenceDEF.Value.FileListId != 0 )
				{
					if ( ( InfluenceDEF.Value.Attrib & ( uint )EINFLUENCE_ATTRIB.NO_APPLY_EFFECT ) == 0 )
					{
						SetInfluenceEffect( InfluenceDEF.Value.FileListId , ApplyObject , ( eff ) =>
						{
							if ( eff == null )
							{
								Debug.LogWarning( "eff==null" );
								return;
							}
							if ( ApplyObject == null || ApplyObject.Unit == null )
							{
								eff.EffectEnd( false );
								return;
							}
							// A model destroyed while the effect was loading gets the effect ended
							// instead of played.
							if ( ApplyObject.Unit.DestroyModel == true )
							{
								eff.EffectEnd( false );
								return;
							}
							// The entry may have been deleted or cleared while the effect was loading.
							if ( Stored && ApplyObject.ObjectInfluence.GetInfluenceInfo( InfluenceInfo.Pos ) != Info )
							{
								eff.EffectEnd( false );
								return;
							}

							// Matches the effect's rotation to the model's local rotation.
							eff.transform.localRotation = ApplyObject.Unit.GetModelLocalRotation();

							// Auto-scaled effects take the model's scale, halved for heroes and
							// characters: a size of 2 gives 1. A size of 0 leaves the effect's
							// scale unchanged.
							if ( ( InfluenceDEF.Value.Attrib & ( int )EINFLUENCE_ATTRIB.INFLUENCE_ATTRIB_EFFECT_AUTO_SCALE ) != 0 )
							{
								float Size = ApplyObject.GetModelAutoScaleValue();
								if ( Size != 0 )
								{
									switch ( ApplyObject.ObjectIdentity.m_Type )
									{
									case EOBJECT_TYPE.OBJECT_HERO:
                  case EOBJECT_TYPE.OBJECT_CHARACTER:
                    Size *= 0.5f;
										break;
									}
									eff.transform.localScale = new Vector3( Size , Size , Size );
								}
							}
							// A ModelCenter of 0 puts hero and character effects at height 1.5;
							// other types stay at 0.
							float ModelCenter = ApplyObject.Unit.ModelCenter;
							if ( ModelCenter == 0 )
							{
								switch ( ApplyObject.ObjectIdentity.m_Type )
								{
								case EOBJECT_TYPE.OBJECT_HERO:
								case EOBJECT_TYPE.OBJECT_CHARACTER:
									ModelCenter = 1.5f;
									break;
								}
							}
							eff.transform.localPosition = new Vector3( 0 , ModelCenter , 0 );
							Info.m_InfluenceEffect = eff;
							eff.Play();
						} );
					}
				}
			}
			// AddInfluenceInfo uses Dictionary.Add, so Pos must not already hold an entry;
			// UpdateInfluence calls this only when Pos is empty.
			ApplyObject.ObjectInfluence.AddInfluenceInfo( InfluenceInfo.Pos , Info );
			Stored = true;
			if ( ApplyObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO )
			{
        // A notice is posted only when TextId is nonzero; it shows the name text, a line break,
        // then the game text.
        if (Info.m_InfluenceDEF.Value.TextId != 0)
        {
          string Text = string.Format("{0}\n{1}", Global.DataMgr.GetNameText(Info.m_InfluenceDEF.Value.NameId), Global.DataMgr.GetGameText(Info.m_InfluenceDEF.Value.TextId));
          Global.NoticeMgr.AddNotic(Info.m_InfluenceDEF.Value.Id, Info.m_InfluenceDEF.Value.IconId, Text);
        }

        CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.HeroStateWindow );
				if ( HeroStateWindow != null )
				{
					// The overlap count is |round(Value / Rate)| when the OVERLAP attribute is
					// set, e.g. Value 30 with Rate 10 gives 3; without that attribute it is 0.
					HeroStateWindow.AddInfluence( InfluenceInfo.Pos , Info.m_ApplyTime , Info.m_InfluenceDEF.Value , Info.GetOverlapCount() );
				}
			}
		}
	}

	/// <summary>
	/// 오브젝트의 설정된 영향을 갱신 한다
	/// </summary>
	/// <param name="InfluenceInfo">영향 정보</param>
	/// <param name="ApplyObject">적용 할 오브젝트</param>
	public void UpdateInfluence( PacketDataDef.INFLUENCE_INFO InfluenceInfo , CBaseObject ApplyObject )
	{
		if ( ApplyObject == null )
			return;

		SInfluenceDEF? InfluenceDEF = Global.DataMgr.GetInfluenceDef( InfluenceInfo.InfluenceId );
		if ( InfluenceDEF != null )
		{
			CInfluenceInfo Info = ApplyObject.ObjectInfluence.GetInfluenceInfo( InfluenceInfo.Pos );
			// A Pos with no entry is handled as a new influence.
			if ( Info == null )
			{
				ApplyInfluence( InfluenceInfo , ApplyObject );
			}
			else
			{
				// Passes milliseconds; UpdateInfluenceInfo divides by 1000 itself.
				ApplyObject.ObjectInfluence.UpdateInfluenceInfo( InfluenceInfo.Pos , InfluenceInfo.LeftTime , InfluenceInfo.Value );

				if ( ApplyObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO )
				{
					CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.HeroStateWindow );
					if ( HeroStateWindow != null )
					{
						// Info is the same object just updated, so the overlap count already
						// reflects the new Value.
						HeroStateWindow.UpdateInfluence( InfluenceInfo.Pos , ( float )InfluenceInfo.LeftTime / 1000.0f , Info.GetOverlapCount() );
					}
				}
			}
		}
	}

	/// <summary>
	/// 오브젝트의 영향을 삭제 한다
	/// </summary>
	/// <param name="Idx">영향 인덱스</param>
	/// <param name="ApplyObject">적용된 오브젝트</param>
	public void DelInfluence( ushort Idx , CBaseObject ApplyObject )
	{
		if ( ApplyObject == null )
			return;

		CInfluenceInfo InfluenceInfo = ApplyObject.ObjectInfluence.GetInfluenceInfo( Idx );
		if ( InfluenceInfo == null )
			return;

		// Ending the effect before removing the entry keeps the effect from outliving its entry.
		if ( InfluenceInfo.m_InfluenceEffect != null )
		{
			InfluenceInfo.m_InfluenceEffect.EffectEnd( true );
		}
		ApplyObject.ObjectInfluence.DelInfluenceInfo( Idx );
		if ( ApplyObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO )
		{
			CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.HeroStateWindow );
			if ( HeroStateWindow != null )
			{
				// The window is addressed by the same Pos, cast to uint.
				HeroStateWindow.DelInfluence( ( uint )Idx );
			}
		}
	}

	/// <summary>
	/// 오브젝트의 모든 영향을 삭제 한다
	/// </summary>
	/// <param name="ApplyObject">적용된 오브젝트</param>
	public void ClearInfluence( CBaseObject ApplyObject )
	{
		if ( ApplyObject == null )
			return;

		if ( ApplyObject.ObjectInfluence != null )
		{
			// Clear ends every effect and empties the dictionary.
			ApplyObject.ObjectInfluence.Clear();
		}
		if ( ApplyObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO )
		{
			CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.HeroStateWindow );
			if ( HeroStateWindow != null )
			{
				HeroStateWindow.DelInfluence();
			}
		}
	}

	/// <summary>
	/// 오브젝트의 임의의 속성의 영향을 삭제 한다
	/// </summary>
	/// <param name="Type">영향 속성</param>
	/// <param name="ApplyObject">적용된 오브젝트</param>
	public void DeletebyAttrib( EINFLUENCE_ATTRIB Type , CBaseObject ApplyObject )
	{
		if ( ApplyObject == null )
			return;

		// Indices are collected first, because deleting while enumerating the dictionary would
		// break the enumerator.
		List<ushort> List = new List<ushort>();
		ApplyObject.ObjectInfluence.GetAttrib( Type , ref List );
		for ( int i = 0; i < List.Count; i++ )
		{
			DelInfluence( List[ i ] , ApplyObject );
		}
	}

	/// <summary>
	/// 설정해야 하는 이펙트 설정
	/// </summary>
	/// <param name="EffectPathIdx">이펙트 파츠 인덱스</param>
	/// <param name="BaseObject">어떤 오브젝트</param>
	/// <param name="Complete">이펙트 반환</param>
	public void SetInfluenceEffect( uint EffectPathIdx, CBaseObject BaseObject , System.Action<CEffect> Complete )
    {
        // Without an object or a Unit, Complete is never called, so no effect is created.
        if ( BaseObject != null && BaseObject.Unit != null )
        {
			Global.EffectMgr.CreateEffect(EffectPathIdx, BaseObject.Unit.AttachTransform , 1.0f , Complete );
        }
    }
}
