using System;
using System.Collections.Generic;
using Caravan.ItemSystem;

namespace Caravan.Duel
{
	/// <summary>
	/// What the player gets for winning a combat: credits, experience and items.
	/// </summary>
	[Serializable]
	public class DuelReward
	{
		public int duelCredits;

		public int duelExperience;

		public List<ItemRecord> duelItemRecords = new List<ItemRecord>();
	}
}
