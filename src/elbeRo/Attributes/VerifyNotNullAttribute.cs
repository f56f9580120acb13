using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector check: the field must reference something.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class VerifyNotNullAttribute : Attribute
	{
	}
}
