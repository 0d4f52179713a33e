/// <summary>
/// Spawn and despawn notice of a DynamicPoolObject.
/// </summary>
public delegate void DPO_Event();
