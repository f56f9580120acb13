using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The asset of an encounter that appears at random on the world map while the caravan travels.
	/// </summary>
	public class RandomEncounterSettings : EncounterSettings
	{
		[SerializeField]
		private RandomEncounterType type = RandomEncounterType.NaturalPhenomenon;

		public RandomEncounterType Type
		{
			get { return type; }
		}
	}
}
