using System.Collections.Generic;
using Caravan.WorldMap;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The asset of an encounter: its name, whether it is shown to the player, the scene model that
	/// represents it on the route, its statemachine and its interactable points.
	/// </summary>
	public class EncounterSettings : MapElementBase
	{
		[SerializeField]
		[Tooltip("This will be used as loca id.")]
		[elbeRo.LocalizedString]
		private string encounterName;

		[SerializeField]
		private Visibility visibility = Visibility.Visible;

		[SerializeField]
		[Tooltip("The scene model of the encounter, holding an AbstractEncounter.")]
		private GameObject prefab;

		[SerializeField]
		private EncounterStatemachineController statemachine;

		[SerializeField]
		[HideInInspector]
		private List<InteractablePointSettings> interactablePoints;

		/// <summary>
		/// The loca id of the name.
		/// </summary>
		public string Name
		{
			get { return encounterName; }
		}

		public bool IsVisible
		{
			get { return visibility == Visibility.Visible; }
		}

		public GameObject Prefab
		{
			get { return prefab; }
		}

		public EncounterStatemachineController Statemachine
		{
			get { return statemachine; }
		}

		public List<InteractablePointSettings> InteractablePoints
		{
			get { return interactablePoints; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (interactablePoints == null)
			{
				interactablePoints = new List<InteractablePointSettings>();
			}
		}

		/// <summary>
		/// Returns the interactable point with the given guid, or null.
		/// </summary>
		public InteractablePointSettings GetInteractablePointByGuid(string guid)
		{
			for (int i = 0, count = interactablePoints.Count; i < count; i++)
			{
				InteractablePointSettings interactablePoint = interactablePoints[i];
				if (interactablePoint && interactablePoint.Guid == guid)
				{
					return interactablePoint;
				}
			}

			return null;
		}
	}
}
