/*
 * An empty component class, which Unity pairs with a UIInput component.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Unity adds a UIInput if one is missing when this is attached.
/// </summary>
[RequireComponent(typeof(UIInput))]
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class UIInputOnGUI : MonoBehaviour
{

}
