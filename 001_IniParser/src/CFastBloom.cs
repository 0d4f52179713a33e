using UnityEngine;

/// <summary>
/// Bloom image effect of the main camera, switched by the post-effect option.
/// </summary>
public class CFastBloom : MonoBehaviour
{
    public Shader fastBloomShader;
    public float threshhold;
    public float intensity;
    public float blurSize;
    public int blurIterations;
}
