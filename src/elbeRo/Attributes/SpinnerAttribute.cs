using System;
using UnityEngine;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector drawer: a number field with up and down buttons that step by the given amount.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class SpinnerAttribute : PropertyAttribute
	{
		public readonly float step;

		public SpinnerAttribute(float step)
		{
			this.step = step;
		}
	}
}
