using UnityEngine;

/// <summary>
/// Anti-aliasing image effect of the main camera; the scripts only switch it on and off.
/// </summary>
public class CFXAA : MonoBehaviour
{
}
