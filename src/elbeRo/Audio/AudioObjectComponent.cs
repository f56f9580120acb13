using System.Collections.Generic;
using elbeRo.Audio;
using UnityEngine;

/// <summary>
/// One playing <see cref="AudioObject"/>, made by <see cref="AudioManager.Play(AudioObject, Transform)"/>. It keeps
/// the clip being played, its position, its fade and its volume factor as values (no sound is made) and goes away when the
/// sound ends or is stopped. Time runs unscaled, like audio does.
/// </summary>
[AddComponentMenu("")]
public class AudioObjectComponent : MonoBehaviour
{
	private AudioManager manager;
	private readonly List<AudioClip> sequence = new List<AudioClip>();
	private int sequenceIndex;
	private float delayLeft;
	private float volumeModifier = 1f;
	private float fade = 1f;
	private float fadeTarget = 1f;
	private float fadeSpeed;
	private bool stopWhenFaded;
	private bool stopped;

	/// <summary>
	/// The sound being played.
	/// </summary>
	public AudioObject CurrentAudioObject { get; private set; }

	/// <summary>
	/// The clip being played (null while the start delay runs or when the sound has no clips).
	/// </summary>
	public AudioClip CurrentClip { get; private set; }

	/// <summary>
	/// Seconds played of the current clip.
	/// </summary>
	public float ClipTime { get; private set; }

	/// <summary>
	/// Whether the sound plays (not paused, not stopped).
	/// </summary>
	public bool IsPlaying
	{
		get { return !stopped && !IsPaused; }
	}

	/// <summary>
	/// Whether the sound is paused.
	/// </summary>
	public bool IsPaused { get; private set; }

	/// <summary>
	/// Sets a factor on the sound's volume (1 = as authored).
	/// </summary>
	public void ModifyVolume(float factor)
	{
		volumeModifier = Mathf.Max(0f, factor);
	}

	public void Pause()
	{
		if (!stopped)
		{
			IsPaused = true;
		}
	}

	public void Continue()
	{
		IsPaused = false;
	}

	/// <summary>
	/// Stops the sound: at once, or after the sound's fade-out time.
	/// </summary>
	public void Stop(bool immediately = false)
	{
		if (stopped)
		{
			return;
		}

		if (immediately || !CurrentAudioObject || CurrentAudioObject.FadeOut <= 0f)
		{
			Finish();
		}
		else
		{
			FadeTo(0f, CurrentAudioObject.FadeOut, true);
		}
	}

	/// <summary>
	/// Starts playing: picks the clip(s) and starts the delay and the fade-in.
	/// </summary>
	internal void Play(AudioObject audioObject, AudioManager audioManager, List<AudioClip> clips)
	{
		manager = audioManager;
		CurrentAudioObject = audioObject;
		sequence.Clear();
		sequence.AddRange(clips);
		sequenceIndex = 0;
		delayLeft = audioObject.Delay;
		CurrentClip = delayLeft > 0f || sequence.Count == 0 ? null : sequence[0];
		ClipTime = 0f;

		if (audioObject.FadeIn > 0f)
		{
			fade = 0f;
			FadeTo(1f, audioObject.FadeIn, false);
		}
	}

	/// <summary>
	/// Moves the fade towards target within seconds; stopAtEnd stops the sound when it gets there.
	/// </summary>
	internal void FadeTo(float target, float seconds, bool stopAtEnd)
	{
		fadeTarget = target;
		stopWhenFaded = stopAtEnd;
		if (seconds <= 0f)
		{
			fade = target;
			fadeSpeed = 0f;
			if (stopAtEnd)
			{
				Finish();
			}
		}
		else
		{
			fadeSpeed = Mathf.Abs(target - fade) / seconds;
		}
	}

	private void Update()
	{
		if (stopped || IsPaused)
		{
			return;
		}

		float deltaTime = Time.unscaledDeltaTime;

		if (fade != fadeTarget)
		{
			fade = Mathf.MoveTowards(fade, fadeTarget, fadeSpeed * deltaTime);
		}
		if (stopWhenFaded && fade == fadeTarget)
		{
			Finish();
			return;
		}

		if (delayLeft > 0f)
		{
			delayLeft -= deltaTime;
			if (delayLeft > 0f)
			{
				return;
			}
			deltaTime = -delayLeft;
			delayLeft = 0f;
			CurrentClip = sequence.Count > 0 ? sequence[0] : null;
		}

		ClipTime += deltaTime;
		Advance();
	}

	/// <summary>
	/// Goes on to the next clip when the current one has played to its end, as the loop type says.
	/// </summary>
	private void Advance()
	{
		LoopType loop = CurrentAudioObject ? CurrentAudioObject.Loop : LoopType.None;

		while (!stopped)
		{
			float length = CurrentClip ? CurrentClip.length : 0f;
			if (length > 0f && ClipTime < length)
			{
				return;
			}

			switch (loop)
			{
				case LoopType.Clip:
					if (length <= 0f)
					{
						return;
					}
					ClipTime -= length;
					break;

				case LoopType.Sequence:
				case LoopType.SequenceRandomOrder:
				case LoopType.SequenceLoopLast:
					if (length <= 0f && sequence.Count <= 1)
					{
						return;
					}
					ClipTime = length > 0f ? ClipTime - length : 0f;
					if (sequenceIndex + 1 < sequence.Count)
					{
						sequenceIndex++;
					}
					else if (loop != LoopType.SequenceLoopLast)
					{
						sequenceIndex = 0;
						if (loop == LoopType.SequenceRandomOrder && manager)
						{
							manager.Shuffle(sequence);
						}
					}
					CurrentClip = sequence[sequenceIndex];
					if (length <= 0f)
					{
						return;
					}
					break;

				case LoopType.SequenceOnce:
					if (sequenceIndex + 1 >= sequence.Count)
					{
						Finish();
						return;
					}
					ClipTime = length > 0f ? ClipTime - length : 0f;
					sequenceIndex++;
					CurrentClip = sequence[sequenceIndex];
					break;

				default:
					Finish();
					return;
			}
		}
	}

	private void Finish()
	{
		if (stopped)
		{
			return;
		}
		stopped = true;
		IsPaused = false;
		CurrentClip = null;

		if (manager)
		{
			manager.OnStopped(this);
		}
		if (this)
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		if (!stopped)
		{
			stopped = true;
			if (manager)
			{
				manager.OnStopped(this);
			}
		}
	}
}
