using System;
using System.Xml.Serialization;
using Caravan.Agent;
using Caravan.Utilities;
using elbeRo;
using UnityEngine;
using System.Runtime.Serialization;

namespace Caravan.Profile
{
    /// <summary>
    /// Serializable represenation of all the profile information for the player
    /// </summary>
    [Serializable]
	[DataContract]
    public class PlayerProfile
    {
        /// <summary>
        /// Marks a profile that has not been given a slot in the profile list.
        /// </summary>
        public const int InvalidIndex = -1; 
        
        /// <summary>
        /// The game version the profile was created with
        /// </summary>
        [SerializeField, OptionalField(VersionAdded=3), DataMember]
        private string gameVersion;
        
        /// <summary>
        /// The player's record
        /// </summary>
		[DataMember, SerializeField] private PlayerRecord playerRecord;
        
        /// <summary>
        /// The date the profile was created
        /// </summary>
        [SerializeField, DataMember] private DateTime creationTime;

		/// <summary>
		/// The date of the last save
		/// </summary>
		[DataMember, SerializeField] private DateTime timeStamp;

        /// <summary>
        /// Amount of time played
        /// </summary>
        [SerializeField, DataMember, OptionalField(VersionAdded=3)]
        private double playTimeInMinutes;

		/// <summary>
		/// The index of the profile. Used by the UI in the main menu
		/// </summary>
		[DataMember, SerializeField] private int index = InvalidIndex;

        /// <summary>
        /// State of the UI including window positions.
        /// </summary>
        [DataMember, SerializeField]
        [OptionalField(VersionAdded = 2)]
        private UIStateRecord uiState = new UIStateRecord();

        public PlayerProfile(int index, string name, AgentSettings avatar)
        {
            this.index = index;

	        // A new record always starts from the game settings' initial credits, initial time and
	        // start marker.
	        this.playerRecord = new PlayerRecord(name, avatar, GameSettings.InitialCredits, GameSettings.InitialTime, GameSettings.StartMarker);

			timeStamp = DateTime.Now;
            creationTime = DateTime.Now;
            gameVersion = RuntimePlayerSettings.BundleVersion;
        }

        /// <summary>
        /// State of the UI including window positions.
        /// </summary>
        [IgnoreDataMember]
        public UIStateRecord UIState
        {
            get
            {
                return uiState;
            }
        }

		/// <summary>
		/// Convenience method for getting the record
		/// </summary>
		[IgnoreDataMember]
		public PlayerRecord Record
		{
			get { return playerRecord; }
		}

		/// <summary>
		/// The index of the profile in the list.
		/// </summary>
		[IgnoreDataMember]
		public int Index
		{
			get { return index; }
		}

		/// <summary>
		/// Sets the last played date
		/// </summary>
		[IgnoreDataMember]
		public DateTime TimeStamp
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}

        /// <summary>
        /// Clamped to at least one minute, so a profile that has not been saved yet reports 1
        /// minute rather than zero.
        /// </summary>
        [IgnoreDataMember]
        public TimeSpan Playtime
        {
            get
            {
                return TimeSpan.FromMinutes(Math.Max(playTimeInMinutes, 1));
            }
        }

		/// <summary>
		/// Applies a copy of a new record to the profile
		/// </summary>
		public void ApplyRecord(PlayerRecord record)
		{
			// The profile keeps a clone, so later changes to the caller's record do not reach the
			// profile until it is applied again.
			this.playerRecord = record.Clone();
		}

		/// <summary>
		/// Call prior to saving the player profile
		/// </summary>
		public void PreSave()
		{
            // Counts the minutes since the last timestamp. The timestamp is reset here and when a
            // profile is loaded, so each interval is counted once. Example: timestamp 10:00, save
            // at 10:30, adds 30 minutes.
            playTimeInMinutes += (DateTime.Now - timeStamp).TotalMinutes;

            // Make sure to save the time the profile were serialized so we can do latest profile checks
            timeStamp = DateTime.Now;
		}

        [OnDeserialized]
        private void OnDeserialized(StreamingContext streamingContext)
        {
            // Data saved before uiState existed deserializes it as null. Replacing it keeps
            // UIState non-null for callers.
            if (uiState == null)
            {
                uiState = new UIStateRecord();
            }
        }
	}
}
