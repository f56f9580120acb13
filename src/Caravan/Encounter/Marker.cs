using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The scene model of a world map marker on the route: an encounter whose record is a <see cref="MarkerRecord"/>.
	/// </summary>
	[AddComponentMenu("Caravan/Encounter/Marker")]
	public class Marker : AbstractEncounter
	{
		public MarkerRecord MarkerRecord
		{
			get { return Record as MarkerRecord; }
		}

		public override int CollectedReputation
		{
			get { return MarkerRecord ? MarkerRecord.CollectedReputation : 0; }
		}
	}
}
