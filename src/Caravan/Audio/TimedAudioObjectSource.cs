using elbeRo.Audio;
using UnityEngine;
using Caravan.GameTime;

namespace Caravan.Audio
{
    /// <summary>
    /// Audio source whose volume follows volumeTimeCurve across the in-game hour of day.
    /// </summary>
    [AddComponentMenu("Caravan/Audio/Timed AudioObjectSource")]
    public class TimedAudioObjectSource : AudioObjectSource
    {
        /// <summary>
        /// Determines the given volume in a per-hour-basis
        /// </summary>
        [SerializeField]
        public AnimationCurve volumeTimeCurve = new AnimationCurve(new Keyframe[2] { new Keyframe(0, 1), new Keyframe(24, 1) });
        
		private void Update()
        {
            if (currentAudio && MonoBehaviourSingleton<GameTimeManager>.Instance)
            {
                var time = MonoBehaviourSingleton<GameTimeManager>.Instance.Time;

                // Game time is treated as minutes, wrapped to one day (1440) and then divided by
                // 60. For example, 2190 gives 750, which is 12.5 hours. Abs maps negative times
                // onto the same curve.
                float hours = (Mathf.Abs((float)time) % (24 * 60)) / 60.0f; //Converting the game time to hours

                currentAudio.ModifyVolume(volumeTimeCurve.Evaluate(hours));
            }
        }

        /// <summary>
        /// Plays a given audio.
        /// </summary>
        /// <param name="audioObject">Audio</param>
        public override void Play(AudioObject audioObject = null)
        {
            base.Play(audioObject);

            // Applies the curve immediately instead of waiting for the next frame.
            Update();
        }
    }

}
