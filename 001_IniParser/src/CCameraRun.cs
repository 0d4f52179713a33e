/*
 * An abstract shake strategy driven by CCameraAction. Create returns the CCameraRunDEF
 * implementation for DEF. For any other run type, it logs an error and returns null. m_bShake is
 * the flag that CCameraAction.IsShake reports.
 */
using UnityEngine;

public abstract class CCameraRun
{
    public CCameraAction m_ParentCameraAction = null;
    public ECAMERA_RUN_TYPE m_RunType;
    public bool m_bShake;


    public abstract void ShakeCurve( int ShakeID, float fTime );

    public abstract void StartShakeLoop( int ShakeID );

    public abstract void StopShakeLoop();

    public abstract void UpdateCameraPos( Vector3 CameraPos );

    public static CCameraRun Create( ECAMERA_RUN_TYPE eType, CCameraAction Parent )
    {
        switch( eType ) {
            case ECAMERA_RUN_TYPE.DEF:
                return new CCameraRunDEF( Parent );
        }

        UnityEngine.Debug.LogError( "Out of Range... ECAMERA_RUN_TYPE: " + eType.ToString() );

        return null;
    }

}
