using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector check: the field (a string or a list) must not be empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class VerifyNotEmptyAttribute : Attribute
	{
	}
}
