using UnityEngine;

/// <summary>
/// This is for replacing ExposeProperty.cs to accelerate when inspecting
/// Using ShowInInspectorAttribute etc.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute {}
