using System.Collections.Generic;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.Route;
using Caravan.UI;
using Caravan.WorldMap;
using elbeRo.Database;
using UnityEngine;

namespace Caravan.Graphics
{
	/// <summary>
	/// Drives the route scene: spawns the marker the player's caravan stands at, and for a travel the track between
	/// the start and the end marker with both markers placed along it (their triggers on the track let the caravan
	/// reach them); offers random encounters on the map while the caravan travels and spawns them on the track.
	/// </summary>
	public class RouteManager : MonoBehaviourSingleton<RouteManager>
	{
		#region Types

		/// <summary>
		/// What the route scene currently holds.
		/// </summary>
		public enum SpawnState
		{
			/// <summary>Nothing is spawned (no player).</summary>
			NotSpawned,
			/// <summary>A route is spawned and travelled.</summary>
			Route,
			/// <summary>The caravan stands at the <see cref="StartMarker"/>: a route was finished or the player has just started.</summary>
			Finish,
			/// <summary>No route to the requested marker was found; the caravan stays at the <see cref="StartMarker"/>.</summary>
			Failed,
		}

		#endregion

		#region Fields

		[SerializeField]
		[Tooltip("The part of the track before the start and after the end marker, in meters.")]
		private float trackPadding = 200f;

		[SerializeField]
		[Tooltip("The height of the track collider, in meters. Its top is at the height of the markers.")]
		private float trackThickness = 10f;

		[SerializeField]
		[Tooltip("How far ahead of the caravan a random encounter starts, in meters.")]
		private float randomEncounterDistance = 50f;

		private SpawnState state = SpawnState.NotSpawned;

		private readonly List<RouteRecord> currentRoutes = new List<RouteRecord>();

		private readonly List<EncounterInstance> instances = new List<EncounterInstance>();

		private BoxCollider2D track;

		private CaravanTime nextRandomEncounterTime;

		#endregion

		#region Properties

		/// <summary>
		/// The marker the current route starts at (or the caravan stands at).
		/// </summary>
		public Marker StartMarker
		{
			get;
			private set;
		}

		/// <summary>
		/// The marker the current route ends at; null when no route is spawned.
		/// </summary>
		public Marker EndMarker
		{
			get;
			private set;
		}

		/// <summary>
		/// The routes from the start to the end marker, in travel order.
		/// </summary>
		public List<RouteRecord> CurrentRoutes
		{
			get { return currentRoutes; }
		}

		public SpawnState State
		{
			get { return state; }
			private set
			{
				if (state != value)
				{
					SpawnState previous = state;
					state = value;

					Singleton<EventSystem>.Instance.SendEvent<RouteStateChangedEvent>((e) =>
						{
							e.PreviousSpawnState = previous;
							e.SpawnState = value;
						});
				}
			}
		}

		#endregion

		#region Unity Messages

		protected override void OnAwake()
		{
			base.OnAwake();

			Singleton<EventSystem>.Instance.AddListener<PlayerInitializedEvent>(HandlePlayerInitializedEvent);
			Singleton<EventSystem>.Instance.AddListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
		}

		protected override void OnDestroy()
		{
			if (!IsApplicationShuttingDown && instance == this)
			{
				Singleton<EventSystem>.Instance.RemoveListener<PlayerInitializedEvent>(HandlePlayerInitializedEvent);
				Singleton<EventSystem>.Instance.RemoveListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
			}

			base.OnDestroy();
		}

