using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector drawer: keeps a number field between a minimum and a maximum.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class ClampAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public ClampAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
