/*
 * A camera component that registers itself as Global.CameraAction and forwards shake requests to a
 * CCameraRun strategy, built in Awake from m_RunType. Shake ids are cast to int for the strategy.
 * IsShake exposes the strategy's m_bShake flag, which CCameraFollow reads every frame. SetMainUI
 * turns the terrain and default layers on or off for the main camera.
 */
using UnityEngine;
using System.Reflection;
using System.Diagnostics;

public class CCameraAction : MonoBehaviour
{
    public AnimationCurve[] m_ShakesPosX;
	public AnimationCurve[] m_ShakesPosZ;
	public Transform m_CameraTrans;
    public CCameraRun m_Run;
    public ECAMERA_RUN_TYPE m_RunType;

    [ Obfuscation( Exclude = true ) ]
    void Awake()
	{
		Global.CameraAction = this;
        
		// The run strategy is only created when each axis has exactly four curves and a
		// CCameraFollow sits on the same object. Otherwise Awake logs an error and stops early.
		if( 4 != m_ShakesPosX.Length || 4 != m_ShakesPosZ.Length ) {
			UnityEngine.Debug.LogError( "Shadkes.Length  != ESHAKE_ID.Max" );
			return;
		}

		if( null == gameObject.GetComponent<CCameraFollow>() ) {
			UnityEngine.Debug.LogError( "Add Component... CCameraFollow" );
			return;
		}

        m_Run = CCameraRun.Create( m_RunType, this );
    }

    [ Obfuscation( Exclude = true ) ]
    void OnDestroy()
    {
        Global.CameraAction = null;
    }

	public void ShakeCurve( ESHAKE_ID ShakeID, float fTime )
	{
        m_Run.ShakeCurve( (int)ShakeID, fTime );
	}

    public void StartShakeLoop( ESHAKE_ID ShakeID  )
    {
        m_Run.StartShakeLoop( (int)ShakeID );
	}

    public void StopShakeLoop()
    {
        m_Run.StopShakeLoop();
	}

	public bool IsShake()
	{
        return m_Run.m_bShake;
	}

    public void SetDefalutCameraPos( Vector3 CameraPos )
    {
        m_Run.UpdateCameraPos( CameraPos );
    }

	/// <summary>
	/// Calls to this method are removed at compile time unless UNITY_EDITOR is defined.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	void CheckUnityParameter()
	{
		if( null == m_CameraTrans ) {
			UnityEngine.Debug.LogWarning( "m_CameraTrans == null" );
			return;
		}
	}

    public void SetMainUI( bool Active )
    {
        if( null == Camera.main )
            return;
        
        if( Active ) {
            // Active set to true clears both layer bits, so the main camera stops drawing those
            // layers. False sets the bits again.
            Camera.main.cullingMask &= ~GlobalValue.MaskTerrain;
            Camera.main.cullingMask &= ~GlobalValue.MaskDefault;
        } else {
            Camera.main.cullingMask |= GlobalValue.MaskTerrain;
            Camera.main.cullingMask |= GlobalValue.MaskDefault;
        }
    }

}
