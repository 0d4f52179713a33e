/*
 * Runs close-up cutscenes that frame a monster or NPC model with a separate camera while the main
 * camera is turned off. One cutscene camera is cloned from a template the first time a model is
 * framed and is kept across scene loads. Its starting culling mask is saved, so each framing adds
 * the target's layer and hiding resets the mask. An instance cutscene runs in order:
 * ShowIndunCutScene looks up the definitions, snaps the position to the navigation mesh, pauses
 * auto hunting and movement, and plays the director window cuts, and ShowMonsterCutScene then
 * spawns the model once its pool is ready. HideIndunCutScene undoes this and resumes auto hunting
 * only if it was paused.
 */
using UnityEngine;

public class CCutSceneManager
{
	//============================================================================================================================================
	//
	// Private Property
	//
	//============================================================================================================================================

	private CCutSceneCamera			m_CutSceneCamera			= null;
	/// <summary>
	/// Model spawned for the current monster cutscene, deleted before each new show and on hide.
	/// </summary>
	private CMonsterModelControl	m_MonsterModel				= null;
	/// <summary>
	/// True only when ShowIndunCutScene stopped auto hunting, so HideIndunCutScene resumes it only
	/// in that case.
	/// </summary>
	private bool					m_IsAutoHunting				= false;
	/// <summary>
	/// Base mask that each framing ORs one layer bit onto and that hiding restores.
	/// </summary>
	private int						m_DefaultCullingMask		= 0;
	/// <summary>
	/// Revival window remaining time captured when a monster cutscene opens over it, written back
	/// as its show time on hide.
	/// </summary>
	private float					m_RevivalTime				= 0.0f;
	private bool					m_IsIndunCutScene			= false;

	//============================================================================================================================================
	//
	// Public Methods
	//
	//============================================================================================================================================

	public bool IsIndunCutScene
	{
		get
		{
			return m_IsIndunCutScene;
		}
	}

	//============================================================================================================================================
	//
	// Private Methods
	//
	//============================================================================================================================================

	// 컷씬 카메라의 오브젝트 생성 및 초기화
	private void CreateCutSceneCamera()
	{
		// Creation happens at most once, so the saved mask is always the clone's starting value.
		if( null != m_CutSceneCamera )
		{
			return;
		}

		GameObject goCutSceneCamera = Global.WindowMgr.Win_Root.m_CutSceneCamera;
		if( null == goCutSceneCamera )
		{
			Debug.Log( "SetCamera Err1" );
			return;
		}

		goCutSceneCamera = GameObject.Instantiate( goCutSceneCamera ) as GameObject;
		if( null == goCutSceneCamera )
		{
			Debug.Log( "SetCamera Err2" );
			return;
		}

		m_CutSceneCamera = goCutSceneCamera.GetComponent<CCutSceneCamera>();
		if( null == m_CutSceneCamera )
		{
			Debug.Log( "SetCamera Err3" );
			return;
		}

		// Read before any layer bit is added, so it holds the template's own mask.
		m_DefaultCullingMask = m_CutSceneCamera.camera.cullingMask;
		// Kept across scene loads so later cutscenes reuse the same camera.
		GameObject.DontDestroyOnLoad( m_CutSceneCamera.gameObject );
	}

	//============================================================================================================================================
	//
	// Public Methods
	//
	//============================================================================================================================================

	// 해당 모델을 가까이 찍는 처리를 한다.
	public void SetNpcModelCutScene( CBaseModelControl Target )
	{
		SetModelCutScene( Target, ELayerName.Npc );
	}

	public void SetMonsterModelCutScene( CBaseModelControl Target )
	{
		SetModelCutScene( Target, ELayerName.Monster );
	}

