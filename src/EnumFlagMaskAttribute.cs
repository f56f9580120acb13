using System;
using UnityEngine;

/// <summary>
/// Inspector drawer: shows a [Flags] enum field as a mask, with a toggle per flag.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class EnumFlagMaskAttribute : PropertyAttribute
{
}
