using Caravan.Agent;
using Caravan.Encounter;
using static Caravan.Encounter.Spawnpoint;
using Caravan.Events.Agent;
using Caravan.Events.Caravan;
using Caravan.GameTime;
using Caravan.Graphics;
using Caravan.UI.Dialogs;
using Caravan.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Caravan.Route;

namespace Caravan
{
    /// <summary>
    /// The controller of a caravan that is assigned to a GameSettings.CaravanRecord and
    /// is responsible to spawn and destroy the caravan.
    /// </summary>
    public class CaravanController : IDisposable
    {
        #region internal fields

        /// <summary>
        /// Cached <see cref="AbstractEncounter"/> that this caravan is currently at.
        /// </summary>
        private AbstractEncounter cachedEncounterDoNotUseDirectly = null;

        /// <summary>
        /// Reference to the assigned <see cref="CaravanRecord"/>.
        /// </summary>
        private CaravanRecord caravanRecord = null;

        /// <summary>
        /// Cached <see cref="EncounterRecord"/> that this caravan is currently has been at or residing on.
        /// </summary>
        private EncounterRecord currentEncounterRecordDoNotUseDirectly = null;

        /// <summary>
        /// CaravanTime value of when the caravan has finished resting.
        /// </summary>
        private CaravanTime restingFinishedTime = default(CaravanTime);

        /// <summary>
        /// The movement state before starting to rest.
        /// This ensures that we are resuming to the movement state before starting to rest.
        /// </summary>
        private CaravanMovementState stateBeforeResting = default(CaravanMovementState);

        /// <summary>
        /// Flag stating whether the caravan is currently traveling.
        /// </summary>
        private bool isTraveling = false;

        /// <summary>
        /// The FlipMode as stated in GameSettings.SpawnPoint.
        /// </summary>
        private FlipMode flipMode = FlipMode.None;

        /// <summary>
        /// Flag stating whether the caravan should check for overload.
        /// </summary>
        private bool checkForOverload = false;

        /// <summary>
        /// Flag stating whether the caravan should be re-ordered.
        /// </summary>
        private bool reorderCaravan = false;

        /// <summary>
        /// List of the caravan's agents.
        /// </summary>
        private List<Agent.SteeringAgent> agents = new List<Agent.SteeringAgent>();

        /// <summary>
        /// Default agent offset variance.
        /// </summary>
        private static MinMaxFloat defaultOffsetVariance = new MinMaxFloat(0.5f, 0.5f);

        #endregion
        #region public properties

        /// <summary>
        /// The assigned caravan record that contains the data for this caravan.
        /// </summary>
        public CaravanRecord Record
        {
            get { return caravanRecord; }
        }

        /// <summary>
        /// The current <see cref="AbstractEncounter"/> that this caravan is currently at.
        /// </summary>
        public AbstractEncounter CurrentEncounter
        {
            get { return cachedEncounterDoNotUseDirectly; }
            set
            {
                if (cachedEncounterDoNotUseDirectly != value)
                {
                    // The old encounter is deactivated before the new one is activated, and only
                    // for the local player's caravan. The implicit Unity bool makes destroyed
                    // encounters count as absent.
                    if (cachedEncounterDoNotUseDirectly && IsPlayerCaravan)
                        cachedEncounterDoNotUseDirectly.Deactivate();

                    cachedEncounterDoNotUseDirectly = value;

                    if (cachedEncounterDoNotUseDirectly && IsPlayerCaravan)
                        cachedEncounterDoNotUseDirectly.Activate();
                }
            }
        }

