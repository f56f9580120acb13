using System;

namespace Caravan.Encounter
{
	/// <summary>
	/// What the player can do at an interactable point.
	/// </summary>
	[Flags]
	public enum InteractablePointType
	{
		GetQuest = 1 << 0,
		RefillWater = 1 << 1,
		TradeGoods = 1 << 2,
		TradeEquipment = 1 << 3,
		TradeHelperAndPackAnimals = 1 << 4,
		TradeBlessings = 1 << 5,
		TrainHeros = 1 << 6,
	}
}
