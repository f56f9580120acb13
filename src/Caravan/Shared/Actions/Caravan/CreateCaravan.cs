/*
 * Builds a new caravan for the local player from randomized rules and stores its record in a
 * parameter. The counts of heroes, auxiliaries and items are rolled first. Then the caravan is
 * created, heroes are added through AddHero, auxiliaries are placed in sub-caravans with free
 * slots, and items are drawn from a weighted list. Heroes come before auxiliaries, so that the
 * sub-caravans the auxiliaries need already exist.
 */
using Caravan.Agent;
using Caravan.Attributes;
using Caravan.GameTime;
using Caravan.ItemSystem;
using Caravan.Shared.Actions.Caravan;
using elbeRo;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Create Caravan")]
	public class CreateCaravan : CaravanAction
	{
		#region Nested
		
		/// <summary>
		/// One item choice, with a weight from 0 to 100000 that the weighted random list reads
		/// through RandomWeight.
		/// </summary>
		[Serializable]
		private class ItemTemplate : IHasRandomWeight
		{
			public Item item;
			[Range(0, 100000)]
			public float weight;

			#region IHasRandomWeight

			public float RandomWeight
			{
				get { return this.weight; }
			}

			#endregion
		}

		#endregion

		#region Parameters

		/// <summary>
		/// Must be a parameter reference, because it receives the new caravan record.
		/// </summary>
		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		[SerializeField]
		private InstanceParameter targetParameter;

		[HideInInspector]
		[SerializeField]
		private AgentSettings[] possibleHeroes;
		[HideInInspector]
		[SerializeField]
		private AgentSettings[] possibleAuxiliaries;
		[HideInInspector]
		[SerializeField]
		private System.Collections.Generic.List<ItemTemplate> possibleItems = new System.Collections.Generic.List<ItemTemplate>();

		[SerializeField]
		private IntParameter minHeroLevel;
		[SerializeField]
		private IntParameter maxHeroLevel;

		[SerializeField]
		private IntParameter minNumHeroes;
		[SerializeField]
		private IntParameter maxNumHeroes;
		[SerializeField]
		private IntParameter minNumAuxiliaries;
		[SerializeField]
		private IntParameter maxNumAuxiliaries;

		[SerializeField]
		private IntParameter minCredits;
		[SerializeField]
		private IntParameter maxCredits;

		[SerializeField]
		private IntParameter minNumItems;
		[SerializeField]
		private IntParameter maxNumItems;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Setup dice
			elbeRo.WeightedRandomList <ItemTemplate> dice = new elbeRo.WeightedRandomList<ItemTemplate>(this.possibleItems);

			// Generate rule numbers
			int numHeroes = UnityEngine.Random.Range(this.minNumHeroes, this.maxNumHeroes + 1);
			// Random.Range with int arguments excludes its upper bound, so the +1 makes the
			// maximum reachable: a minimum of 1 and a maximum of 3 gives 1, 2 or 3.
			int numAuxiliaries = UnityEngine.Random.Range(this.minNumAuxiliaries, this.maxNumAuxiliaries + 1);
			int numItems = UnityEngine.Random.Range(this.minNumItems, this.maxNumItems + 1);

			// The caravan is created before any agent is generated, because every later step
			// writes into its record.
			CaravanController controller = CaravanManager.CreateCaravanForPlayer(LocalPlayer.Instance);
			CaravanRecord record = controller.Record;

			// Generate heroes
			for (int i = 0; i < numHeroes; i++)
			{
				// Get agent
				AgentSettings settings = possibleHeroes.RandomElement();

				// Setup hero
				HeroRecord hero = AgentUtility.CreateOrLoadAgentRecord(settings) as HeroRecord;
				// Settings that do not produce a HeroRecord give null and are skipped, so a
				// caravan can end up with fewer heroes than numHeroes.
				if (hero)
				{
					// Add to caravan
					SubCaravanRecord sub;
					// Credits and level are set only when AddHero reports no error. Only hero 0
					// gets credits, and since that range has no +1, a minimum of 100 and a maximum
					// of 200 gives 100 to 199. The level range does include its maximum.
					if (record.AddHero(hero, out sub) == CaravanError.None)
					{
						// Set credits of the first hero
						if (i == 0)
							hero.Credits = UnityEngine.Random.Range(this.minCredits, this.maxCredits);

						// Set XP and level
						hero.LevelUp(UnityEngine.Random.Range(this.minHeroLevel, this.maxHeroLevel + 1));
					}
				}
			}

			// Generate auxiliaries
			for (int i = 0; i < numAuxiliaries; i++)
			{
				// Get agent
				AgentSettings settings = possibleAuxiliaries.RandomElement();

				// Setup and add to caravan
				AgentRecord auxiliary = AgentUtility.CreateOrLoadAgentRecord(settings);
				// When no sub-caravan has a free slot, the auxiliary record is created but not
				// added.
				SubCaravanRecord sub = record.FindFirstSubCaravanWithFreeSlots(false);
				if (sub)
					sub.AddAgent(auxiliary, false);
			}

			// Generate items
			for (int i = 0; i < numItems; i++)
			{
				// Random.value picks an item from the weighted list, so heavier templates come up
				// more often. The same template can be drawn more than once.
				ItemTemplate item = dice.GetItem(UnityEngine.Random.value);
				record.Inventory.AddItem(item.item, null, false);
			}

			// The caravan record is stored even when some agents could not be added.
			targetParameter.Value = record;
		}

		#endregion
	}
}
