using Caravan.Agent;
using Caravan.Duel;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.Route;

namespace Caravan
{
	/// <summary>
	/// The player playing on this machine. It is initialized with a <see cref="PlayerRecord"/> when a game is started
	/// or loaded, owns the controller of the player's caravan and is shut down when the game is left.
	/// </summary>
	public class LocalPlayer : Singleton<LocalPlayer>, IPlayer
	{
		#region Properties

		/// <summary>
		/// Whether a player record is in play.
		/// </summary>
		public bool IsInitialized
		{
			get;
			private set;
		}

		/// <summary>
		/// The saved state of the player.
		/// </summary>
		public PlayerRecord Record
		{
			get;
			private set;
		}

		/// <summary>
		/// The controller of the player's caravan.
		/// </summary>
		public CaravanController CaravanController
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether the player may open and close the world map: not while the caravan quick travels, which is shown on the map.
		/// </summary>
		public bool CanUseMap
		{
			get { return IsInitialized && CaravanController.Record.MovementState != CaravanMovementState.QuickTravel; }
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Puts the player record in play: restores the game time and, for a loaded record, what the records do not save; creates the player's caravan on a new game
		/// (from the initial caravan of the <see cref="GameSettings"/>, led by the avatar and standing at the start marker)
		/// and its controller, then sends the <see cref="PlayerInitializedEvent"/>.
		/// </summary>
		public void Initialize(PlayerRecord record)
		{
			Singleton<EventSystem>.Instance.SendEvent<PreLoadingEvent>(e => { e.PlayerRecord = record; });

			Record = record;

			if (GameTimeManager.Instance)
			{
				GameTimeManager.Instance.SetGameTime(record.GameTime);
			}

			if (record.CaravanRecord == null)
			{
				CaravanController = CaravanManager.CreateCaravanForPlayer(this, GameSettings.InitialCaravan, record.Name, record.AvatarAgent);
				record.CaravanRecord = CaravanController.Record;
				record.CaravanRecord.CurrentEncounterRecord = EncounterUtility.CreateOrLoadRecord(record.StartMarker);
			}
			else
			{
				// A loaded record: let the records restore what is not saved (event handlers, buff effects).
				foreach (AgentRecord agentRecord in record.WorldRecord.Agents)
				{
					agentRecord.OnPlayerInitialized();
				}
				foreach (CaravanRecord caravanRecord in record.WorldRecord.Caravans)
				{
					caravanRecord.OnPlayerInitialized();
				}

				CaravanController = CaravanManager.CreateCaravanController(record.CaravanRecord);
			}

			IsInitialized = true;

			// Each time cycle refreshes the economy: merchants restock, trainers offer new heroes
			Singleton<EventSystem>.Instance.AddListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);

			Singleton<EventSystem>.Instance.SendEvent<PostLoadingEvent>(e => { e.PlayerRecord = record; });

			Singleton<EventSystem>.Instance.SendEvent<PlayerInitializedEvent>(e => { e.Player = this; });
		}

		/// <summary>
		/// Takes the player out of play: sends the <see cref="PlayerShutdownEvent"/> and destroys all caravans.
		/// </summary>
		public void Shutdown()
		{
			Singleton<EventSystem>.Instance.SendEvent<PlayerShutdownEvent>(e => { e.Player = this; });

			CaravanManager.DestroyAllCaravans();

			Singleton<EventSystem>.Instance.RemoveListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);

			IsInitialized = false;
			CaravanController = null;
			Record = null;
		}

		private void HandleGameTimeCycleEvent(GameTimeCycleEvent gameTimeCycleEvent)
		{
			Record.WorldRecord.Agents.OnGameTimeCycle();
		}

		#endregion

		#region Travel

		/// <summary>
		/// The player's caravan enters the encounter.
		/// </summary>
		public void EnterEncounter(EncounterRecord encounterRecord)
		{
			CaravanController.EnterEncounter(encounterRecord);
		}

		public void EnterEncounterDeadZone(EncounterRecord encounterRecord)
		{
			CaravanController.EnterEncounterDeadZone(encounterRecord);
		}

		public void LeaveEncounterDeadZone(EncounterRecord encounterRecord)
		{
			CaravanController.LeaveEncounterDeadZone(encounterRecord);
		}

		/// <summary>
		/// The player's caravan leaves its encounter and travels along the given routes. A travel along other routes
		/// than the current one is started anew; the current travel is continued.
		/// </summary>
		public void LeaveEncounterAndWander(RouteRecord[] routeRecords)
		{
			RouteRecord[] currentRoutes = CaravanController.CurrentRoutes;
			bool isCurrentTravel = CaravanController.IsTraveling && currentRoutes != null && currentRoutes.Length == routeRecords.Length;
			for (int i = 0; isCurrentTravel && i < routeRecords.Length; i++)
			{
				isCurrentTravel = currentRoutes[i] == routeRecords[i];
			}

			if (!isCurrentTravel && routeRecords.Length > 0)
			{
				CaravanController.StartTravel(routeRecords);
			}

			CaravanController.Wander(false);
		}

		/// <summary>
		/// The player's caravan rests for the given time.
		/// </summary>
		public void Rest(CaravanTime restingTime)
		{
			CaravanController.Rest(restingTime);
		}

		#endregion

		#region Supplies and Rewards

		/// <summary>
		/// Fills water into the waterskins of the player's caravan.
		/// </summary>
		/// <returns>The water that did not fit.</returns>
		public int AddWater(int waterAmount)
		{
			return Record.CaravanRecord.AddWater(waterAmount);
		}

		/// <summary>
		/// Takes water out of the waterskins of the player's caravan.
		/// </summary>
		/// <returns>The water that could not be taken.</returns>
		public int TryRemoveWater(int waterAmount)
		{
			return Record.CaravanRecord.TryRemoveWater(waterAmount);
		}

		/// <summary>
		/// Gives the player the credits, the experience (to the heroes of the caravan) and the items of the reward.
		/// </summary>
		public void AddReward(DuelReward reward)
		{
			if (reward.duelCredits > 0)
			{
				Record.AddCredits(reward.duelCredits);
			}

			if (reward.duelExperience > 0)
			{
				Record.CaravanRecord.AddExperience(reward.duelExperience);
			}

			if (reward.duelItemRecords != null && reward.duelItemRecords.Count > 0)
			{
				Record.CaravanRecord.Inventory.AddItems(reward.duelItemRecords, true);
			}
		}

		#endregion
	}
}
