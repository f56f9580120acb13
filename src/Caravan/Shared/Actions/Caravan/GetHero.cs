/*
 * Stores the first hero of the chosen profession in the local player's caravan into a parameter.
 */
using Caravan.Agent;
using elbeRo.Statemachine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Get Hero")]
	public class GetHero : CaravanAction
	{
		#region Parameters

		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		[SerializeField]
		private InstanceParameter hero;

		[SerializeField]
		private HeroProfessionType type = HeroProfessionType.CaravanMaster;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			// Set parameter
			base.OnStateEnter();

			List<HeroRecord> heroes = LocalPlayer.Instance.Record.CaravanRecord.GetHeroes(this.type);
			// FirstOrDefault writes null when no hero has that profession, so later actions should
			// check for it.
			this.hero.Value = heroes.FirstOrDefault();
		}

		#endregion
	}
}
