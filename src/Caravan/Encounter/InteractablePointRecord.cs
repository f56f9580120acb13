using System;
using System.Runtime.Serialization;
using elbeRo.Database;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The saved state of an interactable point of an encounter.
	/// </summary>
	[Serializable]
	[DataContract(Namespace = DataContractNamespaces.N_Encounter)]
	public class InteractablePointRecord : SerializedUnique
	{
		[DataMember]
		[SerializeField]
		private AssetRef<EncounterSettings> encounterSettingsRef;

		[DataMember]
		[SerializeField]
		private string interactablePointGuid;

		[DataMember]
		[SerializeField]
		private bool isEnabled = true;

		public InteractablePointRecord(EncounterSettings encounterSettings, InteractablePointSettings interactablePointSettings)
		{
			encounterSettingsRef = encounterSettings;
			interactablePointGuid = interactablePointSettings ? interactablePointSettings.Guid : null;
		}

		[IgnoreDataMember]
		public string InteractablePointGuid
		{
			get { return interactablePointGuid; }
		}

		[IgnoreDataMember]
		public InteractablePointSettings InteractablePointSettings
		{
			get
			{
				EncounterSettings encounterSettings = encounterSettingsRef.Asset;
				return encounterSettings ? encounterSettings.GetInteractablePointByGuid(interactablePointGuid) : null;
			}
		}

		[IgnoreDataMember]
		public bool IsEnabled
		{
			get { return isEnabled; }
		}
	}
}
