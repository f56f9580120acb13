using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// Inspector drawer: shows an array or list as a reorderable list.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class ReorderableListAttribute : PropertyAttribute
	{
		public readonly bool draggable;
		public readonly bool foldable;
		public readonly bool addable;
		public readonly bool removable;

		public ReorderableListAttribute(bool draggable = true, bool foldable = false, bool addable = true, bool removable = true)
		{
			this.draggable = draggable;
			this.foldable = foldable;
			this.addable = addable;
			this.removable = removable;
		}
	}
}
