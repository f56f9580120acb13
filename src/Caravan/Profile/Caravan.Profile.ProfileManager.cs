using System;
using System.Collections.Generic;
using System.IO;
using Caravan.Agent;
using Caravan.Utilities;
using UnityEngine;
using Caravan.Events.Game;

namespace Caravan.Profile
{
    /// <summary>
    /// Manages the player profile
    /// </summary>
    public class ProfileManager : Singleton<ProfileManager>
    {
        /// <summary>
        /// List of profiles serialized on disk
        /// </summary>
        private List<PlayerProfile> playerProfiles = new List<PlayerProfile>();
        
        /// <summary>
        /// Always fills exactly three slots. A slot with no file, or an empty file, holds null, so
        /// a list index always matches the file index.
        /// </summary>
        public ProfileManager()
        {
            // Load profiles
            for (int index = 0; index < 3; index++)
            {
                playerProfiles.Add(LoadProfileFromDisk(index));
            }
        }

        /// <summary>
        /// Gets the currently used profile
        /// </summary>
        public static PlayerProfile CurrentProfile { get; private set; }
        
        /// <summary>
        /// Gets the number of profiles
        /// </summary>
        public static int NumProfiles
        {
            get
            {
                return Singleton<ProfileManager>.Instance.playerProfiles.Count;
            }
        }
        

        /// <summary>
        /// Starts a brand new game
        /// </summary>
        /// <param name="index">The index within the profile list</param>
        /// <param name="name">The player's name</param>
        /// <param name="avatar">Agent settings for the player's avatar</param>
        public static ProfileError StartNewGame(int index, string name, AgentSettings avatar)
        {
            // ProfileError is combined as flags, so several errors can be reported at once.
            ProfileError profileError = ProfileError.None;
            
            // Name must be valid
            if (string.IsNullOrEmpty(name))
            {
                profileError |= ProfileError.NameIsEmpty;
            }

            // If there are no errors
            if (profileError == ProfileError.None)
            {
				GoogleAnalytics.LogEvent("Game", "New Game", avatar.AgentName, (avatar.Gender == Gender.Male ? 0 : 1));

                // Create the profile
                var profile = new PlayerProfile(index, name, avatar);

                // Saves the profile to the list
                Singleton<ProfileManager>.Instance.playerProfiles[index] = profile;
                
                // Set the current profile
                CurrentProfile = profile;

	            // Set the current player
	            if (LocalPlayer.Instance.IsInitialized)
	            {
                    // Shut down first so Initialize always runs on a player that is not
                    // initialized.
                    LocalPlayer.Instance.Shutdown();
	            }
                
                LocalPlayer.Instance.Initialize(CurrentProfile.Record);

				// Save the profile
	            Save(LocalPlayer.Instance.Record, CurrentProfile);
            }

            return profileError;
        }

        /// <summary>
        /// Loads a specific profile using the index in the profile list
        /// </summary>
        /// <returns>False, if there is no profile at the index</returns>
        public static bool LoadProfile(int index)
        {
            // An empty slot gives null, which the overload turns into false. An index outside 0 to
            // 2 throws from the list indexer.
            return LoadProfile(GetProfileAt(index));
        }

