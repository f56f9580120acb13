using UnityEngine;

namespace Caravan.Encounter
{
	public static class EncounterUtility
	{
		/// <summary>
		/// Returns the player's record of the given encounter, or creates (and registers) it: a <see cref="MarkerRecord"/>
		/// for a marker, a <see cref="RandomEncounterRecord"/> for a random encounter, else an <see cref="EncounterRecord"/>.
		/// </summary>
		public static EncounterRecord CreateOrLoadRecord(EncounterSettings settings)
		{
			if (!settings)
			{
				return null;
			}

			bool hasPlayer = LocalPlayer.Instance != null && LocalPlayer.Instance.Record != null;

			// get the existing record
			if (hasPlayer)
			{
				foreach (EncounterRecord record in LocalPlayer.Instance.Record.WorldRecord.Encounters)
				{
					if (record && record.EncounterSettings == settings)
					{
						return record;
					}
				}
			}

			// create it if not existing
			EncounterRecord encounterRecord;
			if (settings is MarkerSettings)
			{
				encounterRecord = new MarkerRecord((MarkerSettings)settings);
			}
			else if (settings is RandomEncounterSettings)
			{
				encounterRecord = new RandomEncounterRecord((RandomEncounterSettings)settings);
			}
			else
			{
				encounterRecord = new EncounterRecord(settings);
			}

			// add to global player record
			if (hasPlayer)
			{
				LocalPlayer.Instance.Record.WorldRecord.Encounters.Add(encounterRecord);
			}

			return encounterRecord;
		}

		/// <summary>
		/// Returns the scene model of the given encounter record, or null if it is not spawned.
		/// </summary>
		public static AbstractEncounter FindEncounter(EncounterRecord record)
		{
			if (!record)
			{
				return null;
			}

			Object[] encounters = Object.FindObjectsOfType(typeof(AbstractEncounter));
			for (int i = 0; i < encounters.Length; i++)
			{
				AbstractEncounter encounter = (AbstractEncounter)encounters[i];
				if (encounter && encounter.Record == record)
				{
					return encounter;
				}
			}

			return null;
		}
	}
}
