using System;
using Caravan.ItemSystem;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The asset of a world map marker (a city, village, oasis...): its type, its icons and label on the world map,
	/// the interactions it offers, the reputation the player can collect there and the supply of its market.
	/// </summary>
	public class MarkerSettings : EncounterSettings
	{
		/// <summary>
		/// The rarities a trading good type can have at this marker's market.
		/// </summary>
		[Serializable]
		public class TradingGoodSupply
		{
			public TradingGoodType type = TradingGoodType.Water;

			[EnumFlagMask]
			public TradingGoodRarity rarities = TradingGoodRarity.Normal;
		}

		[SerializeField]
		private MarkerType markerType = MarkerType.Village;

		[SerializeField]
		[EnumFlagMask]
		private InteractablePointType interactablePointTypes = 0;

		[SerializeField]
		private int maxReputation = 100;

		[SerializeField]
		private TradingGoodSupply[] tradingGoodSupply = new TradingGoodSupply[0];

		[Header("World Map")]
		[SerializeField]
		private SerializedSprite worldMapIcon;

		[SerializeField]
		private SerializedSprite worldMapIconLargeFilled;

		[SerializeField]
		private SerializedSprite worldMapIconLargeOutline;

		[SerializeField]
		private SerializedSprite worldMapIconAlternative;

		[SerializeField]
		private SerializedSprite worldMapIconLargeFilledAlternative;

		[SerializeField]
		private SerializedSprite worldMapIconLargeOutlineAlternative;

		[SerializeField]
		private int worldMapFontSize = 20;

		[SerializeField]
		private UIWidget.Pivot worldMapFontPivot = UIWidget.Pivot.Top;

		[SerializeField]
		private UIWidget.Pivot worldMapFontAnchor = UIWidget.Pivot.Bottom;

		public MarkerType MarkerType
		{
			get { return markerType; }
		}

		/// <summary>
		/// The interactions the marker offers by itself (without the agents that stay there).
		/// </summary>
		public InteractablePointType InteractablePointTypes
		{
			get { return interactablePointTypes; }
		}

		public int MaxReputation
		{
			get { return maxReputation; }
		}

		public SerializedSprite WorldMapIcon
		{
			get { return worldMapIcon; }
		}

		public SerializedSprite WorldMapIconLargeFilled
		{
			get { return worldMapIconLargeFilled; }
		}

		public SerializedSprite WorldMapIconLargeOutline
		{
			get { return worldMapIconLargeOutline; }
		}

		public SerializedSprite WorldMapIconAlternative
		{
			get { return worldMapIconAlternative; }
		}

		public SerializedSprite WorldMapIconLargeFilledAlternative
		{
			get { return worldMapIconLargeFilledAlternative; }
		}

		public SerializedSprite WorldMapIconLargeOutlineAlternative
		{
			get { return worldMapIconLargeOutlineAlternative; }
		}

		public int WorldMapFontSize
		{
			get { return worldMapFontSize; }
		}

		public UIWidget.Pivot WorldMapFontPivot
		{
			get { return worldMapFontPivot; }
		}

		public UIWidget.Pivot WorldMapFontAnchor
		{
			get { return worldMapFontAnchor; }
		}

		/// <summary>
		/// The rarities the given trading good type can have at this marker (Normal if the marker names none).
		/// </summary>
		public TradingGoodRarity GetPossibleRarities(TradingGoodType type)
		{
			for (int i = 0; i < tradingGoodSupply.Length; i++)
			{
				TradingGoodSupply supply = tradingGoodSupply[i];
				if (supply != null && supply.type == type && supply.rarities != 0)
				{
					return supply.rarities;
				}
			}

			return TradingGoodRarity.Normal;
		}

		public static string GetLocalizedMarkerType(MarkerType type)
		{
			return Localizer.Get("MarkerType." + type);
		}

		public static string GetLocalizedRarity(TradingGoodRarity rarity)
		{
			return Localizer.Get("TradingGoodRarity." + rarity);
		}
	}
}
