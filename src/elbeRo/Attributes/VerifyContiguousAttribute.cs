using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector check: the list or array must not contain empty entries.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class VerifyContiguousAttribute : Attribute
	{
	}
}
