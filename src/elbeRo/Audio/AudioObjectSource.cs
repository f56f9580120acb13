using UnityEngine;

namespace elbeRo.Audio
{
	/// <summary>
	/// Plays an <see cref="AudioObject"/> for its GameObject; with threeD the sound goes with the object.
	/// The sound stops when the source is destroyed.
	/// </summary>
	[AddComponentMenu("ELBERO/Audio/AudioObjectSource")]
	public class AudioObjectSource : MonoBehaviour
	{
		/// <summary>
		/// The sound played when Play is called without one.
		/// </summary>
		[SerializeField]
		public AudioObject audioObject;

		/// <summary>
		/// Whether the sound is positioned at (and moves with) this object.
		/// </summary>
		[SerializeField]
		public bool threeD = false;

		/// <summary>
		/// The sound this source plays now (null if none).
		/// </summary>
		protected AudioObjectComponent currentAudio;

		/// <summary>
		/// Plays the given sound, or this source's sound; a sound already playing from this source stops.
		/// </summary>
		public virtual void Play(AudioObject audioObject = null)
		{
			Stop();

			AudioObject sound = audioObject ? audioObject : this.audioObject;
			if (sound)
			{
				currentAudio = AudioManager.Play(sound, threeD ? transform : null);
			}
		}

		/// <summary>
		/// Stops the sound of this source.
		/// </summary>
		public virtual void Stop()
		{
			if (currentAudio)
			{
				currentAudio.Stop(true);
			}
			currentAudio = null;
		}

		private void OnDestroy()
		{
			if (!CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				Stop();
			}
		}
	}
}
