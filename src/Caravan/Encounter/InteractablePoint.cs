using System.Collections.Generic;
using Caravan.Agent;
using Caravan.UI;
using Caravan.UI.Dialogs;
using Caravan.UI.Dialogs.AuxTrader;
using Caravan.UI.Dialogs.Guild;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// A point of an encounter where agents stay and the player interacts with them: trade, refill water, get a
	/// quest, hire or train heroes. It seats its agents, shows its indicator on the HUD while the player's
	/// caravan is at the encounter, and opens the screen of its interaction type.
	/// </summary>
	[AddComponentMenu("Caravan/Encounter/Interactable Point")]
	public class InteractablePoint : CachedMonoBehaviour
	{
		[SerializeField]
		private InteractablePointSettings interactablePointSettings;

		[SerializeField]
		[Tooltip("The distance between the agents seated at this point.")]
		private float agentSpacing = 1.5f;

		private readonly List<AgentRecord> agentRecords = new List<AgentRecord>();

		private AbstractEncounter encounter;

		private UIInteractablePointIndicator indicator;

		public InteractablePointSettings InteractablePointSettings
		{
			get { return interactablePointSettings; }
		}

		/// <summary>
		/// The agents staying at this point.
		/// </summary>
		public List<AgentRecord> AgentRecords
		{
			get { return agentRecords; }
		}

		/// <summary>
		/// Whether the player can interact here: somebody stays here, or it is a water point.
		/// </summary>
		public bool IsInteractable
		{
			get
			{
				return interactablePointSettings
					&& (agentRecords.Count > 0 || interactablePointSettings.Type == InteractablePointType.RefillWater);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			encounter = GetComponentInParent<AbstractEncounter>();
		}

		private void Update()
		{
			if (indicator)
			{
				indicator.Active = encounter && encounter.IsActive && IsInteractable;
			}
		}

		private void OnDestroy()
		{
			if (indicator && !IsApplicationShuttingDown)
			{
				GameObjectPool.ReturnToPool(indicator.gameObject);
			}
			indicator = null;
		}

		/// <summary>
		/// Seats the given agents at this point and shows them on its indicator.
		/// </summary>
		public void SetAgents(List<AgentRecord> agents)
		{
			agentRecords.Clear();
			agentRecords.AddRange(agents);

			for (int i = 0, count = agentRecords.Count; i < count; i++)
			{
				Vector3 position = cachedTransform.position + Vector3.right * (agentSpacing * (i - (count - 1) * 0.5f));
				AgentUtility.SpawnAgent(agentRecords[i], cachedTransform, Spawnpoint.FlipMode.None, position, null, null, true, AgentFlag.Gravity);
			}

			if (!indicator && UIHUD.Instance)
			{
				indicator = UIHUD.Instance.CreateInteractablePointIndicator(this);
			}
			else if (indicator)
			{
				indicator.Target = this;
			}
		}

		/// <summary>
		/// Shows the agents to choose from on the indicator and hides those of all other points of the encounter.
		/// </summary>
		public void ShowAgentSelectionExclusive()
		{
			if (encounter)
			{
				encounter.HideAllAgentSelections(this);
			}

			if (indicator)
			{
				indicator.ShowAgents();
			}
		}

		public void HideAgentSelection()
		{
			if (indicator)
			{
				indicator.HideAgents();
			}
		}

		/// <summary>
		/// Interacts with the given agent of this point (null at a water point without agents) and opens the
		/// screen of the interaction type. Only possible while the player's caravan is at the encounter.
		/// </summary>
		public void TryInteraction(AgentRecord agentRecord)
		{
			if (!IsInteractable || !encounter || !encounter.IsActive)
			{
				return;
			}

			if (agentRecord && !agentRecords.Contains(agentRecord))
			{
				return;
			}

			HideAgentSelection();

			HeroRecord hero = agentRecord as HeroRecord;
			switch (interactablePointSettings.Type)
			{
				case InteractablePointType.TradeGoods:
				case InteractablePointType.TradeEquipment:
				case InteractablePointType.TradeBlessings:
					if (hero)
					{
						MonoBehaviourSingleton<UITradingWindow>.Instance.Show(hero, LocalPlayer.Instance);
					}
					break;
				case InteractablePointType.TradeHelperAndPackAnimals:
					if (hero)
					{
						MonoBehaviourSingleton<UIAuxiliaryTraderWindow>.Instance.Show(hero);
					}
					break;
				case InteractablePointType.TrainHeros:
					if (hero)
					{
						MonoBehaviourSingleton<UIGuildWindow>.Instance.Show(hero);
					}
					break;
				case InteractablePointType.GetQuest:
					if (agentRecord && agentRecord.Settings)
					{
						DialogSystem.DialogController dialog = agentRecord.Settings.GetDialogAt(0);
						if (dialog)
						{
							MonoBehaviourSingleton<UIDialogBox>.Instance.Show(agentRecord, LocalPlayer.Instance.Record.CaravanRecord.GetAvatar(), dialog);
						}
					}
					break;
				case InteractablePointType.RefillWater:
					{
						CaravanRecord caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;
						caravanRecord.RefillWaterSupply();
						caravanRecord.RefillWaterskins();
					}
					break;
			}
		}

		/// <summary>
		/// Clicked in the world or on the indicator: a single agent or a water point is interacted with directly,
		/// several agents are offered for selection.
		/// </summary>
		private void OnClick()
		{
			if (!IsInteractable)
			{
				return;
			}

			if (agentRecords.Count == 0)
			{
				TryInteraction(null);
			}
			else if (agentRecords.Count == 1)
			{
				TryInteraction(agentRecords[0]);
			}
			else
			{
				ShowAgentSelectionExclusive();
			}
		}

		private void OnHover(bool isOver)
		{
			if (indicator)
			{
				indicator.OnHoverWorldCollider(isOver);
			}
		}
	}
}
