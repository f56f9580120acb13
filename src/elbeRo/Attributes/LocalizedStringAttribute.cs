using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector drawer: the string field is a localization key, shown with its localized text.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class LocalizedStringAttribute : PropertyAttribute
	{
	}
}
