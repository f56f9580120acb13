using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector check: the string field must be a key of the localization table.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class VerifyLocalizationAvailableAttribute : Attribute
	{
	}
}
