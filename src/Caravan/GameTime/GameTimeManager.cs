using Caravan.Events.Caravan;

using System;

using UnityEngine;

namespace Caravan.GameTime
{
	/// <summary>
    /// This class holds a custom game time, i.e. it tells how much time has passed in the game
    /// passed time can be increased / decreased dynamically by changing the game time mode
    /// it's also responsible for executing time relevant events which are triggered by game time
    /// 
    /// start time = when the game starts - start of the game time singleton basically
    /// game time = big numberic constantly rising value which starts at game time = 0
    /// day counter = the counter how many days have passed
    /// time of day = passed time since last trigger of the new day time in minutes between (0f and 1440f)
    /// game time session = when a game is loaded
    /// </summary>
    public class GameTimeManager : MonoBehaviourSingleton<GameTimeManager>
	{
		/// <summary>
        /// Normal time speed is used for exploration / adventuring
        /// </summary>
        [SerializeField, Tooltip("Normal time speed, in minutes per second")]
		private CaravanTime normalSpeed = (CaravanTime)6f;
		
		/// <summary>
        /// Slow time speed is used for encounters / dialogues / all times where the game isn't productive
        /// </summary>
        [SerializeField, Tooltip("Slow time speed, in minutes per second")]
		private CaravanTime slowSpeed = (CaravanTime)0.2f;

		/// <summary>
        /// Very fast time speed is used when the game becomes really productive
        /// </summary>
        [Tooltip("Fast time speed, in minutes per second"), SerializeField]
		private CaravanTime fastSpeed = (CaravanTime)30f;

		/// <summary>
        /// Time of day triggers
        /// </summary>
        [SerializeField, CaravanTimeOfDayOnly, Tooltip("the time a morning starts")]
        private CaravanTime beginMorningTime = (CaravanTime)(7 * 60f); // 7:00

		[SerializeField, CaravanTimeOfDayOnly, Tooltip("the time a noon starts")]
        private CaravanTime beginNoonTime = (CaravanTime)(11 * 60f); // 11:00

		[SerializeField, CaravanTimeOfDayOnly, Tooltip("the time a evening starts")]
        private CaravanTime beginEveningTime = (CaravanTime)(17 * 60f); // 17:00

		[SerializeField, CaravanTimeOfDayOnly, Tooltip("the time a night starts")]
        private CaravanTime beginNightTime = (CaravanTime)(23 * 60f); // 23:00

        /// <summary>
        /// Time when the Time Cycle starts, basically this is like a new day
        /// </summary>
		[SerializeField, CaravanTimeOfDayOnly, Tooltip("the time a new time cycle starts")]
        private CaravanTime timeCycleTriggerTime = (CaravanTime)(0 * 60f); // 0:00

        /// <summary>
        /// The amount of days the time cycle trigger time has to be reached, before the time cycle end event will be sent
        /// </summary>
        [SerializeField, Tooltip("The number of days per time cycle"), Range(1, 10)]
        private int daysPerTimeCycle = 1;

        /// <summary>
        /// The hp drain time (per time cycle) which an agent (who isn't on a caravan) looses
        /// </summary>
        [SerializeField, CaravanTimeOfDayOnly, Tooltip("The time of health drain period.")]
		private CaravanTime timeOfHealthDrainPeriod = (CaravanTime)30f; // 30 minutes
		
		/// <summary>
        /// slow by default
        /// </summary>
        private GameTimeMode mode = GameTimeMode.Slow;
		
		/// <summary>
        /// the current period of the day (morning/noon/evening/night) - changed when a period of the day is reached
        /// </summary>
        private DayPeriod period;

		/// <summary>
        /// is 0 when the day cycle counter reach daysPerTimeCycle (-1)
        /// </summary>
        private int timeCycleDayCounter;
		
		/// <summary>
        /// the time when the last health drain event happened
        /// </summary>
        private CaravanTime lastHealthDrainEvent;

		[SerializeField]
		private bool debugShowOverlay;
		
		/// <summary>
        /// bigger than 0 the game time is paused
        /// </summary>
        private int gameTimePaused;

