using System;
using UnityEngine;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector drawer: leaves some space after the field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class PostSpaceAttribute : PropertyAttribute
	{
		public readonly float height;

		public PostSpaceAttribute(float height)
		{
			this.height = height;
		}
	}
}
