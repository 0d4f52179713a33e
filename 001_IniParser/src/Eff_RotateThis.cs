using UnityEngine;

/// <summary>
/// Spins the transform by rotationSpeed degrees per second on each axis, scaled by attack speed.
/// </summary>
public class Eff_RotateThis : CEffectControl
{
    public float rotationSpeedX = 0f;
    public float rotationSpeedY = 0f;
    public float rotationSpeedZ = 360f;
    public bool  local          = true;

    private Vector3     rotationVector;
    private float       speed;
    private Transform   trans;
    private Vector3     defEulerAngles;

    //--------------------------------------------------
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    protected override void Awake()
    {
        base.Awake();
        speed = 1f;
        trans = transform;
        defEulerAngles = trans.localEulerAngles;
        // The speeds are read once here, so changing them in the inspector later has no effect.
        rotationVector.Set(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
    }

    //---------------------------------------------
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void Update()
    {
        float delta = Time.deltaTime;
        if (speed != 1)
        {
            delta *= speed;
        }

        if (local)
        {
            trans.Rotate(rotationVector * delta);
        }
        else
        {
            trans.Rotate(rotationVector * delta, Space.World);
        }
    }
	//----------------------------------
	public override void Play()
    {
        // Play zeroes the rotation vector, so after Play the object stops spinning and returns to
        // its starting angles.
        rotationVector = Vector3.zero;
        trans.localEulerAngles = defEulerAngles;
    }

    //--------------------------------------------------
    public override void SetAttackSpeed(float AttackSpeed)
    {
        speed = AttackSpeed;
    }
}