		/// <summary>
        /// the current game time
        /// </summary>
        private CaravanTime gameTime;

		/// <summary>
        /// the game time passed during the last update
        /// </summary>
        private CaravanTime deltaGameTime;

		/// <summary>
        /// if > 0 pauses the time to make the current time tick counting
        /// </summary>
        public bool GameTimePaused { get { return gameTimePaused > 0 ? true : false; } }
		
		#region Properties

		/// <summary>
		/// Gets the game time mode.
		/// </summary>
		/// <value>The mode.</value>
		public GameTimeMode Mode { get { return mode; } }
		
		/// <summary>
        /// this is for gettings the big numeric value for the time (like Caravan.GameTime Singleton == 25)
        /// </summary>
        public CaravanTime Time { get { return gameTime; } }

		/// <summary>
        /// delta time is the number of seconds the last update did actually change (not a constanst number, but ir varies)
        /// </summary>
        public CaravanTime DeltaTime { get { return deltaGameTime; } }

		/// <summary>
        /// the current period of the day (morning/noon/evening/night)
        /// </summary>
        public DayPeriod Period { get { return period; } }

		public CaravanTime NormalSpeed { get { return normalSpeed; } }
		public CaravanTime SlowSpeed { get { return slowSpeed; } }
		public CaravanTime FastSpeed { get { return fastSpeed; } }

		#endregion



        /// <summary>
        /// Basic singleton-like start method
        /// </summary>
        protected override void OnAwake()
		{
			base.OnAwake();

			// compute initial values
			period = GetDayPeriod(gameTime.GetTimeOfDay());
			// Aligns the last drain down to a multiple of the drain period, e.g. at time 95 with a
			// period of 30 it becomes 90, so the first drain fires at 120 rather than 30 minutes
			// after start.
			lastHealthDrainEvent = gameTime - (CaravanTime)((float)gameTime % (float)timeOfHealthDrainPeriod);

			// subscribe to the function calls to react to events
			Singleton<EventSystem>.Instance.AddListener<MovementChangedEvent>(OnMovementChanged);
			Singleton<EventSystem>.Instance.AddListener<PlayerInitializedEvent>(HandlePlayerInitializedEvent);
			Singleton<EventSystem>.Instance.AddListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
		}

		protected override void OnDestroy()
		{
			// Unsubscribe.
			if (!IsApplicationShuttingDown)
			{
				// Listeners added in OnAwake are removed only here, and only while the application
				// is not shutting down.
				Singleton<EventSystem>.Instance.RemoveListener<MovementChangedEvent>(OnMovementChanged);
				Singleton<EventSystem>.Instance.RemoveListener<PlayerInitializedEvent>(HandlePlayerInitializedEvent);
				Singleton<EventSystem>.Instance.RemoveListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
			}
			
			base.OnDestroy();
		}

		/// <summary>
        /// calls the tick function for current passed seconds since last frame
        /// </summary>
        private void Update()
		{
			// Game time only advances once the local player is initialized; until then gameTime
			// and DeltaTime keep their previous values.
			if (LocalPlayer.Instance.IsInitialized)
			{
				// tick the current time
				if (!GameTimePaused)
				{
					// TickTimeForMode() are the number of minutes of the game per-seconds
					Tick((CaravanTime)((float)TickTimeForMode() * UnityEngine.Time.deltaTime));
				}
				else
				{
					// While paused, DeltaTime reads zero so per-frame consumers see no time
					// passing.
					deltaGameTime = (CaravanTime)0f;
				}
			}
		}
		
		/// <summary>
		/// Pauses the game time, so the current timer ticks won't increase. Pausing consists of an int, when it is equal 0 the game will tick again.
		/// </summary>
		/// <returns>The new pause value of game time, when 0 game time isn't paused anymore.</returns>
		/// <param name="pause">If set to <c>true</c> it will increment the pause number, when false it decrements it.</param>
		public int PauseGameTime(bool pause)
        {
			// Pausing is counted, so every pause needs a matching unpause: pause, pause, unpause
			// leaves 1 and time stays stopped.
			gameTimePaused += pause ? 1 : -1;
			// Surplus unpauses clamp at 0 instead of going negative, which would otherwise swallow
			// a later pause.
			gameTimePaused = Mathf.Max(0, gameTimePaused);
			return gameTimePaused;
        }

