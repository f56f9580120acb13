using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The settings of an interactable point of an encounter (a sub-asset of its <see cref="EncounterSettings"/>):
	/// its guid, by which agents are seated at it, and the kind of interaction it offers.
	/// </summary>
	[AddComponentMenu("")]
	public class InteractablePointSettings : ScriptableObject
	{
		[SerializeField]
		[HideInInspector]
		private string guid;

		[SerializeField]
		private InteractablePointType type = InteractablePointType.TradeGoods;

		public string Guid
		{
			get { return guid; }
		}

		public InteractablePointType Type
		{
			get { return type; }
		}

		protected virtual void OnEnable()
		{
			hideFlags = HideFlags.HideInHierarchy;
		}

		/// <summary>
		/// Gets the localization identifier of an interaction type, or null if it has none.
		/// </summary>
		public static string GetInteractablePointTypeLocaId(InteractablePointType type)
		{
			switch (type)
			{
				case InteractablePointType.GetQuest:
					return "InteractablePointType.GetQuest";
				case InteractablePointType.RefillWater:
					return "InteractablePointType.RefillWater";
				case InteractablePointType.TradeGoods:
					return "InteractablePointType.TradeGoods";
				case InteractablePointType.TradeEquipment:
					return "InteractablePointType.TradeEquipment";
				case InteractablePointType.TradeHelperAndPackAnimals:
					return "InteractablePointType.TradeHelperAndPackAnimals";
				case InteractablePointType.TradeBlessings:
					return "InteractablePointType.TradeBlessings";
				case InteractablePointType.TrainHeros:
					return "InteractablePointType.TrainHeros";
				default:
					return null;
			}
		}
	}
}
