/*
 * Keeps the camera at a fixed offset behind and above a target, by default the hero's model, and
 * animates zooms between camera option presets. LateUpdate places the camera every frame. While
 * CCameraAction reports a shake, Update skips the target search and the computed position goes to
 * the shake runner. SetZoom captures start and end values and starts Co_ZoomUpdate, which
 * interpolates distance, height, pitch and the clip planes. Field-specific fog and far-clip rules
 * are applied at the start and at the end of a zoom.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;

[ ExecuteInEditMode ]
public class CCameraFollow : MonoBehaviour
{
	Transform m_Transform;
	Transform m_Target;

	/// <summary>
	/// These are per-second progress rates. Co_ZoomUpdate multiplies them by frame time and
	/// finishes a value once its progress reaches 1.
	/// </summary>
	float m_DistRate;
	float m_HeightRate;
	float m_RotRate;
	float m_NearRate;
	float m_FarRate;

	float m_ZoomDist;
	float m_ZoomHeight;
	Vector3 m_ZoomRot;
	float m_ZoomNear;
	float m_ZoomFar;

	float m_ZoomStartDist;
	float m_ZoomStartHeight;
	Vector3 m_ZoomStartRot;
	float m_ZoomStartNear;
	float m_ZoomStartFar;

	/// <summary>
	/// LateUpdate uses these as the offset from the target: m_Dist back along world -Z and m_Height
	/// up along world Y.
	/// </summary>
	public float m_Dist = 10.0f;
	public float m_Height = 10.0f;

	/// <summary>
	/// Euler angles in degrees. Only X, the pitch, is ever given a non-zero value here.
	/// </summary>
	public Vector3 m_CamRot = new Vector3( 45, 0, 0 );

	/// <summary>
	/// This is true while a zoom coroutine runs, and it blocks new SetZoom calls until the
	/// coroutine clears it.
	/// </summary>
	bool m_bZoom;

	SCameraOption m_DefaultOption;

	bool m_bTargetSearch = true;

	CCameraAction m_CameraAction;

    /// <summary>
    /// Fog start distance captured when a zoom begins. A value of 0 means the zoom leaves the fog
    /// start alone.
    /// </summary>
    float m_FogStartDistStart = 0;

	public Transform Target
	{
		get { return m_Target; }
		set { m_Target = value; }
	}

    public bool TargetSearch
	{
		get { return m_bTargetSearch; }
		set { m_bTargetSearch = value; }
	}

    [ Obfuscation( Exclude = true ) ]
    void Awake()
	{
		m_Transform = GetComponent<Transform>();
		
		Global.CurrentCamera = this;
	
		// The hero may not exist yet during Awake, so Update retries the search every frame while
		// the target is null.
		if( null != Global.HERO && null != Global.HERO.Unit && m_bTargetSearch ) {
			m_Target = Global.HERO.Unit.ModelTransform;
		}

        if( null != Global.GameMgr ) 
            m_DefaultOption = Global.GameMgr.m_Option.CameraOptions[ 0 ];

        m_CameraAction = gameObject.GetComponent<CCameraAction>();

        if( null == m_CameraAction )
            UnityEngine.Debug.LogWarning( "m_CameraAction == null" );
    }


    [ Obfuscation( Exclude = true ) ]
    void OnDestroy()
    {
        Global.CurrentCamera = null;
    }

    // Update is called once per frame
    [ Obfuscation( Exclude = true ) ]
    void Update()
	{
        // 쉐이킹 중 일때...
        if( Global.CameraAction != null &&
            Global.CameraAction.IsShake() ) {
            return;
        }

	    if( m_Target == null && m_bTargetSearch && Global.HERO != null && Global.HERO.Unit != null ) {
            m_Target = Global.HERO.Unit.ModelTransform;
            // The selected view preset is applied once, when the target is first found.
            SetZoomOption();
		}
	}
    
	// LateUpdate is called once per frame after update
    [ Obfuscation( Exclude = true ) ]
    void LateUpdate() 
	{
		if( null != m_Target ) {
			// Example: a target at (0,0,0) with a distance of 10 and a height of 10 puts the
			// camera at (0,10,-10), pitched down 45 degrees by the default m_CamRot. The offset
			// ignores the target's rotation.
			m_Transform.position = m_Target.position - Vector3.forward * m_Dist + Vector3.up * m_Height;
			m_Transform.rotation = Quaternion.Euler( m_CamRot );

            if( Global.CameraAction != null &&
                Global.CameraAction.IsShake() ) {
                // During a shake, the follow position just computed is handed to the run strategy
                // as its base position.
                m_CameraAction.SetDefalutCameraPos( m_Transform.position );
            }
		}
	}

	public void SetZoom( float ZoomDelayTime, SCameraOption CO )
	{
		// A zoom already in progress wins, and calls made during it are dropped, not queued.
		if( m_bZoom )
			return;

        Global.GameMgr.m_Option.SetZoomTerrain();

        m_ZoomDist = CO.FollowDist;
        m_ZoomHeight = CO.FollowHeight;
        m_ZoomRot = new Vector3( CO.FollowRot, 0, 0 );
        m_ZoomNear = CO.Near;
        // The zoom's far target is set before the field rules run, because stadium and dungeon
        // fields may replace it with the field's own far clip.
        m_ZoomFar = CO.Far;
  
        SetExceptionCameraAndFog( true );

        Camera.main.fieldOfView = CO.FOV;

        m_ZoomStartDist = m_Dist;
        m_ZoomStartHeight = m_Height;
        m_ZoomStartRot = m_CamRot;

        // 초기화 
        m_ZoomStartNear = Camera.main.nearClipPlane;
        // The start clip planes are read after the field rules have run, so a far clip those rules
        // wrote directly becomes the zoom's starting value.
        m_ZoomStartFar = Camera.main.farClipPlane;

        // When start and target differ, the two distances cancel and each rate equals 1 /
        // ZoomDelayTime. With a 0.5 s delay, progress grows by 2 per second: it is halfway after
        // 0.25 s and complete after 0.5 s.
        m_DistRate = 1 / Mathf.Abs( m_ZoomStartDist - m_ZoomDist ) *
            ( Mathf.Abs( m_ZoomStartDist - m_ZoomDist ) / ZoomDelayTime );

        m_HeightRate = 1 / Mathf.Abs( m_ZoomStartHeight - m_ZoomHeight ) *
            ( Mathf.Abs( m_ZoomStartHeight - m_ZoomHeight ) / ZoomDelayTime );

        m_RotRate = 1 / Vector3.Distance( m_ZoomStartRot, m_ZoomRot ) *
            ( Vector3.Distance( m_ZoomStartRot, m_ZoomRot ) / ZoomDelayTime );

        m_NearRate = 1 / Mathf.Abs( m_ZoomStartNear - m_ZoomNear ) *
            ( Mathf.Abs( m_ZoomStartNear - m_ZoomNear ) / ZoomDelayTime );

        m_FarRate = 1 / Mathf.Abs( m_ZoomStartFar - m_ZoomFar ) *
            ( Mathf.Abs( m_ZoomStartFar - m_ZoomFar ) / ZoomDelayTime );

        // The fog start is only interpolated when view index 0 is active. Any other view stores 0,
        // which turns that interpolation off.
        if( 0 == Global.GameMgr.m_Option.CameraViewIndex )
            m_FogStartDistStart = RenderSettings.fogStartDistance;
        else
            m_FogStartDistStart = 0;

		m_bZoom = true;
		// The coroutine is started by its string name, so renaming Co_ZoomUpdate means changing
		// this string too.
		StartCoroutine( "Co_ZoomUpdate" );
	}

	public void ResetZoomDefault()
	{
		SCameraOption CO = m_DefaultOption;

		m_Dist = CO.FollowDist;
		m_Height = CO.FollowHeight;
		m_CamRot = new Vector3( CO.FollowRot, 0, 0 );
		Camera.main.farClipPlane = CO.Far;
		Camera.main.nearClipPlane = CO.Near;
		Camera.main.fieldOfView = CO.FOV;
	}

	public void SetZoomOption()
	{
		// Applies the currently selected view preset. The field rules then override the far clip
		// and the fog directly, because ChangeZoom is false.
		SCameraOption CO = Global.GameMgr.m_Option.CameraOptions[ Global.GameMgr.m_Option.CameraViewIndex ];

		m_Dist = CO.FollowDist;
		m_Height = CO.FollowHeight;
		m_CamRot = new Vector3( CO.FollowRot, 0, 0 );
		Camera.main.farClipPlane = CO.Far;
		Camera.main.nearClipPlane = CO.Near;
		Camera.main.fieldOfView = CO.FOV;

        SetExceptionCameraAndFog( false );
	}

	public void SetCameraView( int CameraViewIndex )
	{
		// Applies the given preset immediately, without fog or field rules, and does not change
		// CameraViewIndex.
		SCameraOption CO = Global.GameMgr.m_Option.CameraOptions[ CameraViewIndex ];

		m_Dist = CO.FollowDist;
		m_Height = CO.FollowHeight;
		m_CamRot = new Vector3( CO.FollowRot, 0, 0 );
		Camera.main.farClipPlane = CO.Far;
		Camera.main.nearClipPlane = CO.Near;
		Camera.main.fieldOfView = CO.FOV;

		CFXAA FXAA = Camera.main.gameObject.GetComponent<CFXAA>();
		// FXAA is re-enabled when present and added otherwise, so the main camera ends up with an
		// active CFXAA.
		if( null != FXAA ) {
			FXAA.enabled = true;
		} else {
			FXAA = Camera.main.gameObject.AddComponent<CFXAA>();
		}
	}

    // 지형에 따른 예외처리..
    void SetExceptionCameraAndFog( bool ChangeZoom )
    {
        // Does nothing when the current field has no definition. A CameraFar of 0 in the
        // definition keeps the existing far clip.
        SFieldDEF? Field = Global.DataMgr.GetFieldDef( Global.SceneMgr.CurrentFieldID );

        if( !Field.HasValue )
            return;

        switch( Field.Value.Fog ) {
            case ( byte )EFIELD_FOG.NORMAL:       // 일반
                if( Field.HasValue && 
                    0 != Field.Value.CameraFar )
                    Camera.main.farClipPlane = Field.Value.CameraFar;
                break;
            case ( byte )EFIELD_FOG.FRONT:        // 시점에 따른 fog on
                SetDefFog( true );

                if( Field.HasValue &&
                    0 != Field.Value.CameraFar )
                    Camera.main.farClipPlane = Field.Value.CameraFar;
                break;
            case ( byte )EFIELD_FOG.LONG:         // 조금 멀다.
                // A LONG field only turns fog on, and only in the Long view. The end-of-zoom
                // handler turns it off again in other views.
                if( ECameraViewType.Long == ( ECameraViewType )Global.GameMgr.m_Option.CameraViewIndex && false == RenderSettings.fog )
                    RenderSettings.fog = true;
                
                if( Field.HasValue &&
                    0 != Field.Value.CameraFar )
                    Camera.main.farClipPlane = Field.Value.CameraFar;
                break;
            case ( byte )EFIELD_FOG.JAMSIL_STADIUM:       // 잠실 경기장
                // The stadium override applies only in view index 0. With ChangeZoom, it replaces
                // the zoom target instead of the live far clip, so the coroutine ends on the
                // field's value.
                if( Field.HasValue && 
                    0 == Global.GameMgr.m_Option.CameraViewIndex ) {
                    if( ChangeZoom ) {
                        if( 0 != Field.Value.CameraFar )
                            m_ZoomFar = Field.Value.CameraFar;
                    }
                    else if( 0 != Field.Value.CameraFar )
                        Camera.main.farClipPlane = Field.Value.CameraFar;
                }

                SetDefFog( true );
                break;
            case ( byte )EFIELD_FOG.DUNGEON:       // 던전         
                if( Field.HasValue ) {
                    if( ChangeZoom ) {
                        if( 0 != Field.Value.CameraFar )
                            m_ZoomFar = Field.Value.CameraFar;
                    }
                    else if( 0 != Field.Value.CameraFar )
                        Camera.main.farClipPlane = Field.Value.CameraFar;
                }

                SetDefFog( true );
                break;
            default:
                UnityEngine.Debug.LogError( "Out of Range... value:" + Field.Value.Fog );
                break;
        }

    }

    // 원래 지형에 따른 예외처리..
    void SetEndZoomExceptionCameraAndFog()
    {
        // Runs once after a zoom finishes. Only LONG fields are adjusted; the other cases leave
        // settings as the zoom left them.
        SFieldDEF? Field = Global.DataMgr.GetFieldDef( Global.SceneMgr.CurrentFieldID );

        if( !Field.HasValue )
            return;

        switch( Field.Value.Fog ) {
            case ( byte )EFIELD_FOG.NORMAL:       // 일반
                break;
            case ( byte )EFIELD_FOG.FRONT:        // 시점에 따른 fog on
                break;
            case ( byte )EFIELD_FOG.LONG:         // 조금 멀다.
                if( ECameraViewType.Long != ( ECameraViewType )Global.GameMgr.m_Option.CameraViewIndex ) {
                    if( RenderSettings.fog )
                        RenderSettings.fog = false;

                    // Restores the fog start captured in SetZoom, which the coroutine had moved
                    // toward the fog end distance.
                    if( m_FogStartDistStart != 0 )
                        RenderSettings.fogStartDistance = m_FogStartDistStart;
                }
                break;
            case ( byte )EFIELD_FOG.JAMSIL_STADIUM:       // 잠실 경기장
                break;
            case ( byte )EFIELD_FOG.DUNGEON:       // 던전 
                break;
            default:
                break;
        }
    }

	// 평소에 멀리 보이는 OBJ가 많은 지형의 포그 처리 
    void SetDefFog( bool ChangeFogColor )
	{
        // The view index is cast to ECameraViewType. A value outside Short, Long and Front logs an
        // error and changes nothing.
        switch( ( ECameraViewType )Global.GameMgr.m_Option.CameraViewIndex ) {
            case ECameraViewType.Short:
                if( RenderSettings.fog )
                    RenderSettings.fog = false;
                break;
            case ECameraViewType.Long:
                if( RenderSettings.fog )
                    RenderSettings.fog = false;
                break;
            case ECameraViewType.Front:
                // Fog settings are written only when fog is currently off; if it is already on,
                // its color and distances stay as they are. The linear fog then fades between 43
                // and 60 units.
                if( !RenderSettings.fog ) {
                    if( ChangeFogColor )
                         RenderSettings.fogColor = new Color( 0.68f, 0.68f, 0.68f, 1.0f );

                    RenderSettings.fog = true;
                    if( RenderSettings.fogMode != FogMode.Linear )
                        RenderSettings.fogMode = FogMode.Linear;
                    if( RenderSettings.fogDensity != 0.02f )
                        RenderSettings.fogDensity = 0.02f;
                    if( RenderSettings.fogStartDistance != 43 )
                        RenderSettings.fogStartDistance = 43;
                    if( RenderSettings.fogEndDistance != 60 )
                        RenderSettings.fogEndDistance = 60;
                            
                }
                break;
            default:
                UnityEngine.Debug.LogError( "Out of Range camera" );
                break;
        }
	}

	// Zoom Update...
	IEnumerator Co_ZoomUpdate()
	{
		float DistDelta = 0;
		float HeightDelta = 0;
		float RotDelta = 0;
		float NearDelta = 0;
		float FarDelta = 0;

		// A value that reaches its target is held there until all five values are done.
		bool bDist = false;
		bool bHeight = false;
		bool bRot = false;
		bool bNear = false;
        bool bFar = false;

        while( m_bZoom ) {
            DistDelta += Time.deltaTime * m_DistRate;
            HeightDelta += Time.deltaTime * m_HeightRate;
            RotDelta += Time.deltaTime * m_RotRate;
            NearDelta += Time.deltaTime * m_NearRate;
            FarDelta += Time.deltaTime * m_FarRate;

            if( DistDelta < 1 )
                m_Dist = Mathf.Lerp( m_ZoomStartDist, m_ZoomDist, DistDelta );
            else {
                m_Dist = m_ZoomDist;
                bDist = true;
            }

            if( HeightDelta < 1 )
                m_Height = Mathf.Lerp( m_ZoomStartHeight, m_ZoomHeight, HeightDelta );
            else {
                m_Height = m_ZoomHeight;
                bHeight = true;
            }

            if( RotDelta < 1 ) {

                m_CamRot = Vector3.Lerp( m_ZoomStartRot, m_ZoomRot, RotDelta );

                // The fog start follows the pitch progress, moving from its captured value toward
                // the current fog end distance.
                if( m_FogStartDistStart != 0 )
                    RenderSettings.fogStartDistance = Mathf.Lerp( m_FogStartDistStart, RenderSettings.fogEndDistance, RotDelta );
            }
            else {
                m_CamRot = m_ZoomRot;
                bRot = true;
            }

            if( NearDelta < 1 )
                Camera.main.nearClipPlane = Mathf.Lerp( m_ZoomStartNear, m_ZoomNear, NearDelta );
            else {
                Camera.main.nearClipPlane = m_ZoomNear;
                bNear = true;
            }

            if( FarDelta < 1 )
                Camera.main.farClipPlane = Mathf.Lerp( m_ZoomStartFar, m_ZoomFar, FarDelta );
            else {
                Camera.main.farClipPlane = m_ZoomFar;
                bFar = true;
            }

            // The loop ends only when all five values have finished, and each pass waits one
            // frame.
            if( bDist && bHeight && bRot && bNear && bFar ) {
                m_bZoom = false;
            }

            yield return null;
        }

        SetEndZoomExceptionCameraAndFog();
	}
}