		/// <summary>
        /// method for initialization of class member vars
        /// </summary>
        public void Reset()
		{
			// Unity also calls a method named Reset in the editor when the component is added or
			// reset. Unlike the field default (Slow), this starts in Normal mode.
			mode = GameTimeMode.Normal;
			gameTimePaused = 0;
			gameTime = default(CaravanTime);
			deltaGameTime = default(CaravanTime);
			// period is not recomputed from the zeroed time; the next Tick recomputes it and fires
			// a day period event if it differs.
			period = (DayPeriod)0;
			timeCycleDayCounter = 0;
			lastHealthDrainEvent = default(CaravanTime);
		}

		/// <summary>
		/// Changes the game time mode.
		/// </summary>
		/// <param name="newMode">The new mode.</param>
		public void ChangeTimeMode(GameTimeMode newMode)
		{
			mode = newMode;
		}

		/// <summary>
        /// Determines the current day period by the passed time of day
        /// </summary>
        /// <param name="timeOfDay">passed time of day as time</param>
        /// <returns>current period of the day</returns>
        public static DayPeriod GetDayPeriod(CaravanTime timeOfDay)
		{
			// Later checks override earlier ones and the bounds are exclusive. With the defaults,
			// 7:00 is still Night, 7:01 is Morning, 11:00 is Morning and 11:01 is Noon. Night
			// wraps midnight. This assumes morning < noon < evening < night. Being static, it
			// reads the settings through Instance.
			DayPeriod returnValue = DayPeriod.Morning;
			
			if (timeOfDay > Instance.beginNoonTime)
                returnValue = DayPeriod.Noon;
			
			if (timeOfDay > Instance.beginEveningTime)
                returnValue = DayPeriod.Evening;
			
			if (timeOfDay > Instance.beginNightTime ||
                timeOfDay <= Instance.beginMorningTime)
                returnValue = DayPeriod.Night;
			
			return returnValue;
		}

		/// <summary>
		/// Gets the time of day from a DayPeriod value.
		/// </summary>
		/// <returns>The time of day.</returns>
		/// <param name="dayPeriod">Day period.</param>
		public static CaravanTime GetTimeOfDay(DayPeriod dayPeriod)
		{
			// Night and any unknown value both map to beginNightTime.
			switch(dayPeriod)
			{
				case DayPeriod.Morning:
					return Instance.beginMorningTime;
				case DayPeriod.Noon:
					return Instance.beginNoonTime;
				case DayPeriod.Evening:
					return Instance.beginEveningTime;
				case DayPeriod.Night:
				default:
					return Instance.beginNightTime;
			}
		}


		/// <summary>
		/// When the movement changed, it will change the GameTimeMode.
		/// </summary>
		/// <param name="e">The movement changed event.</param>
		public void OnMovementChanged(MovementChangedEvent e)
		{
			// Only the local player's caravan changes the mode; unlisted states leave it
			// unchanged, and Normal is never chosen here.
			if (e.CaravanRecord.IsLocalPlayerCaravan)
			{
				switch (e.CaravanRecord.MovementState)
				{
					case CaravanMovementState.InEncounter:
						ChangeTimeMode(GameTimeMode.Slow);
						break;
					case CaravanMovementState.Wandering:
						ChangeTimeMode(GameTimeMode.Slow);
						break;
					case CaravanMovementState.Resting:
						ChangeTimeMode(GameTimeMode.Fast);
						break;
					case CaravanMovementState.Stopped:
						ChangeTimeMode(GameTimeMode.Slow);
						break;
					case CaravanMovementState.QuickTravel:
						ChangeTimeMode(GameTimeMode.Fast);
						break;
				}
			}
		}
		/// <summary>
		/// When a player is initialized, game time will stop resting and set the mode back to default ("slow").
		/// </summary>
		/// <param name="event">The player initialized event.</param>
		private void HandlePlayerInitializedEvent(PlayerInitializedEvent @event)
		{
			// Only Fast is dropped to Slow; a Normal mode survives player initialization.
			if(mode == GameTimeMode.Fast)
				ChangeTimeMode(GameTimeMode.Slow);
		}
		/// <summary>
		/// When a player is shutdown to title, the time is forced to have the "slow" mode.
		/// </summary>
		/// <param name="event">The player shutdown event.</param>
		private void HandlePlayerShutdownEvent(PlayerShutdownEvent @event)
		{
			ChangeTimeMode(GameTimeMode.Slow);
		}

