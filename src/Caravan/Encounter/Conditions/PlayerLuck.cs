/*
 * Compares the local player's record luck with a fixed number using the chosen comparer. Unlike
 * the quest conditions, it does not check for a missing player or record first.
 */
using elbeRo.Statemachine;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Player/Luck")]
	public class PlayerLuck : PlayerCondition
	{
		[SerializeField]
		private int luck = 0;
	
		[SerializeField]
		private Comparer comparer = Comparer.Greater;
	
		public override bool Validate(ConditionContext context = null)
		{
			LocalPlayer player = LocalPlayer.Instance;
            int num = player.Record.Luck;
			return StatemachineUtils.CompareInt(num, luck, comparer);
		}
	}
}
