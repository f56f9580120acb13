using System;
using UnityEngine;

/// <summary>
/// Inspector drawer: the field is edited as an asset of the given type.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class CustomAssetAttribute : PropertyAttribute
{
	public readonly Type type;

	public CustomAssetAttribute(Type type)
	{
		this.type = type;
	}
}