		/// <summary>
        /// handles all the time ticks done by MonoBehaviour.Update()
        /// </summary>
        /// <param name="deltaTime">delta time passed since the last game time update trigger invokation</param>
        private void Tick(CaravanTime deltaTime)
		{
			// DeltaTime is recorded before gameTime advances, and triggers use the half-open range
			// (lastTime, gameTime].
			deltaGameTime = deltaTime;

			CaravanTime lastTime = gameTime;
			
			gameTime += deltaTime;

			// check the trigger status of events - order is necessary
			if (CheckDayPeriodChange()) FireDayPeriodEvent();
			if (CheckTimeCycleEnd(lastTime))
            {
				FireTimeCycleEvent();
            }
			// Fires at most once per tick, however many drain periods a large delta covered.
			if (CheckHealthDrainEvent()) FireHealthDrainEvent();
			
			// Runs after all events, so their listeners still see the record's previous GameTime.
			TransferTimeToPlayerRecord();
		}

		/// <summary>
        /// gets the amount of ticked seconds (game time) per second for the current game time mode
        /// </summary>
        /// <returns>passed seconds per second</returns>
        private CaravanTime TickTimeForMode()
		{
			// Speeds are game minutes per real second, and Update multiplies them by Unity's
			// deltaTime: normalSpeed 6 over 0.5 s gives 3 minutes. An unknown mode throws out of
			// Update.
			switch (mode)
			{
				case GameTimeMode.Normal: return normalSpeed;
				case GameTimeMode.Slow  : return slowSpeed;
				case GameTimeMode.Fast  : return fastSpeed;
				default: throw new ArgumentOutOfRangeException("Unknown mode " + mode);
			}
		}

		/// <summary>
		/// Calculates the current day period, fires the 'change day period' event if it changed
		/// </summary>
		/// <returns><c>true</c>, if necessary to fire event, <c>false</c> otherwise.</returns>
		private bool CheckDayPeriodChange()
		{
			DayPeriod currentPeriod = period;
			// period is stored before returning, so each change reports true exactly once.
			period = GetDayPeriod(gameTime.GetTimeOfDay());
			
			if (currentPeriod != period) return true;

			return false;
		}

		/// <summary>
		/// Checks if a time cycle has ended (total amount of day counter have been reached), if the days trigger and the time have reached each other
		/// </summary>
		/// <param name="lastTime">used to check if the last trigger did already happened</param>
		/// <returns>if the time cycle has ended</returns>
		private bool CheckTimeCycleEnd(CaravanTime lastTime)
        {
            // the time cycle day counter is only increased when the trigger time of the day has been reached
            if (IsTimeOfDayReached(lastTime, timeCycleTriggerTime))
            {
                // A crossing is counted at most once per tick, even if one tick spans more than a
                // day.
                timeCycleDayCounter++;

                // With daysPerTimeCycle 3, the event fires on every third crossing of the trigger
                // time. The inspector Range keeps the value at least 1.
                if (timeCycleDayCounter >= daysPerTimeCycle)
                {
                    timeCycleDayCounter = 0;
                    return true;
                }
            }

            return false;
        }

		/// <summary>
        /// checks the hp drain for agents not in caravan
        /// </summary>
        /// <returns>if the health drain event has been triggered or not</returns>
        private bool CheckHealthDrainEvent()
        {
            if (gameTime >= lastHealthDrainEvent + timeOfHealthDrainPeriod)
            {
                // Catches up to the last boundary passed, e.g. last 90, period 30, time 185 gives
                // 180, so the next drain waits for 210.
                while (gameTime >= lastHealthDrainEvent + timeOfHealthDrainPeriod)
                {
                    lastHealthDrainEvent += timeOfHealthDrainPeriod;
                }

                return true;
            }

            return false;
        }