	/// <summary>
	/// A non-null target shows the cutscene and null hides it.
	/// </summary>
	public void SetModelCutScene( CBaseModelControl Target, ELayerName LayerName )
	{
		if ( null != Target )
		{
			CreateCutSceneCamera();
			m_CutSceneCamera.gameObject.SetActive( true );

			// 모델 반지름의 좌우 크기(RedBook의 특별몬스터 등에서 가까이 찍을때의 처리 기준값)
			float fCutSceneCamPosBias = 0.0f;
			// Wide models use three radii and tall ones use 1.5 heights plus the height-radius
			// gap: radius 2, height 1 gives 6, and radius 1, height 2 gives 3 + 1 = 4.
			if ( Target.ModelRadius > Target.ModelHeight )
			{
				fCutSceneCamPosBias = Target.ModelRadius * 3.0f;
			}
			else
			{
				fCutSceneCamPosBias = (Target.ModelHeight * 1.5f) + Mathf.Abs( Target.ModelHeight - Target.ModelRadius );
			}

			// 몬스터의 위치에 맞게 값을 보정한다.
			Vector3 vModelpos = Target.m_ModelTransform.position + Target.m_ModelTransform.forward * fCutSceneCamPosBias;
			// The camera sits in front of the model along its forward direction, and both the
			// camera and its look target are raised by ModelCenter so the view is level with the
			// model's center.
			vModelpos.y += Target.ModelCenter;
			m_CutSceneCamera.transform.position = vModelpos;

			Vector3 vLookAt = Target.m_ModelTransform.position;
			vLookAt.y += Target.ModelCenter;
			m_CutSceneCamera.transform.LookAt( vLookAt );

			// 레이어값 설정
			m_CutSceneCamera.camera.cullingMask = m_DefaultCullingMask | 1 << LayerMask.NameToLayer( LayerName.ToString() );

			// With the target layer added to the mask, the main UI switch is set and the current
			// camera is disabled, leaving the cutscene camera as the only view; the hide branch
			// reverses both.
			if ( null != Global.CameraAction )
			{
				Global.CameraAction.SetMainUI( true );
			}

			if ( null != Global.CurrentCamera )
			{
				Global.CurrentCamera.camera.enabled = false;
			}
		}
		else
		{
			// Hiding before any show does nothing.
			if ( null == m_CutSceneCamera )
			{
				return;
			}

			m_CutSceneCamera.gameObject.SetActive( false );

			if ( null != Global.CurrentCamera )
			{
				Global.CurrentCamera.camera.enabled = true;
			}

			if ( null != Global.CameraAction )
			{
				Global.CameraAction.SetMainUI( false );
			}

			// 레이어값 설정
			m_CutSceneCamera.camera.cullingMask = m_DefaultCullingMask;
		}
	}

	public void ShowMonsterCutScene( ushort MonsterId, Vector3 Pos, float LookAt, float CamAngle, uint AniId )
	{
		// The previous model is removed first, so at most one exists and the null check below
		// always passes.
		if(m_MonsterModel != null )
		{
			CBaseModelControl DeleteTarget = m_MonsterModel;
			CViewModel.DeleteModel(ref DeleteTarget);
			m_MonsterModel = null;
		}

		// 모델 컨트롤
		if ( null == m_MonsterModel)
		{
			SMonsterDEF? sMonsterDEF = Global.DataMgr.GetMonsterDef( MonsterId );

			if (sMonsterDEF.HasValue == false)
			{
				return;
			}

			// Pool sizes follow the monster class: boss 1, Master 4, normal 8, and any other class
			// keeps the default 8.
			int iDynamicPoolCount = 8;
			int iDynamicPerCount = 8;
			EMONSTER_CLASS kClass = (EMONSTER_CLASS)sMonsterDEF.Value.Class;
			switch(kClass)
			{
			case EMONSTER_CLASS.EMONSTER_CLASS_BOSS:
			{
				iDynamicPoolCount = 1;
				iDynamicPerCount = 1;
			}break;
			case EMONSTER_CLASS.Master:
			{
				iDynamicPoolCount = 4;
				iDynamicPerCount = 4;
			}break;
			case EMONSTER_CLASS.EMONSTER_CLASS_NORMAL:
			{
				iDynamicPoolCount = 8;
				iDynamicPerCount = 8;		
			}break;
			}					
		
			// Creating, framing and animating the model and hiding windows all happen in the
			// delegate passed to CheckDynamicPool, not directly in this method.
			Global.ObjectMgr.CheckDynamicPool(sMonsterDEF.Value.ModelId, iDynamicPoolCount, 1, false, 0, true, iDynamicPerCount, 
				20.0f, false, delegate() {

				CViewModel.CreateMonsterModel( MonsterId, Pos, out m_MonsterModel );
				// The camera is placed along the heading set by LookAt, and then the model turns
				// by CamAngle more: with LookAt 90 and CamAngle 30, the camera follows heading 90
				// and the model ends at LookAt(120).
				m_MonsterModel.LookAt( LookAt );
				SetMonsterModelCutScene( m_MonsterModel );
				m_MonsterModel.LookAt( LookAt + CamAngle );

				if( true == CRevivalWindow.IsOpen() )
				{
					// 부활창이 열린 후에 조건에 의해서 계속 닫혀있는 것을 막아야 하기 때문에
					CRevivalWindow RevivalWindow = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
					if( null != RevivalWindow )
					{
						m_RevivalTime = RevivalWindow.RemainTime;
					}
				}
				// Every window except the director and revival windows is hidden.
				EWINDOW_ID[] OpenWindows = {EWINDOW_ID.DirectorWindow,
											EWINDOW_ID.RevivalWindow};
				Global.WindowMgr.HideWindowAll(OpenWindows);

				// An AniId of 0 means no animation is played.
				if( 0 != AniId)
				{
					CBaseModelControl AniTarget = m_MonsterModel;
					CViewModel.SetAni( ref AniTarget, (uint)AniId, WrapMode.Once );
				}
			} );
		}			
	}

