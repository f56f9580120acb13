using System;
using UnityEngine;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Declares a custom quality setting: its key, its value type and the value used when a quality level does not set it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class QualitySettingAttribute : Attribute
	{
		public string Key { get; set; }

		public Type Type { get; set; }

		public object DefaultValue { get; set; }
	}
}
