using System;
using System.Runtime.Serialization;

namespace Caravan.Encounter
{
	/// <summary>
	/// The saved state of a random encounter.
	/// </summary>
	[Serializable]
	[DataContract(Namespace = DataContractNamespaces.N_Encounter)]
	public class RandomEncounterRecord : EncounterRecord
	{
		public RandomEncounterRecord(RandomEncounterSettings settings) : base(settings)
		{
		}

		[IgnoreDataMember]
		public RandomEncounterSettings RandomEncounterSettings
		{
			get { return EncounterSettings as RandomEncounterSettings; }
		}
	}
}