		/// <summary>
        /// checks if a time of a day is reached, the lastTime needs to be lower than the gameTime value
        /// </summary>
        /// <param name="lastTime">time to check if trigger time is in between lastTime and current time</param>
        /// <param name="timeOfDayToCheck">trigger time for a time of day</param>
        public bool IsTimeOfDayReached(CaravanTime lastTime, CaravanTime timeOfDayToCheck)
        {
            // Compares against the gameTime field, so call only after gameTime has been advanced
            // and with lastTime not above it.
            bool sameDay = !(lastTime.Days != gameTime.Days);

            var oldTOD = lastTime.GetTimeOfDay();
            var curTOD = gameTime.GetTimeOfDay();

            // Across a day change, the trigger counts if it lies after oldTOD on the old day or at
            // or before curTOD on the new one. For example, a 0:00 trigger with 23:58 then 0:01 is
            // reached.
            if (!sameDay)
            {
                if (oldTOD < timeOfDayToCheck)
                    return (timeOfDayToCheck <= curTOD + CaravanTime.FromDays(1));
                else
                {
                    if (timeOfDayToCheck <= curTOD)
                        return oldTOD - CaravanTime.FromDays(1) < timeOfDayToCheck;

                    return false;
                }
            }

            // Since oldTOD is at least 0:00, a 0:00 trigger never passes here and is only reached
            // through the day-change branch.
            return oldTOD < timeOfDayToCheck && timeOfDayToCheck <= curTOD;
        }

        /// <summary>
        /// fires a time cycle event
        /// </summary>
        public void FireTimeCycleEvent()
        {
            GameTimeCycleEvent gameTimeCycleEvent = ObjectPoolManager.CreateObject<GameTimeCycleEvent>();
			Singleton<EventSystem>.Instance.SendEvent(gameTimeCycleEvent);
        }

		/// <summary>
        /// fires a change day period event
        /// </summary>
        private void FireDayPeriodEvent()
        {
            // The event carries no data set here; listeners read Period, which is already updated
            // when it fires.
            DayPeriodEvent dayPeriodEvent = ObjectPoolManager.CreateObject<DayPeriodEvent>();
            Singleton<EventSystem>.Instance.SendEvent(dayPeriodEvent);
        }

		/// <summary>
        /// fires a health drain event
        /// </summary>
        private void FireHealthDrainEvent()
        {
            HealthDrainEvent healthDrainEvent = ObjectPoolManager.CreateObject<HealthDrainEvent>();
            Singleton<EventSystem>.Instance.SendEvent(healthDrainEvent);
        }

		/// <summary>
        /// Used when a savegame is loaded, to set the game time to the right value
        /// Calls to SetGameTime should only happen on loading of a safe and should not be used in doing the 
        /// operations of changing the game time.
        /// </summary>
        /// <param name="time">Time to set to gameTime</param>
        public void SetGameTime(CaravanTime time)
        {
			gameTime = time;
			// Negative load values clamp to zero.
			if (gameTime < (CaravanTime)0f)
				gameTime = (CaravanTime)0f;

			// Recomputed without firing a day period event. timeCycleDayCounter and mode are left
			// untouched, and the next Tick starts from this time, so the jump itself passes no
			// triggers.
			period = GetDayPeriod(gameTime.GetTimeOfDay());
			// Realigned as in OnAwake so a load does not fire a catch-up health drain.
			lastHealthDrainEvent = gameTime - (CaravanTime)((float)gameTime % (float)timeOfHealthDrainPeriod);
        }

		/// <summary>
        /// sets the global player singleton game time to the current game time managed by this class
        /// </summary>
        private void TransferTimeToPlayerRecord()
        {
			// Needs LocalPlayer.Instance.Record; Update only ticks once the local player is
			// initialized.
			LocalPlayer.Instance.Record.GameTime = (float)gameTime;
        }
	}
}