	public void HideMonsterCutScene()
	{
		if(m_MonsterModel != null )
		{
			CBaseModelControl DeleteTarget = m_MonsterModel;
			CViewModel.DeleteModel(ref DeleteTarget);
			m_MonsterModel = null;
		}

		// Passing null takes the hide branch, which re-enables the main camera and resets the
		// mask.
		Global.CutSceneManager.SetMonsterModelCutScene( null );
		Global.WindowMgr.ShowBaseWindow();

		if( true == CRevivalWindow.IsOpen() )
		{
			CRevivalWindow RevivalWindow = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			if( null != RevivalWindow )
			{
				// The saved time is written back only while the window still has remaining time.
				if( 0 != RevivalWindow.RemainTime)
				{
					RevivalWindow.m_ShowTime = m_RevivalTime;
				}

				if( !RevivalWindow.IsActive())
				{
					RevivalWindow.SetActiveWindow(true);
				}
			}
		}
	}

	public void ShowIndunCutScene( ushort CutSceneID )
	{
		// Set before the lookups, so it stays true even when a lookup fails and the method returns
		// early.
		m_IsIndunCutScene = true;

		SCutSceneDef? CutScene = Global.DataMgr.GetCutSceneDef( CutSceneID );

		if (CutScene.HasValue)
		{
			// An ObjectId of 0 means no monster to show.
			if (CutScene.Value.ObjectId == 0)
			{
				return;
			}
			SMonsterDEF? sMonster = Global.DataMgr.GetMonsterDef(CutScene.Value.ObjectId);

			if(sMonster.HasValue == false)
			{
				return;
			}

			uint nMonsterNameId = sMonster.Value.NameId;
			// The definition's PosY is used as world Z, and the height is left to the snap below.
			Vector3 Pos = new Vector3( CutScene.Value.PosX, 0, CutScene.Value.PosY );

			Navigation.CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref Pos);

			m_IsAutoHunting = false;

			if( true == Global.HERO.ObjectState.IsAutoHunting )
			{		
				Global.HERO.AutoManager.StopAutoHunting();
				m_IsAutoHunting = true;
			}

			if( Global.HERO != null )
			{
				Global.HERO.MoveStop();
			}

			CDirectorWindow DirectorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>( EWINDOW_ID.DirectorWindow );

			// The monster cut and the model appear only once the boss cut's callback runs.
			DirectorWindow.ShowBossMonsterCut( CutScene.Value.AtlasId, delegate() {
				DirectorWindow.ShowMonsterCut( nMonsterNameId, CutScene.Value.GameTextId1, CutScene.Value.GameTextId2 );
				ShowMonsterCutScene( CutScene.Value.ObjectId, Pos, CutScene.Value.LookAt, CutScene.Value.CamAngle, CutScene.Value.AniId );
			} );
		}
	}

	public void HideIndunCutScene()
	{
		m_IsIndunCutScene = false;

		// The model and camera are restored before the director cut is hidden.
		HideMonsterCutScene();

		CDirectorWindow DirectorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>( EWINDOW_ID.DirectorWindow );
		DirectorWindow.HideMonsterCut();

		if( true == m_IsAutoHunting )
		{
			m_IsAutoHunting = false;
			Global.HERO.AutoManager.AutoHunting();
		}
	}
}
