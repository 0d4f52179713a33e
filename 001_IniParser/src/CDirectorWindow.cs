/*
 * Plays short overlay effects on a shared window: a work effect, a guild contribution effect,
 * success and fail tweens, a monster cut, a boss monster cut, and slot success and fail animations
 * placed over a target. A Show method activates the window if needed, starts its effect and, for
 * all but the monster cut, stores one end callback. The end path hides the effect, deactivates the
 * window if it is active, and runs any stored callback once. Work and guild effects end from named
 * timer coroutines, and slot effects end when a coroutine sees their animation stop. Success, fail
 * and boss cuts end through the public OnTween methods. Because the window's active state is
 * shared, one effect's end hides the window for all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CDirectorWindow : CWindow
{
	public GameObject m_EffectBack;				// 연출 효과 사각 흑백
	public GameObject m_WorkEffect;				// 사각 흑백 위에 뜨는 이펙트
	public GameObject m_GuildContribEffect;		// 사각 흑백 위에 뜨는 길드 기여도 이펙트
	public UISpriteAnimation m_WorkSprAni;		// 사각 흑백 위에 뜨는 이펙트 스프라이트 액션
	public UISpriteAnimation m_GuildContribSprAni;	// 사각 흑백 위에 뜨는 길드 기여도 이펙트 스프라이트 액션
	public TweenAlpha m_SuccessEffect;			// 성공 이펙트
	public TweenAlpha m_FailEffect;				// 실패 이펙트
	public TweenAlpha m_EffectBack2;			// 진행용 Effect Back Tween

	private float m_ShowWorkEffectTime = 0.0f;	// 사각 흑백 위에 뜨는 이펙트 보이는 시간
	private float m_GuildContribEffectTime = 0.0f;	// 사각 흑백 위에 뜨는 길드 기여도 이펙트 보이는 시간
	/// <summary>
	/// Holds one pending end callback per effect. Each Show call overwrites the earlier one, and
	/// the end path clears it so it does not run again on a later end.
	/// </summary>
	private Action m_ShowWorkEffectCallBack = null;
	private Action m_GuildContribEffectCallBack = null;
	private Action m_ShowSuccessEffectCallBack = null;
	private Action m_ShowFailEffectCallBack = null;

	// Monster
	public UIPlayTween m_BossMonsterCut;
	public UIPlayTween m_MonsterCut;
	public UI2DSprite m_MonsterSprite;
	public UILabel m_GameText1;
	public UILabel m_GameText2;
	public UILabel m_MonsterName;
	private Action m_BossMonsterCallBack = null;

	// Slot
	public UISpriteAnimation m_SlotSuccess;
	public UISpriteAnimation m_SlotFail;
	private Action m_SlotSuccessCallBack = null;
	private Action m_SlotFailCallBack = null;

	protected override void InitWindow()
	{
		m_EffectBack2.ResetToBeginning();
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		// Opening stops the pending work timer and hides the work, back, success, fail and both
		// monster cut objects, so a reopened window starts blank. The guild contribution and slot
		// effects are not touched here.
		if(bActive == true)
		{

			// Stopping by name works only because ShowWorkEffect starts the timer with the same
			// string. A coroutine started from an IEnumerator value would not be stopped this way.
			StopCoroutine( "WorkEffectTimer" );
			if(m_WorkEffect.activeSelf == true)
			{
				m_WorkEffect.SetActive(false);
			}

			if( m_EffectBack.activeSelf == true )
			{
				m_EffectBack.SetActive( false );
			}

			if( m_SuccessEffect.gameObject.activeSelf == true )
			{
				m_SuccessEffect.gameObject.SetActive(false);				
			}

			if( m_FailEffect.gameObject.activeSelf == true )
			{
				m_FailEffect.gameObject.SetActive(false);
			}

			if(m_MonsterCut.gameObject.activeSelf == true)
			{
				m_MonsterCut.gameObject.SetActive(false);
			}

			if(m_BossMonsterCut.gameObject.activeSelf == true)
			{
				m_BossMonsterCut.gameObject.SetActive(false);
			}

		}
	}

	#region Work Effect
	/// <summary>
	/// Acts only when the back tween was played forward, which shows as a positive amountPerDelta
	/// as after WorkEffectEnd. It then rewinds the tween to its start and hides it, so the next
	/// ShowWorkEffect finds it at the beginning.
	/// </summary>
	public void OnTweenEffectBack2()
	{
		if( m_EffectBack2.amountPerDelta > 0.0f )
		{
			m_EffectBack2.ResetToBeginning();
			m_EffectBack2.gameObject.SetActive( false );
		}
	}


	/// <summary>
	/// WorkEffectTimer calls WorkEffectEnd after ShowWorkEffectTime seconds. Example:
	/// ShowWorkEffect(cb, 2.0f) plays the sprite animation, waits 2 s, hides it, plays the back
	/// tween forward, closes the window and then runs cb.
	/// </summary>
	public void ShowWorkEffect( Action EndCallBack, float ShowWorkEffectTime = 1.0f )
	{
		m_ShowWorkEffectTime = ShowWorkEffectTime;
		m_ShowWorkEffectCallBack = EndCallBack;

		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		// The back tween is rewound and disabled, so it holds its starting value under the work
		// effect instead of playing. WorkEffectEnd plays it forward later.
		m_EffectBack2.ResetToBeginning();
		m_EffectBack2.enabled = false;
		if( m_EffectBack2.gameObject.activeSelf == false )
		{
			m_EffectBack2.gameObject.SetActive( true );
		}

		m_WorkEffect.SetActive( true );
		m_WorkSprAni.ResetToBeginning();
		m_WorkSprAni.Play();

		Global.SoundAction.PlaySFX( 9015, false );

		StartCoroutine( "WorkEffectTimer" );
	}

	void WorkEffectEnd()
	{
		m_WorkEffect.SetActive( false );

		// The back tween is played forward only if its object is still shown. OnTweenEffectBack2
		// hides it when called after this forward play.
		if( m_EffectBack2.gameObject.activeSelf == true )
		{
			m_EffectBack2.PlayForward();
		}

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}

		if( m_ShowWorkEffectCallBack != null )
		{
			// Cleared before the call, so a callback that sets a new work callback by calling
			// ShowWorkEffect keeps it.
			Action CallBack = m_ShowWorkEffectCallBack;
			m_ShowWorkEffectCallBack = null;
			CallBack();
		}
	}

	IEnumerator WorkEffectTimer()
	{
		// WaitForSeconds follows Time.timeScale, so the wait runs in scaled game time. A time
		// scale of zero holds the effect on screen until the scale changes.
		yield return new WaitForSeconds( m_ShowWorkEffectTime );

		WorkEffectEnd();
	}
	#endregion
	#region Guild Contribute
	/// <summary>
	/// Follows the same flow as the work effect, but m_EffectBack is hidden, no sound plays and the
	/// back tween is not used. The time comes first and has no default. GuildContribEffectEnd runs
	/// ShowTime seconds later.
	/// </summary>
	public void ShowGuildContribEffect( float ShowTime, Action EndCallBack ) 
	{
		m_GuildContribEffectTime = ShowTime;
		m_GuildContribEffectCallBack = EndCallBack;

		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		if( m_EffectBack.activeSelf == true )
		{
			m_EffectBack.SetActive( false );
		}

		m_GuildContribEffect.SetActive( true );
		m_GuildContribSprAni.ResetToBeginning();
		m_GuildContribSprAni.Play();

		StartCoroutine( "GuildContribEffectTimer" );
	}

	void GuildContribEffectEnd()
	{
		m_GuildContribEffect.SetActive( false );

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}

		if( m_EffectBack.activeSelf == true )
		{
			m_EffectBack.SetActive( false );
		}

		if( m_GuildContribEffectCallBack != null )
		{
			// The callback is invoked first, and the field is cleared only after it returns.
			m_GuildContribEffectCallBack();
			m_GuildContribEffectCallBack = null;
		}
	}

	IEnumerator GuildContribEffectTimer()
	{
		yield return new WaitForSeconds( m_GuildContribEffectTime );

		GuildContribEffectEnd();
	}
	#endregion
	#region Success
	/// <summary>
	/// The tween waits ShowTime seconds as its delay and then runs for 0.5 s. With the defaults the
	/// effect holds its start value for 1 s and finishes 1.5 s after the call. It ends through
	/// OnTweenSuccessEffect, not through a coroutine.
	/// </summary>
	public void ShowSuccessEffect( Action EndCallBack = null, float ShowTime = 1.0f )
	{
		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		m_SuccessEffect.gameObject.SetActive( true );
		m_SuccessEffect.duration = 0.5f;
		m_SuccessEffect.delay = ShowTime;
		// Rewinding before PlayForward restarts the tween from its first value, even if an earlier
		// success effect was still playing.
		m_SuccessEffect.ResetToBeginning();
		m_SuccessEffect.PlayForward();

		m_ShowSuccessEffectCallBack = EndCallBack;

		Global.SoundAction.PlaySFX( 9014, false );
	}

	public void OnTweenSuccessEffect()
	{
		m_SuccessEffect.gameObject.SetActive( false );

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}

		if( m_ShowSuccessEffectCallBack != null )
		{
			m_ShowSuccessEffectCallBack();
			m_ShowSuccessEffectCallBack = null;
		}
	}
	#endregion
	#region Fail
	/// <summary>
	/// Mirrors ShowSuccessEffect with the fail tween and its own sound, except that EndCallBack has
	/// no default and must be passed.
	/// </summary>
	public void ShowFailEffect( Action EndCallBack, float ShowTime = 1.0f )
	{
		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		m_FailEffect.gameObject.SetActive( true );
		m_FailEffect.duration = 0.5f;
		m_FailEffect.delay = ShowTime;
		m_FailEffect.ResetToBeginning();
		m_FailEffect.PlayForward();

		m_ShowFailEffectCallBack = EndCallBack;

		Global.SoundAction.PlaySFX( 9013, false );
	}

	public void OnTweenFailEffect()
	{
		m_FailEffect.gameObject.SetActive( false );

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}

		if( m_ShowFailEffectCallBack != null )
		{
			m_ShowFailEffectCallBack();
			m_ShowFailEffectCallBack = null;
		}
	}
	#endregion

	#region Monster Cut
	/// <summary>
	/// Fills the two game texts and the monster name from data lookups, then plays the cut. No
	/// callback is stored, and the cut ends only when a caller calls HideMonsterCut.
	/// </summary>
	public void ShowMonsterCut( UInt32 NameId, UInt32 GameTextId1, UInt32 GameTextId2 )
	{
		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		m_GameText1.text = Global.DataMgr.GetGameText( GameTextId1 );
		m_GameText2.text = Global.DataMgr.GetGameText( GameTextId2 );
		m_MonsterName.text = Global.DataMgr.GetNameText( NameId );

		m_MonsterCut.gameObject.SetActive( true );
		m_MonsterCut.Play( true );
	}

	public void HideMonsterCut()
	{
		m_MonsterCut.gameObject.SetActive( false );

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}
	}
	#endregion
	#region BossMonster Cut
	public void ShowBossMonsterCut( UInt32 MonsterAtlasId, Action CallBack )
	{
		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		m_BossMonsterCallBack = CallBack;

		// The earlier boss image is cleared before the atlas lookup assigns the sprite for
		// MonsterAtlasId.
		m_MonsterSprite.sprite2D = null;
		Global.DataMgr.SetAtlasSprite2D( MonsterAtlasId, m_MonsterSprite, true );

		m_BossMonsterCut.gameObject.SetActive( true );
		m_BossMonsterCut.Play( true );

		Global.SoundAction.PlaySFX( 9020, true );
	}

	public void HideBossMonsterCut()
	{
		m_BossMonsterCut.gameObject.SetActive( false );

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}
	}

	/// <summary>
	/// Hides the cut and the window before the callback runs. The field is copied and cleared
	/// first, so a callback that starts another boss cut keeps its new callback.
	/// </summary>
	public void OnTweenBossMonsterCutFin()
	{
		HideBossMonsterCut();

		if( m_BossMonsterCallBack != null )
		{
			Action CallBack = m_BossMonsterCallBack;
			m_BossMonsterCallBack = null;
			CallBack();
		}
	}
	#endregion

	#region Slot Success
	/// <summary>
	/// NGUIMath.OverlayPosition moves the slot success animation over Target, and then Offset is
	/// added in the effect's local space. Example: an Offset of (0, 30, 0) draws it 30 local units
	/// above the target's overlay position.
	/// </summary>
	public void ShowSlotSuccessEffect( Transform Target, Vector3 Offset, Action EndCallBack )
	{
		m_SlotSuccessCallBack = EndCallBack;

		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		NGUIMath.OverlayPosition( m_SlotSuccess.transform, Target );
		Vector3 Pos = m_SlotSuccess.transform.localPosition;
		Pos += Offset;
		m_SlotSuccess.transform.localPosition = Pos;

		m_SlotSuccess.gameObject.SetActive( true );
		m_SlotSuccess.ResetToBeginning();
		m_SlotSuccess.Play();

		StartCoroutine( "SlotSuccessCheck" );
	}

	void SlotSuccessEffectEnd()
	{
		m_SlotSuccess.gameObject.SetActive( false );

		// In the slot end paths the callback runs before the window is closed, unlike the other
		// effects.
		if( m_SlotSuccessCallBack != null )
		{
			m_SlotSuccessCallBack();
			m_SlotSuccessCallBack = null;
		}

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}
	}

	/// <summary>
	/// Checks once per frame until the sprite animation stops playing, so the animation must be
	/// non-looping for the end step to run.
	/// </summary>
	IEnumerator SlotSuccessCheck()
	{
		while( m_SlotSuccess.isPlaying == true )
		{
			yield return null;
		}

		SlotSuccessEffectEnd();
	}
	#endregion
	#region Slot Fail
	/// <summary>
	/// Uses the same placement, polling and end order as the slot success effect, with the fail
	/// animation, its own callback and the SlotFailCheck coroutine.
	/// </summary>
	public void ShowSlotFailEffect( Transform Target, Vector3 Offset, Action EndCallBack )
	{
		m_SlotFailCallBack = EndCallBack;

		if( IsActive() == false )
		{
			SetActiveWindow( true );
		}

		NGUIMath.OverlayPosition( m_SlotFail.transform, Target );
		Vector3 Pos = m_SlotFail.transform.localPosition;
		Pos += Offset;
		m_SlotFail.transform.localPosition = Pos;

		m_SlotFail.gameObject.SetActive( true );
		m_SlotFail.ResetToBeginning();
		m_SlotFail.Play();

		StartCoroutine( "SlotFailCheck" );
	}

	void SlotFailEffectEnd()
	{
		m_SlotFail.gameObject.SetActive( false );

		if( m_SlotFailCallBack != null )
		{
			m_SlotFailCallBack();
			m_SlotFailCallBack = null;
		}

		if( IsActive() == true )
		{
			SetActiveWindow( false );
		}
	}

	IEnumerator SlotFailCheck()
	{
		while( m_SlotFail.isPlaying == true )
		{
			yield return null;
		}

		SlotFailEffectEnd();
	}

	#endregion
}
