using elbeRo;
using elbeRo.Audio;
using UnityEngine;
using Caravan.Events.Audio;

namespace Caravan.Audio
{
    /// <summary>
    /// Thin way to manage music throughout the global space
    /// </summary>
    [AddComponentMenu("Caravan/Audio/MusicManager")]
    public class MusicManager : MonoBehaviourSingleton<MusicManager>
    {
        /// <summary>
        /// Easier categorzation of Musics
        /// </summary>
        public enum MusicType
        {
            None,
            Menu,
            Travel,
            Combat,
            Barter,
            Encounter,
            Marker,
            Dynamic,
        }
      
        /// <summary>
        /// Music which is played in the menu
        /// </summary>
        [VerifyNotNull, SerializeField]
        private AudioObject menuMusic;
        
        /// <summary>
        /// Music which is played while traveling
        /// </summary>
        [VerifyNotNull, SerializeField]
        private AudioObject travelMusic;

        /// <summary>
        /// Music played if encountered with enemies
        /// </summary>
        [VerifyNotNull, SerializeField]
        private AudioObject encounterMusic;

        /// <summary>
        /// Music played while in combat
        /// </summary>
        [VerifyNotNull, SerializeField]
        private AudioObject combatMusic;

        /// <summary>
        /// Music played while bartering
        /// </summary>
        [VerifyNotNull, SerializeField]
        private AudioObject barterMusic;

        /// <summary>
        /// Music played while overout a marker
        /// </summary>
        [VerifyNotNull, SerializeField]
        private AudioObject markerMusic;

        /// <summary>
        /// Reference to determine if there is change in setting the music to the same one
        /// </summary>
        private static AudioObject currentMusic;

        /// <summary>
        /// Subscribes here and unsubscribes in OnShutdown, so MusicEvents drive playback only while
        /// this manager is alive.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            EventSystem.Instance.AddListener<MusicEvent>(HandleMusicEvent);
        }

        protected override void OnShutdown()
        {
            // Removes the listener before base shutdown, mirroring the add that follows base
            // initialisation.
            EventSystem.Instance.RemoveListener<MusicEvent>(HandleMusicEvent);

            base.OnShutdown();

        }

        /// <summary>
        /// Crossfades the given music with the one already playing
        /// </summary>
        public static void PlayMusic(AudioObject music)
        {
            // Asking for the music already playing does nothing, so repeated events do not restart
            // the crossfade. currentMusic is static, so this check also spans manager instances.
            if (currentMusic != music)
            {
                AudioManager.CrossFadeMusic(music);
                currentMusic = music;
            }
        }

        /// <summary>
        /// Maps a category to its configured music. None, Dynamic and any unmapped value pass null
        /// to PlayMusic.
        /// </summary>
        public static void PlayMusic(MusicType type)
        {
            switch (type)
            {
                case MusicType.Barter:
                    MusicManager.PlayMusic(MusicManager.Instance.barterMusic);
                    break;
                case MusicType.Combat:
                    MusicManager.PlayMusic(MusicManager.Instance.combatMusic);
                    break;
                case MusicType.Travel:
                    MusicManager.PlayMusic(MusicManager.Instance.travelMusic);
                    break;
                case MusicType.Encounter:
                    MusicManager.PlayMusic(MusicManager.Instance.encounterMusic);
                    break;
                case MusicType.Menu:
                    MusicManager.PlayMusic(MusicManager.Instance.menuMusic);
                    break;
                case MusicType.Marker:
                    MusicManager.PlayMusic(MusicManager.Instance.markerMusic);
                    break;
                default:
                    MusicManager.PlayMusic((AudioObject)null);
                    break;
            }
        }

        /// <summary>
        /// Handles MusicEvents
        /// </summary>
        private void HandleMusicEvent(MusicEvent @event)
        {
            // Instance method so it can be registered as a listener. It delegates to the static
            // mapping.
            PlayMusic(@event.Type);
        }
    }
}