        /// <summary>
        /// The <see cref="EncounterRecord"/> that this caravan is currently has been at or residing on.
        /// </summary>
        public EncounterRecord CurrentEncounterRecord
        {
            get { return currentEncounterRecordDoNotUseDirectly; }
            private set
            {
                if (currentEncounterRecordDoNotUseDirectly != value)
                {
                    currentEncounterRecordDoNotUseDirectly = value;
                    // Setting the record also resolves the scene encounter, which runs the
                    // activation logic of CurrentEncounter. The record is then mirrored onto
                    // Record, so Record must not be null.
                    CurrentEncounter = EncounterUtility.FindEncounter(currentEncounterRecordDoNotUseDirectly);
                    Record.CurrentEncounterRecord = (currentEncounterRecordDoNotUseDirectly != null ? currentEncounterRecordDoNotUseDirectly : null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current <see cref="RouteRecord"/>s that are traveled across.
        /// </summary>
        public RouteRecord[] CurrentRoutes
        {
            get;
            private set;
        }

        /// <summary>
        /// The travel distance in meters the caravan is currently at.
        /// </summary>
        public float TravelDistance
        {
            get;
            private set;
        }

        /// <summary>
        /// The travel time the caravan is currently at.
        /// </summary>
        public CaravanTime TravelTime
        {
            get;
            private set;
        }

        /// <summary>
        /// The overall travel distance in meters of this caravan route.
        /// </summary>
        public float FullTravelDistance
        {
            get
            {
                // The route lengths are summed; widths of 300 and 200 give 500. -1 means there are
                // no routes.
                if (CurrentRoutes != null && CurrentRoutes.Length > 0)
                {
                    int max = CurrentRoutes.Length;
                    float fullDistance = 0f;

                    for (int i = 0; i < max; i++)
                        fullDistance += CurrentRoutes[i].Settings.GetTrackWidth();

                    return fullDistance;
                }

                return -1f;
            }
        }

        /// <summary>
        /// The overall travel time of this caravan route.
        /// </summary>
        public CaravanTime TravelDuration
        {
            get
            {
                if (CurrentRoutes != null && CurrentRoutes.Length > 0)
                {
                    // Each route length is divided by the speed in m/s. At 18 km/h (5 m/s), 500 m
                    // take 100 real seconds. A zero speed makes the float division infinite. -1
                    // means there are no routes.
                    float caravanSpeed = Record.GetAverageSpeed(Record.CaravanSpeed).ConvertKMHToMPS();
                    int max = CurrentRoutes.Length;
                    float fullSeconds = 0f;

                    for (int i = 0; i < max; i++)
                        fullSeconds += (CurrentRoutes[i].Settings.GetTrackWidth() / caravanSpeed);

                    return CaravanTime.FromRealtimeSeconds(fullSeconds);
                }

                return (CaravanTime)(-1f);
            }
        }

        /// <summary>
        /// Flag stating whether the caravan traveling.
        /// </summary>
        public bool IsTraveling
        {
            get { return isTraveling; }
        }

        /// <summary>
        /// The travel percentage the caravan has currently progressed.
        /// </summary>
        public float TravelPercentage
        {
            get
            {
                // The positive check also covers the -1 value for no routes and avoids dividing by
                // zero. 250 of 500 m gives 0.5, and overshoot is clamped to 1.
                float fullDistance = FullTravelDistance;
                return (fullDistance > 0f ? Mathf.Clamp01(TravelDistance / FullTravelDistance) : 0f);
            }
        }

        /// <summary>
        /// Flag stating whether the caravan is in the safe radius.
        /// </summary>
        public bool IsInMarkerSafeRadius
        {
            get
            {
                // Any Marker encounter counts as safe. Otherwise both end markers of every current
                // route are checked.
                if (CurrentEncounter is Marker)
                    return true;

                if (CurrentRoutes != null && CurrentRoutes.Length > 0)
                {
                    int max = CurrentRoutes.Length;

                    for (int i = 0; i < max; i++)
                    {
                        Caravan.Encounter.MarkerSettings startMarker = null;
                        Caravan.Encounter.MarkerSettings endMarker = null;

                        if (GameSettings.WorldMap.FindMarkers(CurrentRoutes[i].Settings, out startMarker, out endMarker))
                        {
                            if (UI.Dialogs.UIMap.Instance.IsCaravanInSafeRadius(startMarker) || UI.Dialogs.UIMap.Instance.IsCaravanInSafeRadius(endMarker))
                                return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Flag whether this instance is the local player caravan.
        /// </summary>
        public bool IsPlayerCaravan
        {
            // This is a reference comparison against the local player's controller.
            get { return (this == LocalPlayer.Instance.CaravanController); }
        }

        /// <summary>
        /// Flag stating whether the caravan is hidden.
        /// </summary>
        public bool IsHidden
        {
            get;
            private set;
        }

        /// <summary>
        /// Flag stating whether the caravan is currently spawned.
        /// </summary>
        public bool IsSpawned
        {
            get;
            private set;
        }

        #endregion
        #region public constructor

        /// <summary>
        /// Constructs a <see cref="CaravanController"/> instance and assigns it to the <see cref="GameSettings.CaravanRecord"/>.
        /// 
        /// <para>
        /// If GameSettings.CaravanRecord is null the caravan never gets spawned.
        /// </para>
        /// </summary>
        /// <param name="caravanRecord"></param>
        public CaravanController(CaravanRecord caravanRecord)
        {
            // Listeners are registered even without a record. Dispose must run, or the event
            // system keeps delegates to this instance.
            this.caravanRecord = caravanRecord;

            if (caravanRecord != null)
                caravanRecord.Controller = this;

            // Register listeners.
            Singleton<EventSystem>.Instance.AddListener<HealthDrainEvent>(HandleHealthDrainEvent);
            Singleton<EventSystem>.Instance.AddListener<InventoryChangedEvent>(HandleInventoryChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<InventoryEvent>(HandleCaravanInventoryEvent);
            Singleton<EventSystem>.Instance.AddListener<BuffAddedEvent>(HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.AddListener<BuffRemovedEvent>(HandleBuffRemovedEvent);

            if (caravanRecord != null)
            {
                caravanRecord.OnAgentAdded += HandleAgentAddedEvent;
                caravanRecord.OnAgentRemoved += HandleAgentRemovedEvent;
                caravanRecord.OnSubCaravanRemoved += HandleSubCaravanRemovedEvent;
                caravanRecord.OnSubCaravanAdded += HandleSubCaravanAddedEvent;
            }
        }

        #endregion
        #region public methods

        /// <summary>
        /// To Be called in Update in order to force update this controller.
        /// </summary>
        public void Update()
        {
            if (!GameTimeManager.Instance.GameTimePaused)
            {
                // DeltaTime is divided by the 1440 minutes of a day, so the exhaustion and water
                // updates get a fraction of a day; 60 elapsed minutes become 0.0417 days.
                float deltaTimeDays = (float)GameTimeManager.Instance.DeltaTime / 1440f;

                // Update data.
                UpdateExhaustion(deltaTimeDays);
                UpdateWaterConsumption(deltaTimeDays);
                UpdateWaterDistribution();
                UpdateBuffs();
                UpdateSkills();

                // Update resting timer.
                if (Record.MovementState == CaravanMovementState.Resting)
                {
                    // -1 marks "no rest pending", so the timer fires only after Rest() has stored
                    // a real finish time and the game clock has reached it.
                    if (restingFinishedTime >= (CaravanTime)0f && GameTimeManager.Instance.Time >= restingFinishedTime)
                    {
                        // The finish time is cleared before the dialog opens so that later frames,
                        // still in Resting while the box waits for OK, do not open it again.
                        restingFinishedTime = (CaravanTime)(-1f);
                        UIMessageBox.Instance.Show("MessageBox.Headline.DoneResting", "MessageBox.Text.DoneResting", false, false, null, null, new[] {
                                new ButtonCallback("MessageBox.Button.Label.OK", () => { CancelResting(); }),
                            });
                    }
                }

                // Update distance.
                UpdateTravelProgress(GameTimeManager.Instance.DeltaTime);
            }
        }

        /// <summary>
        /// To Be called in LateUpdate in order to force update this controller.
        /// </summary>
        public void LateUpdate()
        {
            // The overload check runs before reordering, so a Stop that shows hidden agents is
            // laid out in the same frame.
            if (checkForOverload)
                CheckForOverload();

            if (reorderCaravan)
                OrderCaravan();
        }

        /// <summary>
        /// Updates the travel progress based on the time.
        /// </summary>
        /// <param name="deltaTime">The elapsed game time.</param>
        private void UpdateTravelProgress(CaravanTime deltaTime)
        {
            if (isTraveling)
            {
                if (Record.MovementState == CaravanMovementState.QuickTravel)
                {
                    float caravanSpeed = Record.GetAverageSpeed(Record.CaravanSpeed).ConvertKMHToMPS();

                    // Decrease caravan speed depending on exhaustion (the more tired the slower).
                    float speedMod = GameSettings.SpeedExhaustionMultiplier.Evaluate(Record.Exhaustion);
                    // Distance grows only in QuickTravel; in other states the caravan stays
                    // traveling but does not advance. At 18 km/h (5 m/s), 60 real seconds and a
                    // multiplier of 0.8, the caravan gains 240 m.
                    TravelDistance += (((float)deltaTime.ToRealtimeSeconds()) * caravanSpeed) * speedMod;
                    TravelTime += deltaTime;
                }

                // With no routes FullTravelDistance is -1, so a travel started with no routes
                // finishes on the first update.
                if (TravelDistance >= FullTravelDistance)
                {
                    // isTraveling is cleared before SkipRoute and the event, so nothing they
                    // trigger sees the caravan as still traveling.
                    isTraveling = false;

                    // Check remaining distance and skip to the next encounter if possible.
                    SkipRoute();

                    // Send an event.
                    Singleton<EventSystem>.Instance.SendEvent<TravelFinishedEvent>((ev) =>
                        {
                            ev.CaravanRecord = Record;
                        });

                    // TravelTime is reset only after the event, so listeners still read the full
                    // time of the finished travel.
                    TravelTime = (CaravanTime)0f;
                }
            }
        }

        /// <summary>
        /// Starts the caravan travel and automatically browses to the next encounter.
        /// </summary>
        public void StartTravel(params RouteRecord[] routeRecords)
        {
            // Set routes.
            CurrentRoutes = routeRecords;

            // Progress is reset before isTraveling is set, so the next update starts from zero.
            TravelDistance = 0f;
            TravelTime = (CaravanTime)0f;

            isTraveling = true;

            // Send an event.
            Singleton<EventSystem>.Instance.SendEvent<TravelStartedEvent>((ev) =>
                {
                    ev.CaravanRecord = Record;
                });
        }

        /// <summary>
        /// Gets the <see cref="RouteRecord"/> that the caravan is currently traveling through
        /// looking from the given source (e.g. a start <see cref="Marker"/>).
        /// </summary>
        /// <param name="routeDestinationMarker">The caller <see cref="Marker"/> that is looking for the <see cref="RouteRecord"/> on the current travel.</param>
        /// <returns>A <see cref="RouteRecord"/> or null.</returns>
        public RouteRecord GetRouteRecordOnCurrentTravel(MarkerSettings routeDestinationMarker)
        {
            if (CurrentRoutes != null)
            {
                var worldMap = GameSettings.WorldMap;

                // Check for the route that is not the same encounter we're currently at.
                for (int i = 0, max = CurrentRoutes.Length; i < max; i++)
                {
                    var routeRecord = CurrentRoutes[i];
                    WorldMap.WorldMapRoute worldMapRoute = null;

                    // Let the world map try to define which route connects the source with the destination.
                    if (worldMap.TryGetWorldMapRoute(routeRecord.Settings, out worldMapRoute))
                    {
                        if ((worldMapRoute.Destination as WorldMap.WorldMapMarker).Marker == routeDestinationMarker)
                            return routeRecord;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wanders the caravan around the world.
        /// </summary>
        /// <param name="quickTravel">Flag whether the caravan should quick travel e.g. not spawning any agents.</param>
        /// <returns>An error value if the caravan cannot wander.</returns>
        public CaravanError Wander(bool quickTravel = true)
        {
            // Create error flags.
            CaravanError error = Record.IsOverloaded() ? CaravanError.CaravanOverloaded : 0;

            // Check for ongoing duel.
            if (Record.CurrentDuel != null)
                error |= CaravanError.IsInDuel;

            // If no error was found, commence with wandering.
            if (error == 0)
            {
                // OnEncounterLeft runs while the encounter is still current. Clearing the record
                // afterwards deactivates it for the player caravan.
                bool wasAtEncounter = false;

                if (CurrentEncounter)
                {
                    wasAtEncounter = true;
                    CurrentEncounter.OnEncounterLeft();
                }

                // Mark us as not being at an encounter.
                CurrentEncounterRecord = null;

                // Spawn entities if necessary.
                if (wasAtEncounter)
                {
                    // Lets spawn the agents that are going to wander away.
                    SetMovementState(CaravanMovementState.PrepareToWander);

                    // Agents first walk into their prepare state; the final movement state is set
                    // only once every agent reports FinishedPrepareToWander. With no agents the
                    // wait ends at once.
                    Coroutine.Create(WaitForSteeringState(SteeringState.FinishedPrepareToWander, () =>
                        {
                            // Update our movement state and pass over the quick travel flag.
                            if (quickTravel)
                            {
                                SetMovementState(CaravanMovementState.QuickTravel);
                            }
                            else
                            {
                                // Update our movement state.
                                SetMovementState(CaravanMovementState.Wandering);
                            }
                        }));
                }
                else if (quickTravel)
                {
                    SetMovementState(CaravanMovementState.QuickTravel);
                }
                else
                {
                    // Update our movement state.
                    SetMovementState(CaravanMovementState.Wandering);
                }
            }

            return error;
        }

        /// <summary>
        /// Stops the caravan movement e.g. setting the <see cref="CaravanMovementState"/> to CaravanMovementState.Stopped.
        /// </summary>
        public void Stop()
        {
            // Make sure the caravan is shown.
            ShowCaravan();

            // Set movment state.
            SetMovementState(CaravanMovementState.Stopped);
        }

        /// <summary>
        /// Stops the caravan movement and rests the caravan.
        /// </summary>
        /// <param name="restingTime">The duration of the rest.</param>
        public void Rest(CaravanTime restingTime)
        {
            // Show agents.
            ShowCaravan();

            // Notify the encounter that the caravan is resting.
            if (CurrentEncounter)
                CurrentEncounter.OnResting(true);

            // Save our movement state this ensures that we are resuming to the previous movement state later.
            stateBeforeResting = Record.MovementState;

            // Prepare to rest.
            SetMovementState(CaravanMovementState.PrepareToRest);

            // The rest duration counts from the moment every agent is resting, not from this call.
            // Resting for 480 starting at time 600 ends at 1080. stateBeforeResting must be saved
            // before PrepareToRest is set, or it would hold PrepareToRest.
            Coroutine.Create(WaitForSteeringState(SteeringState.Resting, () =>
                {
                    // Update rest times.
                    restingFinishedTime = GameTimeManager.Instance.Time + restingTime;

                    // Set the movement state.
                    SetMovementState(CaravanMovementState.Resting);
                }));
        }

        /// <summary>
        /// Cancels the current resting job of the caravan.
        /// </summary>
        public void CancelResting()
        {
            // Clearing the finish time stops the Update timer from showing the done-resting dialog
            // after a manual cancel.
            restingFinishedTime = (CaravanTime)(-1f);

            if (CurrentEncounter)
                CurrentEncounter.OnResting(false);

            // Re-entering the stored encounter puts the caravan back into InEncounter before any
            // wandering resumes.
            if (CurrentEncounterRecord != null)
                EnterEncounter(CurrentEncounterRecord);

            // Are we wandering around? Then resume to the wander state.
            switch (stateBeforeResting)
            {
                // Wandering resumes only from a moving state and only if the caravan is not
                // overloaded. CheckForOverload also stops the caravan and clears the pending
                // check.
                case CaravanMovementState.Wandering:
                case CaravanMovementState.QuickTravel:
                    {
                        // If we can't wander move to an encounter.
                        if (!CheckForOverload())
                            Wander(stateBeforeResting == CaravanMovementState.QuickTravel);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Waits until all agents have fit into the desired <paramref name="steeringState"/>.
        /// </summary>
        /// <param name="steeringState">The steering state to wait for.</param>
        /// <param name="onCompleted">Invoked once all agents are in the steering state.</param>
        private IEnumerator WaitForSteeringState(SteeringState steeringState, System.Action onCompleted)
        {
            // agents.Count is read again on every pass, so agents added or removed during the wait
            // are taken into account.
            while (true)
            {
                bool allAgentsReady = true;

                int numAgents = agents.Count;
                for (int i = 0; i < numAgents; i++)
                {
                    if (agents[i].SteeringState != steeringState)
                    {
                        allAgentsReady = false;
                        break;
                    }
                }

                if (allAgentsReady)
                    break;

                yield return null;
            }

            if (onCompleted != null)
                onCompleted();
        }

        /// <summary>
        /// Sets the caravans movement state and calls appropriate methods on all caravan steering agents.
        /// </summary>
        /// <param name="state">The new movement state.</param>
        private void SetMovementState(CaravanMovementState state)
        {
            // The new state is stored before the agents are told, and the event carries the
            // previous state.
            var lastState = Record.MovementState;
            Record.MovementState = state;

            switch (state)
            {
                case CaravanMovementState.InEncounter:
                    {
                        // Coming out of QuickTravel the agents were hidden, so they are placed at
                        // once and a reorder is requested.
                        bool instantly = (lastState == CaravanMovementState.QuickTravel);
                        float offset = (lastState == CaravanMovementState.QuickTravel ? 2f : 0f);

                        ShowCaravan(instantly, offset);
                        ForAllAgents((a) =>
                            {
                                a.EnterEncounter(instantly);
                            });

                        if (CurrentEncounter && IsPlayerCaravan)
                            CurrentEncounter.Activate();

                        break;
                    }
                case CaravanMovementState.PrepareToWander:
                    {
                        ShowCaravan(lastState == CaravanMovementState.QuickTravel);
                        ForAllAgents((a) =>
                            {
                                a.PrepareToWander();
                            });
                        break;
                    }
                case CaravanMovementState.PrepareToRest:
                    {
                        // A caravan that rests outside any encounter is warped to the x halfway
                        // between the route's start and end markers: 0 and 1000 give 500. Warp
                        // then fits the height onto the track.
                        if (CurrentEncounter == null && Record.IsAlive)
                        {
                            var worldMin = MonoBehaviourSingleton<RouteManager>.Instance.StartMarker.cachedTransform.position;
                            var worldMax = MonoBehaviourSingleton<RouteManager>.Instance.EndMarker.cachedTransform.position;

                            Vector3 middlePoint = Vector3.right * ((worldMin.x + worldMax.x) * 0.5f);
                            Warp(middlePoint);
                        }

                        ShowCaravan(lastState == CaravanMovementState.QuickTravel);
                        ForAllAgents((a) =>
                            {
                                a.Rest();
                            });

                        break;
                    }
                case CaravanMovementState.Wandering:
                    {
                        ShowCaravan(lastState == CaravanMovementState.QuickTravel);
                        ForAllAgents((a) =>
                            {
                                a.Wander(lastState == CaravanMovementState.PrepareToWander ? 1f : 0f);
                            });
                        break;
                    }
                case CaravanMovementState.Resting:
                    {
                        if (CurrentEncounter && IsPlayerCaravan)
                            CurrentEncounter.Deactivate();

                        ShowCaravan(lastState == CaravanMovementState.QuickTravel);
                        break;
                    }
                case CaravanMovementState.QuickTravel:
                    {
                        HideCaravan();
                        break;
                    }
                case CaravanMovementState.Stopped:
                    {
                        ShowCaravan(lastState == CaravanMovementState.QuickTravel);
                        ForAllAgents((a) =>
                            {
                                a.EnterEncounter(lastState == CaravanMovementState.QuickTravel);
                            });
                        break;
                    }
            }

            // Send event.
            Singleton<EventSystem>.Instance.SendEvent<MovementChangedEvent>((e) =>
                {
                    e.CaravanRecord = Record;
                    e.LastState = lastState;
                });
        }

        /// <summary>
        /// Invokes a <see cref="AgentDelegate"/> for all active <see cref="SteeringAgent"/> instances.
        /// </summary>
        /// <param name="callback">The callback to invoke for each agent.</param>
        private void ForAllAgents(AgentDelegate callback)
        {
            // The count is taken once, so callbacks must not add to or remove from the agent list.
            for (int i = 0, max = agents.Count; i < max; i++)
            {
                var agent = agents[i];
                // Destroyed agents still in the list fail the Unity null check and are skipped.
                if (agent)
                    callback(agent);
            }
        }

        /// <summary>
        /// Warps the caravan to the next <see cref="AbstractEncounter"/>.
        /// </summary>
        public void SkipToNextEncounter()
        {
            var nextEncounter = MonoBehaviourSingleton<RouteManager>.Instance.GetNextComingEncounter();
            SkipRoute(nextEncounter ?? MonoBehaviourSingleton<RouteManager>.Instance.EndMarker);
        }

        /// <summary>
        /// Skips the route by using <see cref="Warp"/> on the given <paramref name="encounter"/> or on the EndMarker if <paramref name="encounter"/> is null.
        /// </summary>
        /// <param name="encounter">The encounter to warp to.</param>
        public void SkipRoute(AbstractEncounter encounter = null)
        {
            // SkipRoute warps to the dead zone start of the given encounter, or of the end marker.
            // Wander(false) is called even if no encounter exists, and its error result is
            // dropped.
            if (encounter == null)
                encounter = MonoBehaviourSingleton<RouteManager>.Instance.EndMarker;

            if (encounter)
                Warp(encounter.WorldDeadzoneStart);

            Wander(false);
        }

        /// <summary>
        /// Enters the given <see cref="EncounterRecord"/> and sets caravan movement state.
        /// </summary>
        /// <param name="encounterRecord">The encounter record to enter.</param>
        public void EnterEncounter(EncounterRecord encounterRecord)
        {
            // Only the local player's caravan finishes the route, and only when the entered
            // encounter is the end marker. This happens before the record and state change.
            if (Record.IsLocalPlayerCaravan)
            {
                var encounter = EncounterUtility.FindEncounter(encounterRecord);

                // Finish the route when the end marker is entered.
                if (encounter == MonoBehaviourSingleton<RouteManager>.Instance.EndMarker)
                    MonoBehaviourSingleton<RouteManager>.Instance.FinishRoute();
            }

            CurrentEncounterRecord = encounterRecord;

            // Update our movement state.
            SetMovementState(CaravanMovementState.InEncounter);
        }

        public void EnterEncounterDeadZone(EncounterRecord encounterRecord)
        {
            // The flag is set before wandering, so code reacting to the state change already sees
            // the caravan in the dead zone.
            Record.IsInDeadZone = true;

            // Wander off for a while.
            Wander(false);

            // Send events.
            Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<DeadZoneChangedEvent>((e) =>
                {
                    e.CaravanRecord = Record;
                }));
        }

        public void LeaveEncounterDeadZone(EncounterRecord encounterRecord)
        {
            // QuickTravel is set directly, without the overload and duel checks that Wander
            // performs.
            Record.IsInDeadZone = false;

            // Continue quick travel.
            SetMovementState(CaravanMovementState.QuickTravel);

            // Send events.
            Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<DeadZoneChangedEvent>((e) =>
                {
                    e.CaravanRecord = Record;
                }));
        }

        /// <summary>
        /// Update the caravans exhaustion by deltaTime.
        /// </summary>
        /// <param name="deltaTimeInDays">The elapsed time in days.</param>
        private void UpdateExhaustion(float deltaTimeInDays)
        {
            // Stopped and the prepare states leave exhaustion unchanged. A rate of 0.5 per day
            // over 0.1 days changes it by 0.05.
            switch (Record.MovementState)
            {
                case CaravanMovementState.InEncounter:
                case CaravanMovementState.Resting:
                    {
                        // Refresh caravans exhaustion.
                        Record.DecreaseExhaustion(GameSettings.RegenerationPerDay * deltaTimeInDays);
                        break;
                    }
                case CaravanMovementState.Wandering:
                case CaravanMovementState.QuickTravel:
                    {
                        // Increase caravans exhaustion.
                        Record.IncreaseExhaustion(GameSettings.ExhaustingPerDay * deltaTimeInDays);
                        break;
                    }
            }
        }

        /// <summary>
        /// Update the caravans water consumption by deltaTime.
        /// </summary>
        /// <param name="deltaTimeInDays">The elapsed time in days.</param>
        private void UpdateWaterConsumption(float deltaTimeInDays)
        {
            Record.UpdateWaterConsumption(deltaTimeInDays);
        }

        /// <summary>
        /// Update the caravans water distribution.
        /// </summary>
        private void UpdateWaterDistribution()
        {
            Record.UpdateWaterDistribution();
        }

        /// <summary>
        /// Update the caravans buffs.
        /// </summary>
        private void UpdateBuffs()
        {
            Record.UpdateBuffs();
        }

        /// <summary>
        /// Update the caravans skills.
        /// </summary>
        private void UpdateSkills()
        {
            Record.UpdateSkills();
        }

        /// <summary>
        /// Event is being called when the agents in this caravan needs to drink.
        /// </summary>
        /// <param name="ev">The event.</param>
        private void HandleHealthDrainEvent(HealthDrainEvent ev)
        {
            Record.ApplyThirstHealthDrain();
        }

        /// <summary>
        /// Event is being called when the inventory has changed.
        /// </summary>
        /// <param name="event">The event.</param>
        private void HandleInventoryChangedEvent(InventoryChangedEvent @event)
        {
            // Every controller reacts to these events whatever caravan raised them. The check only
            // looks at this Record and runs once in LateUpdate however many events arrived.
            checkForOverload = true;
        }

        /// <summary>
        /// Event is being called when an item was added to or removed from a caravan inventory.
        /// </summary>
        /// <param name="event">The event.</param>
        private void HandleCaravanInventoryEvent(InventoryEvent @event)
        {
            checkForOverload = true;
        }

        /// <summary>
        /// Event is being called when a buff was added to one of the agents.
        /// </summary>
        /// <param name="event">The event.</param>
        private void HandleBuffAddedEvent(BuffAddedEvent @event)
        {
            checkForOverload = true;
        }

        /// <summary>
        /// Event is being called when a buff was removed from one of the agents.
        /// </summary>
        /// <param name="event">The event.</param>
        private void HandleBuffRemovedEvent(BuffRemovedEvent @event)
        {
            checkForOverload = true;
        }

        /// <summary>
        /// Spawns all sub caravans and agents of the assigned caravan record at the given world position.
        /// </summary>
        public void SpawnCaravan(Vector3 worldPosition, FlipMode flip = FlipMode.None, bool onTrack = true, AgentFlag flag = AgentFlag.Gravity | AgentFlag.Steering)
        {
            if (caravanRecord == null)
            {
                Debug.LogError("SpawnCaravan: caravanRecord is null");
                return;
            }

            // flipMode must be stored before spawning, because SpawnAgent and later offsets read
            // it.
            this.IsSpawned = true;
            this.flipMode = flip;

            const int iterations = 1;
            SubCaravanRecord subCaravanRecord = caravanRecord.GetSubCaravanAt(iterations - 1);

            while (subCaravanRecord != null)
            {
                SpawnSubCaravan(subCaravanRecord, worldPosition, onTrack, flag);

                Vector2 worldMin, worldMax;
                worldMin = subCaravanRecord.GetWorldBounds().min; worldMax = subCaravanRecord.GetWorldBounds().max;
                // The next sub caravan starts at the far edge of the one just spawned: max x when
                // flipped on X, min x otherwise.
                worldPosition.x = ((flip & FlipMode.X) == FlipMode.X ? worldMax.x : worldMin.x);

                // Go to the next sub caravan record.
                subCaravanRecord = caravanRecord.GetNextSubCaravan(subCaravanRecord);
            }

            // Reorder caravan.
            reorderCaravan = true;
        }

        /// <summary>
        /// The hero and all agents spawn at the same point; the reorder flag spreads them out in
        /// LateUpdate.
        /// </summary>
        private void SpawnSubCaravan(SubCaravanRecord subCaravanRecord, Vector2 worldPosition, bool onTrack = true, AgentFlag flag = AgentFlag.Gravity | AgentFlag.Steering)
        {
            var heroRecord = subCaravanRecord.GetHero();
            if (heroRecord != null)
                SpawnAgent(heroRecord, worldPosition, onTrack, flag);

            for (int i = 0, max = subCaravanRecord.NumberOfAgents; i < max; i++)
            {
                var agentRecord = subCaravanRecord.GetAgentAt(i);
                if (agentRecord != null)
                    SpawnAgent(agentRecord, worldPosition, onTrack, flag);
            }

            // Reorder caravan.
            reorderCaravan = true;
        }

        /// <summary>
        /// Instantiates a new GameObject based on the given AgentRecord and adds it to this caravan.
        /// 
        /// <para>
        /// Note: Does not check if this agent record is already connected to this caravan.
        /// </para>
        /// </summary>
        /// <param name="agentRecord">The agent record to spawn.</param>
        /// <returns>The spawned agent or null.</returns>
        private AbstractAgent SpawnAgent(AgentRecord agentRecord, Vector3 worldPosition, bool onTrack = true, AgentFlag flag = AgentFlag.Gravity | AgentFlag.Steering)
        {
            if (agentRecord != null)
            {
                // Agents are spawned under the CaravanManager transform. A failed spawn is logged
                // and null is returned.
                var agent = AgentUtility.SpawnAgent(agentRecord, AutoCreatedMonoBehaviourSingleton<CaravanManager>.Instance.transform, flipMode, worldPosition: worldPosition, onTrack: onTrack, flag: flag) as SteeringAgent;
                if (agent)
                {
                    // First add this agent.
                    AddAgentInternal(agent);

                    // Make sure the agent is active AFTER it has been added.
                    agent.cachedGameObject.SetActive(!IsHidden);

                    // Parent to this transform.
                    agent.transform.parent = AutoCreatedMonoBehaviourSingleton<CaravanManager>.Instance.transform;

                    // Take over caravan movement state.
                    switch (Record.MovementState)
                    {
                        // New agents copy the current movement. QuickTravel, Stopped and
                        // PrepareToRest are not copied; in QuickTravel the agent is kept inactive
                        // through IsHidden.
                        case CaravanMovementState.PrepareToWander:
                            {
                                agent.PrepareToWander();
                                break;
                            }
                        case CaravanMovementState.Wandering:
                            {
                                agent.Wander(0f);
                                break;
                            }
                        case CaravanMovementState.InEncounter:
                            {
                                agent.EnterEncounter(false);
                                break;
                            }
                        case CaravanMovementState.Resting:
                            {
                                agent.Rest();
                                break;
                            }
                    }
                }
                else
                {
                    Debug.LogError("Agent could not be spawned!");
                }

                return agent;
            }

            return null;
        }

        /// <summary>
        /// Destroys the caravan i.e. all agents.
        /// </summary>
        /// <param name="removeAgentRecord">Flag stating whether to remove the record from the agent (with the caveat of the agent being an unique agent).</param>
        public void DestroyCaravan(bool removeAgentRecord = false)
        {
            if (caravanRecord == null)
            {
                Debug.LogError("DestroyCaravan: caravanRecord is null");
                return;
            }

            // IsSpawned is cleared first, so agent-added and sub-caravan-added handlers no longer
            // spawn entities for this caravan.
            this.IsSpawned = false;
            SubCaravanRecord subCaravanRecord = caravanRecord.GetSubCaravanAt(0);

            while (subCaravanRecord != null)
            {
                DestroySubCaravan(subCaravanRecord, removeAgentRecord);

                // Go to the next sub caravan record.
                subCaravanRecord = caravanRecord.GetNextSubCaravan(subCaravanRecord);
            }
        }

        /// <summary>
        /// Entities are destroyed before their records are removed. Records are removed from the
        /// local player's record, not from caravanRecord, and unique agents keep theirs.
        /// </summary>
        private void DestroySubCaravan(SubCaravanRecord subCaravanRecord, bool removeAgentRecord = false)
        {
            var heroRecord = subCaravanRecord.GetHero();
            if (heroRecord)
            {
                DestroyAgentEntity(heroRecord);

                // Should we remove the record from the agent?
                if (removeAgentRecord && !heroRecord.Settings.Unique)
                    LocalPlayer.Instance.Record.RemoveAgent(heroRecord);
            }

            for (int i = 0, max = subCaravanRecord.NumberOfAgents; i < max; i++)
            {
                var agentRecord = subCaravanRecord.GetAgentAt(i);
                if (agentRecord != null)
                {
                    DestroyAgentEntity(agentRecord);

                    // Should we remove the record from the agent?
                    if (removeAgentRecord && !agentRecord.Settings.Unique)
                        LocalPlayer.Instance.Record.RemoveAgent(agentRecord);
                }
            }
        }

        /// <summary>
        /// Destroy the given <paramref name="agentRecord"/>'s <see cref="AbstractAgent"/> instance.
        /// </summary>
        /// <param name="agentRecord">The agent record whose entity is destroyed.</param>
        private void DestroyAgentEntity(AgentRecord agentRecord)
        {
            // Only entities in this controller's list are destroyed; agents owned by another
            // controller stay.
            if (agentRecord != null && agentRecord.Agent)
            {
                SteeringAgent agent = agentRecord.Agent as SteeringAgent;
                if (RemoveAgentInternal(agent))
                {
                    // Remove connection between entity and record.
                    UnityEngine.Object.Destroy(agentRecord.Agent.cachedGameObject);
                    // Unity destroys the object later in the frame, so the record link is cleared
                    // now for checks made before then.
                    agentRecord.Agent = null;
                }
            }
        }

        /// <summary>
        /// INTERNAL ONLY: Adds the given agent to the internal list of agents.
        /// 
        /// <para>
        /// Note: Does not call: CaravanRecord.AddAgentToSubCaravan!
        /// </para>
        /// </summary>
        /// <param name="agent">The agent to add.</param>
        /// <returns>False if the agent is already added.</returns>
        private bool AddAgentInternal(SteeringAgent agent)
        {
            // A repeated add is ignored, so the agent is never listed twice and keeps a single
            // back-reference.
            if (!agents.Contains(agent))
            {
                agent.CaravanController = this;
                agents.Add(agent);

                return true;
            }

            return false;
        }

        /// <summary>
        /// INTERNAL ONLY: Removes the given agent from the internal list of agents.
        /// 
        /// <para>
        /// Note: Does not call: CaravanRecord.RemoveAgent!
        /// </para>
        /// </summary>
        /// <param name="agent">The agent to remove.</param>
        /// <returns>False if the agent is not in the list.</returns>
        private bool RemoveAgentInternal(SteeringAgent agent)
        {
            if (agents.Contains(agent))
            {
                agent.CaravanController = null;
                agents.Remove(agent);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the world position of the caravan.
        /// </summary>
        /// <param name="worldPosition">The world position to set.</param>
        /// <returns>False if the world position cannot be calculated.</returns>
        public bool GetCaravanWorldPosition(out Vector2 worldPosition)
        {
            worldPosition = Vector2.zero;

            if (caravanRecord != null)
                return caravanRecord.GetWorldPosition(out worldPosition);

            return false;
        }

        /// <summary>
        /// Gets the world position of the given <paramref name="agentRecord"/>.
        /// </summary>
        /// <param name="agentRecord">The agent record to look for.</param>
        /// <param name="worldPosition">The world position to set.</param>
        /// <returns>False if the world position cannot be calculated.</returns>
        public bool GetOptimalPositionInCaravan(AgentRecord agentRecord, out Vector2 worldPosition)
        {
            // This walks members in the same order as OrderCaravan. Each spawned member in front
            // of the target shifts the position back by its diameter, and the target itself shifts
            // by its radius. If the record is not found, false is returned with the position at
            // the tail of the caravan. caravanRecord must not be null here.
            GetCaravanWorldPosition(out worldPosition);

            SubCaravanRecord subCaravanRecord = caravanRecord.GetSubCaravanAt(0);

            while (subCaravanRecord != null)
            {
                var heroRecord = subCaravanRecord.GetHero();
                if (agentRecord == heroRecord)
                {
                    float radius;
                    if (agentRecord.GetRadius(out radius))
                        OffsetPosition(ref worldPosition, radius, flipMode);

                    return true;
                }
                else
                {
                    // Members without a spawned entity take no space, so the result matches where
                    // OrderCaravan would actually put the target.
                    float heroRadius;
                    if (heroRecord != null && heroRecord.Agent && heroRecord.GetRadius(out heroRadius))
                        OffsetPosition(ref worldPosition, heroRadius * 2, flipMode);
                }

                for (int i = 0, max = subCaravanRecord.NumberOfAgents; i < max; i++)
                {
                    var record = subCaravanRecord.GetAgentAt(i);
                    if (agentRecord == record)
                    {
                        float radius;
                        if (agentRecord.GetRadius(out radius))
                            OffsetPosition(ref worldPosition, radius, flipMode);

                        return true;
                    }
                    else
                    {
                        float recordRadius;
                        if (record && record.Agent && record.GetRadius(out recordRadius))
                            OffsetPosition(ref worldPosition, recordRadius * 2, flipMode);
                    }
                }

                subCaravanRecord = caravanRecord.GetNextSubCaravan(subCaravanRecord);
            }

            return false;
        }

        /// <summary>
        /// Gets all agents.
        /// </summary>
        public List<SteeringAgent> GetAllAgents()
        {
            // This is the live list. Changes made through it bypass AddAgentInternal and
            // RemoveAgentInternal.
            return agents;
        }

        /// <summary>
        /// Hides the caravan.
        /// </summary>
        public void HideCaravan()
        {
            IsHidden = true;

            ForAllAgents(a =>
                {
                    a.gameObject.SetActive(false);
                });
        }

        /// <summary>
        /// Shows the caravan and sets the order flag in motion if <paramref name="order"/> is true.
        /// </summary>
        /// <param name="order">Flag whether the caravan should be reordered.</param>
        public void ShowCaravan(bool order = false, float additionDistance = 0f)
        {
            // Agents added while hidden were spawned inactive and become visible here too.
            IsHidden = false;

            ForAllAgents(a =>
                {
                    a.gameObject.SetActive(true);
                });

            // Should we reorder the caravan after all agents are shown again?
            reorderCaravan |= order;
        }

        /// <summary>
        /// Orders the caravan movement and relation to individuals based on their world position.
        /// </summary>
        /// <param name="additionalOffset">The additional offset between the caravan members.</param>
        public void OrderCaravan(float additionalOffset = 0f)
        {
            Vector2 worldPosition;
            GetCaravanWorldPosition(out worldPosition);

            // The slot index counts every hero slot and every agent slot, filled or not, the same
            // way IndexOf does. Only the very first slot is placed exactly on the caravan position
            // without a leading gap.
            int i = 0;
            SubCaravanRecord subCaravanRecord = caravanRecord.GetSubCaravanAt(0);

            while (subCaravanRecord != null)
            {
                var record = subCaravanRecord.GetHero();
                if (record != null && record.Agent)
                {
                    float radius;
                    // Every member after the first is first pushed back by its own radius plus the
                    // extra spacing, then placed, then pushed back by its radius again. Neighbours
                    // therefore end up about their two radii plus the variance apart. Unflipped,
                    // starting at x 10 with a hero of radius 1 and an agent of radius 0.5: hero at
                    // 10, cursor 8.5, agent at 7.5, cursor 6.5.
                    if (i > 0 && record.GetRadius(out radius))
                        OffsetPosition(ref worldPosition, radius + additionalOffset, flipMode);

                    record.Agent.cachedTransform.position = worldPosition;

                    // Adjust worldPosition to spawn the agent at the correct position.
                    if (record.GetRadius(out radius))
                        OffsetPosition(ref worldPosition, radius, flipMode);
                }

                for (int agent = 0, max = subCaravanRecord.NumberOfAgents; agent < max; agent++)
                {
                    var agentRecord = subCaravanRecord.GetAgentAt(agent);
                    if (agentRecord && agentRecord.Agent)
                    {
                        float radius;
                        if (agentRecord.GetRadius(out radius))
                            OffsetPosition(ref worldPosition, radius + additionalOffset, flipMode);

                        agentRecord.Agent.cachedTransform.position = worldPosition;

                        // Adjust worldPosition to spawn the agent at the correct position.
                        OffsetPosition(ref worldPosition, radius, flipMode);
                    }
                }

                // Increase cache index.
                i += subCaravanRecord.NumberOfAgents + 1;

                // Go to the next sub caravan record.
                subCaravanRecord = caravanRecord.GetNextSubCaravan(subCaravanRecord);
            }

            // Reset changed flag.
            reorderCaravan = false;
        }

        /// <summary>
        /// Gets the index of the given <paramref name="agentRecord"/>.
        /// </summary>
        /// <param name="agentRecord">The agent record to look for.</param>
        /// <returns>The index or -1.</returns>
        public int IndexOf(AgentRecord agentRecord)
        {
            // Each sub caravan takes NumberOfAgents + 1 indices, the first for the hero slot even
            // when there is no hero. A null argument matches the first empty hero or agent slot.
            int i = 0;
            SubCaravanRecord subCaravanRecord = caravanRecord.GetSubCaravanAt(0);

            while (subCaravanRecord != null)
            {
                var record = subCaravanRecord.GetHero();
                if (record == agentRecord)
                {
                    return i;
                }
                else
                {
                    i++;
                }

                for (int j = 0, max = subCaravanRecord.NumberOfAgents; j < max; j++)
                {
                    var record2 = subCaravanRecord.GetAgentAt(j);
                    if (agentRecord == record2)
                    {
                        return i;
                    }
                    else
                    {
                        i++;
                    }
                }

                // Go to the next sub caravan record.
                subCaravanRecord = caravanRecord.GetNextSubCaravan(subCaravanRecord);
            }

            return -1;
        }

        private void HandleAgentAddedEvent(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, SubCaravanRecord.SubCaravanDiff diff)
        {
            // Is this object spawned?
            if (IsSpawned)
            {
                var heroRecord = subCaravanRecord.GetHero();
                if (heroRecord)
                {
                    Vector2 worldMin, worldMax;
                    worldMin = subCaravanRecord.GetWorldBounds().min; worldMax = subCaravanRecord.GetWorldBounds().max;

                    // The new agent takes the hero's height and the far edge of its sub caravan.
                    // The hero must already have a spawned entity, and SpawnAgent must succeed, or
                    // this throws.
                    Vector2 worldPosition = heroRecord.Agent.cachedTransform.position;
                    worldPosition.x = ((flipMode & FlipMode.X) == FlipMode.X ? worldMax.x : worldMin.x);

                    var agent = SpawnAgent(agentRecord, worldPosition, true, AgentFlag.Gravity | AgentFlag.Steering);
                    agent.transform.position = worldPosition;

                    // Reorder caravan.
                    reorderCaravan = true;
                }
            }

            // Post event to recalculate encounter entering flag.
            checkForOverload = true;
        }

        private void HandleAgentRemovedEvent(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, bool destroyEntity, SubCaravanRecord.SubCaravanDiff diff)
        {
            RemoveAgentInternal(agentRecord, caravanRecord, subCaravanRecord, destroyEntity);

            // Dead agents leave the formation untouched; only living ones trigger a reorder.
            if (!agentRecord.IsDead)
            {
                // Reorder caravan.
                reorderCaravan = true;
            }

            // Post event to recalculate encounter entering flag.
            checkForOverload = true;
        }

        private void HandleSubCaravanRemovedEvent(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, bool destroyEntity)
        {
            var heroRecord = subCaravanRecord.GetHero();
            if (heroRecord)
                RemoveAgentInternal(heroRecord, caravanRecord, subCaravanRecord, destroyEntity);

            // This local list shadows the agents field. It holds the records that RemoveAllAgents
            // took out of the sub caravan, not the spawned steering agents.
            var agents = subCaravanRecord.RemoveAllAgents(true);
            for (int i = 0; i < agents.Count; i++)
            {
                var agent = agents[i];
                RemoveAgentInternal(agent, caravanRecord, subCaravanRecord, destroyEntity);
            }

            // Reorder caravan.
            reorderCaravan = true;

            // Post event to recalculate encounter entering flag.
            checkForOverload = true;
        }

        /// <summary>
        /// Unlinks the record from its caravan, then either destroys the entity or keeps it in the
        /// scene on the encounter layer. If MoveToEncounterLayer fails, the entity is destroyed as
        /// well. In that case no AgentRemovedEvent is sent.
        /// </summary>
        private void RemoveAgentInternal(AgentRecord agentRecord, CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, bool destroyEntity)
        {
            agentRecord.SubCaravanRecordGUID = null;
            agentRecord.CaravanRecord = null;

            // In this branch DestroyAgentEntity clears agentRecord.Agent, so the block below is
            // skipped and the event goes out only once.
            if (destroyEntity)
            {
                // Destroy the entity.
                DestroyAgentEntity(agentRecord);

                // Send event.
                Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<AgentRemovedEvent>((e) =>
                    {
                        e.CaravanRecord = caravanRecord;
                        e.SubCaravan = subCaravanRecord;
                        e.AgentRecord = agentRecord;
                    }));
            }
            else if (agentRecord.Agent && !agentRecord.Agent.MoveToEncounterLayer())
            {
                DestroyAgentEntity(agentRecord);
            }

            // Remove internal.
            if (agentRecord.Agent)
            {
                // This is reached only when the entity survived on the encounter layer. It is
                // dropped from this controller's list, and the event is sent only if it was
                // actually in that list.
                if (RemoveAgentInternal(agentRecord.Agent as SteeringAgent))
                {
                    // Send event.
                    Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<AgentRemovedEvent>((e) =>
                        {
                            e.CaravanRecord = caravanRecord;
                            e.SubCaravan = subCaravanRecord;
                            e.AgentRecord = agentRecord;
                        }));
                }
            }
        }

        private void HandleSubCaravanAddedEvent(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord)
        {
            // Is this object spawned?
            if (IsSpawned)
            {
                var prevSubCaravan = subCaravanRecord.GetPreviousSubCaravan();
                // The first sub caravan starts at the caravan position. Later ones start at the
                // previous sub caravan's far edge, pushed back by the new hero's radius when it
                // already has an entity.
                Vector2 worldPosition = caravanRecord.WorldPosition;

                if (prevSubCaravan != null)
                {
                    Vector2 worldMin, worldMax;
                    prevSubCaravan.GetWorldPosition(out worldPosition);
                    worldMin = prevSubCaravan.GetWorldBounds().min; worldMax = prevSubCaravan.GetWorldBounds().max;
                    worldPosition.x = ((flipMode & FlipMode.X) == FlipMode.X ? worldMax.x : worldMin.x);

                    var heroRecord = subCaravanRecord.GetHero();
                    float offset;
                    if (heroRecord && heroRecord.Agent && heroRecord.GetRadius(out offset))
                        OffsetPosition(ref worldPosition, offset, flipMode);
                }

                // Spawn sub caravan with new position.
                SpawnSubCaravan(subCaravanRecord, worldPosition, true, AgentFlag.Gravity | AgentFlag.Steering);
            }
        }

        private void OffsetPosition(ref Vector2 worldPosition, float distance, FlipMode flipMode)
        {
            // The variance is added on top of every step. Its bounds are both 0.5 by default.
            // Flipped on X the caravan extends towards +x, otherwise towards -x. A distance of 1
            // moves x by +1.5 when flipped and by -1.5 when not.
            worldPosition.x += ((distance + defaultOffsetVariance.RandomRange()) * ((flipMode & FlipMode.X) == FlipMode.X ? 1f : -1f));
        }

        public void Translate(Vector3 translation)
        {
            ForAllAgents(a =>
                {
                    a.Translate(translation);
                });
        }

        /// <summary>
        /// Warps the caravan to the position. The caravan is seamlessly aligned with the platform track.
        /// </summary>
        public void Warp(Vector3 position)
        {
            Vector2 caravanPosition;
            // Without a known caravan position nothing moves.
            if (GetCaravanWorldPosition(out caravanPosition))
            {
                // Rays start at this height and point straight down. Track surfaces above it are
                // not found.
                const float distance = 100f;

                ForAllAgents(a =>
                    {
                        // Get offset between caravan and agent.
                        Vector2 agentOffset = caravanPosition - (Vector2)a.cachedTransform.position;

                        // Calculate intended world position.
                        Vector2 worldPos = (Vector2)position - agentOffset;
                        // Agents keep their offset along x relative to the caravan position, so
                        // the formation survives the warp. The height is reset to the caravan's
                        // and then corrected by the raycast. Caravan at x 50 and an agent at x 47
                        // give an offset of 3; warping to x 200 puts that agent at 197.
                        worldPos.y = caravanPosition.y;

                        // Only colliders on the "Track" layer count. If nothing is hit, the
                        // computed position is used unchanged.
                        int layermask = LayerMask.GetMask("Track");

                        // Excute raycast for exact position on track.
                        var hit2d = Physics2D.Raycast(new Vector3(worldPos.x, distance), -Vector2.up, float.MaxValue, layermask);

                        // Set the warping position.
                        if (hit2d.collider)
                            worldPos = hit2d.point;

                        a.Warp(worldPos);
                    });
            }
        }

        private bool CheckForOverload()
        {
            // Only moving states are stopped, and only the player caravan gets the dialog. The
            // flag is cleared either way, and the result is returned for CancelResting.
            bool isOverloaded = Record.IsOverloaded();
            if (isOverloaded)
            {
                if (Record.MovementState == CaravanMovementState.Wandering ||
                    Record.MovementState == CaravanMovementState.PrepareToWander ||
                    Record.MovementState == CaravanMovementState.QuickTravel)
                {
                    Stop();

                    if (IsPlayerCaravan)
                    {
                        UIMessageBox.Instance.Show("MessageBox.Headline.CaravanOverloaded", "MessageBox.Text.CaravanOverloaded", false, false, null, null, new[] {
                                new ButtonCallback("MessageBox.Button.Label.OK", null),
                            });
                    }
                }
            }

            checkForOverload = false;
            return isOverloaded;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// This mirrors the constructor's registrations. After it Record is null, so Update and the
        /// other members must not be called again.
        /// </summary>
        public void Dispose()
        {
            // Unregister listeners.
            Singleton<EventSystem>.Instance.RemoveListener<HealthDrainEvent>(HandleHealthDrainEvent);
            Singleton<EventSystem>.Instance.RemoveListener<InventoryChangedEvent>(HandleInventoryChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<InventoryEvent>(HandleCaravanInventoryEvent);
            Singleton<EventSystem>.Instance.RemoveListener<BuffAddedEvent>(HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<BuffRemovedEvent>(HandleBuffRemovedEvent);

            if (caravanRecord)
            {
                caravanRecord.OnAgentAdded -= HandleAgentAddedEvent;
                caravanRecord.OnAgentRemoved -= HandleAgentRemovedEvent;
                caravanRecord.OnSubCaravanRemoved -= HandleSubCaravanRemovedEvent;
                caravanRecord.OnSubCaravanAdded -= HandleSubCaravanAddedEvent;
            }

            caravanRecord = null;
        }

        #endregion

        #region delegate

        /// <summary>
        /// Delegate method.
        /// </summary>
        /// <param name="agent">The agent.</param>
        public delegate void AgentDelegate(SteeringAgent agent);

        #endregion
    }
}