	    /// <summary>
		/// Loads a profile
		/// </summary>
		public static bool LoadProfile(PlayerProfile profile, bool reloadFromDisk = true)
        {
            CurrentProfile = profile;
        
            if (CurrentProfile != null)
            {
	            // Set the current player
	            if (LocalPlayer.Instance.IsInitialized)
	            {
                    LocalPlayer.Instance.Shutdown();
	            }
                
                // Reload profile from disk. We need to make sure we serialize the object state before
                // we start using it, to handle operations that are done before the application is closed,
                // that updates the profile, but does not otherwise call save. This happens for instance,
                // with the screenshots that are captured, the last played profile is also updated.
                if (reloadFromDisk)
                {
                    int index = profile.Index;
                    var deserialized = LoadProfileFromDisk(index);

                    // A profile that was never saved has no file: it is used as it is
                    if (deserialized != null)
                    {
                        // The disk copy replaces the slot as well, so the list and CurrentProfile
                        // refer to the same object.
                        Singleton<ProfileManager>.Instance.playerProfiles[index] = deserialized;
                        CurrentProfile = deserialized;
                    }
                }

                // We have used this profile - mark the time
                CurrentProfile.TimeStamp = DateTime.Now;

                // Initialize the player
                LocalPlayer.Instance.Initialize(CurrentProfile.Record);

				// Fire off a event that we have loaded this game
                Singleton<EventSystem>.Instance.SendEvent<PreGameLoadEvent>(null);
                
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Deletes a specific player profile using the index in the profile list
        /// </summary>
        public static void DeleteProfile(int index)
        {
            // Works whether or not a file exists for the slot. The slot becomes null, like a slot
            // that was never saved.
            File.Delete(GetFileName(index));
            Singleton<ProfileManager>.Instance.playerProfiles[index] = null;
        }

        /// <summary>
        /// Convenience method for getting a player profile from the profile list at a specific index
        /// </summary>
        public static PlayerProfile GetProfileAt(int index)
        {
            return Singleton<ProfileManager>.Instance.playerProfiles[index];
        }

        /// <summary>
        /// Returns the latest saved profile
        /// </summary>
        public static PlayerProfile GetLatestProfile()
        {
            // Returns null when every slot is empty. With the strict comparison below, equal
            // timestamps go to the lowest index.
            var latestProfile = Singleton<ProfileManager>.Instance.playerProfiles.Find(p => p != null);

            var latestSaveTime = DateTime.MinValue;

	        for (int index = 0, count = Singleton<ProfileManager>.Instance.playerProfiles.Count; index < count; index++)
	        {
		        var p = Singleton<ProfileManager>.Instance.playerProfiles[index];
		        if (p != null && p.TimeStamp > latestSaveTime)
				{
					latestProfile = p;
					latestSaveTime = p.TimeStamp;

				}
            }

            return latestProfile;
        }

        /// <summary>
        /// Stores the player record and updates the profile file on disk
        /// </summary>
        public static bool Save(PlayerRecord record, PlayerProfile profile = null)
        {
            // Falls back to the current profile. Returns false when there is neither.
            profile = profile ?? CurrentProfile;
            if (profile != null)
            {
                profile.ApplyRecord(record);

                return Save(profile);
            }

            return false;
        }
        
        /// <summary>
        /// Saves a particular profile onto the disk
        /// </summary>
        public static bool Save(PlayerProfile profile = null)
        {
            profile = profile ?? CurrentProfile;
            if (profile != null)
            {
				// Must run before serializing so the added playtime and the new timestamp are
				// written to the file.
				profile.PreSave();

				// Serialize to a string
		        string content = CustomSerializer.SerializeToString(profile);

		        File.WriteAllText(GetFileName(profile.Index), content);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Helper method of loading player profiles from disk
        /// </summary>
        private static PlayerProfile LoadProfileFromDisk(int index)
        {
            string fileName = GetFileName(index);
            if (File.Exists(fileName))
            {
                var content = File.ReadAllText(fileName);
                if (!string.IsNullOrEmpty(content))
                {
                    // Blank content is treated like a missing file and gives null.
                    return CustomSerializer.DeserializeFromString<PlayerProfile>(content);
                }
            }

            return null;
        }

        /// <summary>
        /// Restores a profile that might have been updated from disk.
        /// </summary>
        /// <param name="profile">Reference to the profile to restore.</param>
        public static void RestoreProfileFromDisk(ref PlayerProfile profile)
        {
            // Reassigns the caller's reference. It becomes null when the slot has no file or the
            // file is empty.
            profile = LoadProfileFromDisk(profile.Index);
        }
        
        /// <summary>
        /// Unique name for the player profile file
        /// </summary>
        private static string GetFileName(int index)
        {
			// Example: index 1 gives "PlayerProfile01.sav" under the persistent data path.
			return FileUtilities.PersistentDataPath + "/" + "PlayerProfile" + index.ToString("D2") + ".sav";
        }
    }
}
