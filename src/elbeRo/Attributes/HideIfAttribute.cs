using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector drawer: hides the field while another (bool) field has the given value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class HideIfAttribute : PropertyAttribute
	{
		public readonly string fieldName;
		public readonly bool value;

		public HideIfAttribute(string fieldName, bool value)
		{
			this.fieldName = fieldName;
			this.value = value;
		}
	}
}
