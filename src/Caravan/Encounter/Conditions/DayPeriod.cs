/*
 * Tests whether the current game-time day period lies within a flag mask.
 */
using Caravan.GameTime;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Time/Day Period")]
	public class DayPeriod : CaravanCondition
	{
		[SerializeField]
		[EnumFlagMask]
		private global::Caravan.GameTime.DayPeriod period = (global::Caravan.GameTime.DayPeriod)(-1);

		[SerializeField]
		private bool equals = true;

		public override bool Validate(ConditionContext context)
		{
			// Parsed as ((mask & current) == current) == equals, so setting equals to false
			// inverts the test; the default mask of -1 has every bit set and matches any period.
			return (period & GameTimeManager.Instance.Period) == GameTimeManager.Instance.Period == equals;
		}
	}
}
