/// <summary>
/// Values shared across managers. g_DollyCam is the hit feedback of the main camera: it shakes the
/// camera rig (Global.CameraAction) with the damage or the critical curve.
/// </summary>
public class CommonValue
{
    public static CDollyCam g_DollyCam = new CDollyCam();

    public class CDollyCam
    {
        public float m_ShakingValue = 0.2f;     // 흔들림 시간(초)

        public void SetDollyCameraRotationEffect(float Time, bool bCritical)
        {
            if (Global.CameraAction == null || Global.CameraAction.m_Run == null)
                return;

            Global.CameraAction.ShakeCurve(bCritical ? ESHAKE_ID.Critical : ESHAKE_ID.Damaged, Time);
        }
    }
}
