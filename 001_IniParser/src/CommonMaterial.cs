/*
 * A component that holds a material array assigned in the inspector.
 */
using UnityEngine;
 
public class CommonMaterial : MonoBehaviour 
{
    public Material[] m_Materials;
} 
