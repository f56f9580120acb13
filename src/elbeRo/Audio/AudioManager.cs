using System.Collections.Generic;
using elbeRo.Audio;
using UnityEngine;

/// <summary>
/// The game's audio layer. It plays <see cref="AudioObject"/>s as <see cref="AudioObjectComponent"/>s, keeps what
/// plays by category, cross-fades the music and ducks categories. Everything is kept as values: no sound is made.
/// </summary>
[AddComponentMenu("")]
public class AudioManager : AutoCreatedMonoBehaviourSingleton<AudioManager>
{
	#region types

	/// <summary>
	/// A category of sounds with its ducking.
	/// </summary>
	public class Category
	{
		public Category()
		{
			Duck = 1f;
			DuckTarget = 1f;
		}

		/// <summary>
		/// The current ducking factor; it moves towards <see cref="DuckTarget"/> within <see cref="duckTime"/>.
		/// </summary>
		public float Duck { get; internal set; }

		public float DuckTarget { get; internal set; }
	}

	#endregion

	#region constants

	public const string musicCategoryId = "Music";
	public const string sfxCategoryId = "Sfx";

	/// <summary>
	/// Seconds that <see cref="CrossFadeMusic"/> takes by default.
	/// </summary>
	public const float defaultCrossFadeTime = 1f;

	/// <summary>
	/// Seconds that ducking takes to reach its target.
	/// </summary>
	public const float duckTime = 0.5f;

	#endregion

	#region fields

	private readonly Dictionary<string, Category> categories = new Dictionary<string, Category>();
	private readonly List<AudioObjectComponent> playing = new List<AudioObjectComponent>();
	private readonly Dictionary<AudioObject, int> lastPicked = new Dictionary<AudioObject, int>();
	private readonly Dictionary<string, AudioObject> objectsById = new Dictionary<string, AudioObject>();
	private readonly System.Random random = new System.Random();
	private AudioObjectComponent currentMusic;

	#endregion

	#region properties

	/// <summary>
	/// The sounds that play now (paused ones included).
	/// </summary>
	public IList<AudioObjectComponent> Playing
	{
		get { return playing.AsReadOnly(); }
	}

	#endregion

	#region methods

	/// <summary>
	/// Plays the sound; with a parent the sound goes with that transform (and ends with it).
	/// </summary>
	/// <returns>The playing sound, or null without a sound.</returns>
	public static AudioObjectComponent Play(AudioObject audioObject, Transform parent = null)
	{
		if (!audioObject)
		{
			return null;
		}
		return Instance.PlayInternal(audioObject, parent);
	}

	/// <summary>
	/// Plays the AudioObject asset found under that id (its Resources path).
	/// </summary>
	public static AudioObjectComponent Play(string id, Transform parent = null)
	{
		return Play(Instance.FindAudioObject(id), parent);
	}

	/// <summary>
	/// Fades the current music out and the new music in. Null fades the music out. If the music is already
	/// playing, it goes on.
	/// </summary>
	/// <returns>The new music, or null.</returns>
	public static AudioObjectComponent CrossFadeMusic(AudioObject music, float fadeTime = defaultCrossFadeTime)
	{
		AudioManager manager = Instance;
		AudioObjectComponent current = manager.currentMusic;

		if (current && current.IsPlaying && current.CurrentAudioObject == music)
		{
			return current;
		}

		if (current)
		{
			current.FadeTo(0f, fadeTime, true);
		}
		manager.currentMusic = null;

		if (!music)
		{
			return null;
		}

		AudioObjectComponent next = manager.PlayInternal(music, null);
		next.FadeTo(0f, 0f, false);
		next.FadeTo(1f, Mathf.Max(fadeTime, music.FadeIn), false);
		manager.currentMusic = next;
		return next;
	}

	/// <summary>
	/// Ducks a category to a factor of its volume (1 = back to normal), within <see cref="duckTime"/>.
	/// </summary>
	public void DuckCategory(string categoryId, float volume)
	{
		GetCategory(categoryId).DuckTarget = Mathf.Clamp01(volume);
	}

	/// <summary>
	/// The category with that id (created on first use).
	/// </summary>
	public Category GetCategory(string categoryId)
	{
		string id = string.IsNullOrEmpty(categoryId) ? sfxCategoryId : categoryId;
		Category category;
		if (!categories.TryGetValue(id, out category))
		{
			category = new Category();
			categories.Add(id, category);
		}
		return category;
	}

	private void Update()
	{
		float step = Time.unscaledDeltaTime / duckTime;
		foreach (Category category in categories.Values)
		{
			category.Duck = Mathf.MoveTowards(category.Duck, category.DuckTarget, step);
		}
	}

	private AudioObjectComponent PlayInternal(AudioObject audioObject, Transform parent)
	{
		GameObject soundObject = new GameObject("Audio " + audioObject.name);
		soundObject.transform.SetParent(parent ? parent : cachedTransform, false);

		AudioObjectComponent sound = soundObject.AddComponent<AudioObjectComponent>();
		playing.Add(sound);
		sound.Play(audioObject, this, PickClips(audioObject));
		return sound;
	}

	/// <summary>
	/// The clips to play: one picked by the pick type for the single-clip loop types, all of them (in order or
	/// shuffled) for the sequence loop types.
	/// </summary>
	private List<AudioClip> PickClips(AudioObject audioObject)
	{
		List<AudioClip> result = new List<AudioClip>();
		AudioClip[] clips = audioObject.Clips;
		if (clips.Length == 0)
		{
			return result;
		}

		switch (audioObject.Loop)
		{
			case LoopType.Sequence:
			case LoopType.SequenceLoopLast:
			case LoopType.SequenceOnce:
				result.AddRange(clips);
				return result;

			case LoopType.SequenceRandomOrder:
				result.AddRange(clips);
				Shuffle(result);
				return result;
		}

		int last;
		bool playedBefore = lastPicked.TryGetValue(audioObject, out last);
		int index;
		switch (audioObject.Pick)
		{
			case PickType.Disabled:
				index = 0;
				break;
			case PickType.Sequence:
				index = playedBefore ? (last + 1) % clips.Length : 0;
				break;
			case PickType.LoopStartingWithFirst:
				index = playedBefore ? random.Next(clips.Length) : 0;
				break;
			case PickType.RandomNotTwice:
				index = random.Next(clips.Length);
				if (playedBefore && clips.Length > 1 && index == last)
				{
					index = (index + 1 + random.Next(clips.Length - 1)) % clips.Length;
				}
				break;
			default:
				index = random.Next(clips.Length);
				break;
		}
		lastPicked[audioObject] = index;
		result.Add(clips[index]);
		return result;
	}

	internal void Shuffle(List<AudioClip> clips)
	{
		for (int i = clips.Count - 1; i > 0; i--)
		{
			int j = random.Next(i + 1);
			AudioClip swap = clips[i];
			clips[i] = clips[j];
			clips[j] = swap;
		}
	}

	internal void OnStopped(AudioObjectComponent sound)
	{
		playing.Remove(sound);
		if (ReferenceEquals(currentMusic, sound))
		{
			currentMusic = null;
		}
	}

	private AudioObject FindAudioObject(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}

		AudioObject audioObject;
		if (!objectsById.TryGetValue(id, out audioObject))
		{
			audioObject = Resources.Load<AudioObject>(id);
			if (!audioObject)
			{
				Debug.LogWarning("AudioManager: no AudioObject with the id \"" + id + "\".");
			}
			objectsById[id] = audioObject;
		}
		return audioObject;
	}

	#endregion
}
