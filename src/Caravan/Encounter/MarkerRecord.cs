using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Caravan.Buffs;
using Caravan.Events.Encounter;
using Caravan.ItemSystem;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The saved state of a world map marker: the reputation the player collected there and the current
	/// rarity of each trading good type at its market.
	/// </summary>
	[Serializable]
	[DataContract(Namespace = DataContractNamespaces.N_Encounter)]
	public class MarkerRecord : EncounterRecord, IBuffTarget
	{
		[DataMember]
		[SerializeField]
		private int collectedReputation;

		[DataMember]
		[SerializeField]
		private Dictionary<TradingGoodType, TradingGoodRarity> tradingGoodRarities = new Dictionary<TradingGoodType, TradingGoodRarity>();

		public MarkerRecord(MarkerSettings settings) : base(settings)
		{
			RefreshSupplyAndDemand();
		}

		[IgnoreDataMember]
		public MarkerSettings MarkerSettings
		{
			get { return EncounterSettings as MarkerSettings; }
		}

		[IgnoreDataMember]
		public MarkerType MarkerType
		{
			get { return MarkerSettings.MarkerType; }
		}

		[IgnoreDataMember]
		public int CollectedReputation
		{
			get { return collectedReputation; }
		}

		[IgnoreDataMember]
		public int MaxReputation
		{
			get { return MarkerSettings.MaxReputation; }
		}

		/// <summary>
		/// Markers the player has not visited yet are shown with their alternative icons.
		/// </summary>
		[IgnoreDataMember]
		public bool UseAlternativeIcon
		{
			get { return NumVisits == 0; }
		}

		/// <summary>
		/// Adds (or, with a negative amount, removes) reputation, kept between 0 and <see cref="MaxReputation"/>.
		/// </summary>
		public void AddOrRemoveReputation(int amount)
		{
			int reputation = Mathf.Clamp(collectedReputation + amount, 0, MaxReputation);
			if (reputation != collectedReputation)
			{
				collectedReputation = reputation;
				Singleton<EventSystem>.Instance.SendEvent<MarkerReputationChangedEvent>((e) =>
					{
						e.MarkerRecord = this;
					});
			}
		}

		/// <summary>
		/// The current rarity of the trading good type at this marker.
		/// </summary>
		public TradingGoodRarity GetTradingGoodRarity(TradingGoodType type)
		{
			TradingGoodRarity rarity;
			return tradingGoodRarities.TryGetValue(type, out rarity) ? rarity : TradingGoodRarity.Normal;
		}

		/// <summary>
		/// The trading good type that is most abundant here.
		/// </summary>
		public TradingGoodType GetSupplyTradingGood()
		{
			TradingGoodType[] types = (TradingGoodType[])Enum.GetValues(typeof(TradingGoodType));
			TradingGoodType supply = types[0];
			for (int i = 1; i < types.Length; i++)
			{
				if (GetTradingGoodRarity(types[i]) < GetTradingGoodRarity(supply))
				{
					supply = types[i];
				}
			}

			return supply;
		}

		/// <summary>
		/// The trading good type that is scarcest here.
		/// </summary>
		public TradingGoodType GetDemandTradingGood()
		{
			TradingGoodType[] types = (TradingGoodType[])Enum.GetValues(typeof(TradingGoodType));
			TradingGoodType demand = types[0];
			for (int i = 1; i < types.Length; i++)
			{
				if (GetTradingGoodRarity(types[i]) > GetTradingGoodRarity(demand))
				{
					demand = types[i];
				}
			}

			return demand;
		}

		/// <summary>
		/// Rolls the rarity of each trading good type anew among the rarities the marker allows for it.
		/// </summary>
		public override void RefreshSupplyAndDemand()
		{
			MarkerSettings settings = MarkerSettings;
			TradingGoodType[] types = (TradingGoodType[])Enum.GetValues(typeof(TradingGoodType));
			TradingGoodRarity[] rarities = (TradingGoodRarity[])Enum.GetValues(typeof(TradingGoodRarity));
			List<TradingGoodRarity> possible = new List<TradingGoodRarity>();

			for (int i = 0; i < types.Length; i++)
			{
				TradingGoodRarity mask = settings.GetPossibleRarities(types[i]);

				possible.Clear();
				for (int j = 0; j < rarities.Length; j++)
				{
					if ((mask & rarities[j]) == rarities[j])
					{
						possible.Add(rarities[j]);
					}
				}

				tradingGoodRarities[types[i]] = possible.Count > 0 ? possible.RandomElement() : TradingGoodRarity.Normal;
			}
		}
	}
}
