using System;
using UnityEngine;

namespace elbeRo
{
	/// <summary>
	/// An int range, set in the inspector.
	/// </summary>
	[Serializable]
	public struct MinMaxInt
	{
		public int min;
		public int max;

		public MinMaxInt(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// A random value from min to max; max is included only if <paramref name="inclusive"/> is set.
		/// </summary>
		public int RandomRange(bool inclusive)
		{
			return UnityEngine.Random.Range(min, inclusive ? max + 1 : max);
		}

		/// <summary>
		/// The range with both bounds multiplied by factor (rounded).
		/// </summary>
		public MinMaxInt Scale(float factor)
		{
			return new MinMaxInt(Mathf.RoundToInt(min * factor), Mathf.RoundToInt(max * factor));
		}
	}
}
