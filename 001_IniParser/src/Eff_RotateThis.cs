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
        // The speeds are read here and again on Play, so inspector changes take effect on the next Play.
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
        // Play restores the rotation vector, so after Play the object spins again from
        // its starting angles.
        rotationVector.Set(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
        trans.localEulerAngles = defEulerAngles;
    }

    //--------------------------------------------------
    public override void SetAttackSpeed(float AttackSpeed)
    {
        speed = AttackSpeed;
    }
}
