using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Caravan.Encounter.Conditions;
using Caravan.WorldMap;
using elbeRo.Database;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The saved state of an encounter: its settings, how often the player visited it and its interactable points.
	/// </summary>
	[Serializable]
	[DataContract(Namespace = DataContractNamespaces.N_Encounter)]
	public class EncounterRecord : SerializedUnique, IMapElementBaseRecord
	{
		[DataMember]
		[SerializeField]
		private AssetRef<EncounterSettings> encounterSettingsRef;

		[DataMember]
		[SerializeField]
		private int numVisits;

		[DataMember]
		[SerializeField]
		private List<InteractablePointRecord> interactablePoints = new List<InteractablePointRecord>();

		public EncounterRecord(EncounterSettings settings)
		{
			encounterSettingsRef = settings;

			List<InteractablePointSettings> interactablePointSettings = settings.InteractablePoints;
			for (int i = 0, count = interactablePointSettings.Count; i < count; i++)
			{
				if (interactablePointSettings[i])
				{
					interactablePoints.Add(new InteractablePointRecord(settings, interactablePointSettings[i]));
				}
			}
		}

		[IgnoreDataMember]
		public EncounterSettings EncounterSettings
		{
			get { return encounterSettingsRef.Asset; }
		}

		/// <summary>
		/// The number of visits of the player.
		/// </summary>
		[IgnoreDataMember]
		public int NumVisits
		{
			get { return numVisits; }
			set { numVisits = value; }
		}

		/// <summary>
		/// Whether the conditions of the encounter hold.
		/// </summary>
		public bool Validate()
		{
			EncounterSettings settings = EncounterSettings;
			if (!settings)
			{
				return false;
			}

			ConditionContext context = ObjectPoolManager.CreateObject<ConditionContext>();
			bool valid = settings.Validate(context);
			ObjectPoolManager.ReturnObject(context);
			return valid;
		}

		/// <summary>
		/// Rolls the supply and demand of the goods traded here anew. Encounters without a market have none.
		/// </summary>
		public virtual void RefreshSupplyAndDemand()
		{
		}

		public InteractablePointRecord[] GetInteractablePoints()
		{
			return interactablePoints.ToArray();
		}
	}
}