		private void Update()
		{
			for (int i = 0; i < instances.Count; i++)
			{
				if (instances[i].runtime != null)
				{
					instances[i].runtime.Update();
				}
			}

			UpdateRandomEncounters();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Spawns the route from the start to the end marker along the shortest path of the world map: the start marker
		/// (kept if it is already spawned), the track and the end marker at the distance of the routes' track widths.
		/// Without a path the state becomes <see cref="SpawnState.Failed"/>.
		/// </summary>
		public void GenerateRoute(MarkerSettings start, MarkerSettings end)
		{
			currentRoutes.Clear();

			List<WorldMapMarker> path = GameSettings.WorldMap.GetPath(start, end);
			if (path == null || path.Count < 2)
			{
				Debug.LogError("RouteManager: no route from " + start + " to " + end);
				State = SpawnState.Failed;
				return;
			}

			float length = 0f;
			for (int i = 0; i < path.Count - 1; i++)
			{
				RouteSettings routeSettings;
				bool reverse;
				if (GameSettings.WorldMap.TryGetRoute(path[i], path[i + 1], out routeSettings, out reverse))
				{
					currentRoutes.Add(RouteUtility.CreateOrLoadRecord(routeSettings));
					length += routeSettings.GetTrackWidth();
				}
			}

			// Keep the start marker if the caravan is already there.
			Marker startMarker = StartMarker && StartMarker.MarkerRecord.MarkerSettings == start ? StartMarker : null;
			DespawnEncounters(startMarker);

			StartMarker = startMarker ? startMarker : SpawnEncounter(start, Vector3.zero).model as Marker;

			Vector3 startPosition = StartMarker.cachedTransform.position;
			EndMarker = SpawnEncounter(end, startPosition + Vector3.right * length).model as Marker;

			CreateTrack(startPosition.x, startPosition.x + length);

			ScheduleRandomEncounter();

			State = SpawnState.Route;
		}

		/// <summary>
		/// Returns the next encounter ahead of the player's caravan on the route (not the end marker), or null.
		/// </summary>
		public AbstractEncounter GetNextComingEncounter()
		{
			Vector2 caravanPosition;
			if (!LocalPlayer.Instance.CaravanController.GetCaravanWorldPosition(out caravanPosition))
			{
				return null;
			}

			AbstractEncounter next = null;
			for (int i = 0; i < instances.Count; i++)
			{
				AbstractEncounter encounter = instances[i].model;
				if (encounter && encounter != StartMarker && encounter != EndMarker
					&& encounter.WorldDeadzoneStart.x > caravanPosition.x
					&& (!next || encounter.WorldDeadzoneStart.x < next.WorldDeadzoneStart.x))
				{
					next = encounter;
				}
			}

			return next;
		}

		/// <summary>
		/// Called when the caravan reaches the end marker: the travelled routes and the marker count a visit, the
		/// rest of the route is despawned and the end marker becomes the start marker.
		/// </summary>
		public void FinishRoute()
		{
			for (int i = 0; i < currentRoutes.Count; i++)
			{
				currentRoutes[i].NumVisits++;
			}
			currentRoutes.Clear();

			Marker endMarker = EndMarker;
			if (endMarker)
			{
				endMarker.Record.NumVisits++;
				DespawnEncounters(endMarker);
				StartMarker = endMarker;
			}
			EndMarker = null;

			State = SpawnState.Finish;
		}

		/// <summary>
		/// Spawns the random encounter on the track ahead of the player's caravan, which walks to it.
		/// </summary>
		public EncounterInstance SpawnRandomEncounter(RandomEncounterSettings settings)
		{
			CaravanController controller = LocalPlayer.Instance.CaravanController;

			Vector2 caravanPosition;
			if (!controller.GetCaravanWorldPosition(out caravanPosition))
			{
				caravanPosition = StartMarker.cachedTransform.position;
			}

			// The dead zone of the encounter starts the random encounter distance ahead of the caravan.
			AbstractEncounter prefabEncounter = settings.Prefab.GetComponent<AbstractEncounter>();
			float x = caravanPosition.x + randomEncounterDistance - prefabEncounter.DeadZoneStartOffset;

			EncounterInstance encounterInstance = SpawnEncounter(settings, new Vector3(x, 0f, 0f));
			encounterInstance.record.NumVisits++;

			controller.SkipRoute(encounterInstance.model);

			return encounterInstance;
		}

		#endregion

		#region Private Methods

		private void HandlePlayerInitializedEvent(PlayerInitializedEvent @event)
		{
			CaravanRecord caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;
			MarkerRecord markerRecord = caravanRecord.CurrentEncounterRecord as MarkerRecord;
			MarkerSettings markerSettings = markerRecord ? markerRecord.MarkerSettings : GameSettings.StartMarker;

			currentRoutes.Clear();
			DespawnEncounters(null);

			StartMarker = SpawnEncounter(markerSettings, Vector3.zero).model as Marker;
			EndMarker = null;

			Vector3 startPosition = StartMarker.cachedTransform.position;
			CreateTrack(startPosition.x, startPosition.x);

			State = SpawnState.Finish;

			// The caravan starts at the marker.
			LocalPlayer.Instance.CaravanController.SpawnCaravan(StartMarker.CaravanSpawnpoint);
			LocalPlayer.Instance.EnterEncounter(StartMarker.Record);
		}

		private void HandlePlayerShutdownEvent(PlayerShutdownEvent @event)
		{
			currentRoutes.Clear();
			DespawnEncounters(null);

			StartMarker = null;
			EndMarker = null;

			if (track)
			{
				Destroy(track.gameObject);
			}
			track = null;

			State = SpawnState.NotSpawned;
		}

		/// <summary>
		/// Instantiates the scene model of the encounter at the given position, gives it its record and starts its statemachine.
		/// </summary>
		private EncounterInstance SpawnEncounter(EncounterSettings settings, Vector3 position)
		{
			GameObject gameObject = (GameObject)Instantiate(settings.Prefab, position, Quaternion.identity);
			gameObject.transform.parent = cachedTransform;

			AbstractEncounter model = gameObject.GetComponent<AbstractEncounter>();
			EncounterRecord record = EncounterUtility.CreateOrLoadRecord(settings);
			model.Record = record;

			EncounterStatemachineRuntime runtime = null;
			if (settings.Statemachine)
			{
				runtime = new EncounterStatemachineRuntime(settings.Statemachine, model);
				runtime.Start();
			}

			model.OnEncounterSpawned();

			EncounterInstance encounterInstance = new EncounterInstance(record, runtime, model);
			instances.Add(encounterInstance);
			return encounterInstance;
		}

		/// <summary>
		/// Destroys all spawned encounters but the given one and stops their statemachines.
		/// </summary>
		private void DespawnEncounters(AbstractEncounter except)
		{
			for (int i = instances.Count - 1; i >= 0; i--)
			{
				EncounterInstance encounterInstance = instances[i];
				if (encounterInstance.model == except && except)
				{
					continue;
				}

				if (encounterInstance.runtime != null)
				{
					encounterInstance.runtime.Dispose();
				}

				if (encounterInstance.model)
				{
					Destroy(encounterInstance.model.gameObject);
				}

				instances.RemoveAt(i);
			}
		}

		/// <summary>
		/// (Re)creates the collider on the "Track" layer the caravan walks on, from x min to x max plus the padding.
		/// Its top is at height 0.
		/// </summary>
		private void CreateTrack(float xMin, float xMax)
		{
			if (!track)
			{
				GameObject trackObject = new GameObject("Track");
				trackObject.layer = LayerMask.NameToLayer("Track");
				trackObject.transform.parent = cachedTransform;
				track = trackObject.AddComponent<BoxCollider2D>();
			}

			float width = (xMax - xMin) + 2f * trackPadding;
			track.transform.position = new Vector3((xMin + xMax) * 0.5f, -trackThickness * 0.5f, 0f);
			track.size = new Vector2(width, trackThickness);
		}

		/// <summary>
		/// While the player's caravan travels (hidden, in quick travel), a random encounter that is available is offered
		/// on the map once in each interval of the caravan.
		/// </summary>
		private void UpdateRandomEncounters()
		{
			if (State != SpawnState.Route || LocalPlayer.Instance == null || !LocalPlayer.Instance.IsInitialized)
			{
				return;
			}

			CaravanRecord caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;
			if (caravanRecord.MovementState != CaravanMovementState.QuickTravel)
			{
				return;
			}

			if (MonoBehaviourSingleton<GameTimeManager>.Instance.Time < nextRandomEncounterTime)
			{
				return;
			}

			ScheduleRandomEncounter();

			AbstractDatabase<EncounterSettings> database;
			if (UIHUD.Instance && Data.TryGetDatabase<EncounterSettings>(out database))
			{
				List<EncounterSettings> available = database.FindAll((EncounterSettings settings) =>
					settings is RandomEncounterSettings && EncounterUtility.CreateOrLoadRecord(settings).Validate());

				if (available.Count > 0)
				{
					UIHUD.Instance.CreateRandomEncounterIndicator((RandomEncounterSettings)available.RandomElement());
				}
			}
		}

		private void ScheduleRandomEncounter()
		{
			int hours = LocalPlayer.Instance.Record.CaravanRecord.GetRandomEncounterInterval().RandomRange(true);
			nextRandomEncounterTime = MonoBehaviourSingleton<GameTimeManager>.Instance.Time + CaravanTime.FromHours(hours);
		}

		#endregion
	}
}
