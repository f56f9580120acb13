using elbeRo.Audio;
using UnityEngine;

/// <summary>
/// A sound as an asset: its clips, its category (Sfx, Music or a custom one), how a clip is picked, how it loops,
/// its volume, fades and start delay. Played through <see cref="AudioManager"/>.
/// </summary>
public class AudioObject : ScriptableObject
{
	[SerializeField]
	private AudioClip[] clips = new AudioClip[0];

	[SerializeField]
	private CategoryType category = CategoryType.Sfx;

	[SerializeField]
	private string customCategory = string.Empty;

	[SerializeField]
	private PickType pick = PickType.Random;

	[SerializeField]
	private LoopType loop = LoopType.None;

	[SerializeField]
	[Range(0f, 1f)]
	private float volume = 1f;

	[SerializeField]
	private float fadeIn = 0f;

	[SerializeField]
	private float fadeOut = 0f;

	[SerializeField]
	private float delay = 0f;

	/// <summary>
	/// The clips to pick from, or to play in order for the sequence loop types.
	/// </summary>
	public AudioClip[] Clips
	{
		get { return clips ?? new AudioClip[0]; }
	}

	public PickType Pick
	{
		get { return pick; }
	}

	public LoopType Loop
	{
		get { return loop; }
	}

	/// <summary>
	/// Seconds to fade in when the sound starts.
	/// </summary>
	public float FadeIn
	{
		get { return fadeIn; }
	}

	/// <summary>
	/// Seconds to fade out when the sound is stopped without "immediately".
	/// </summary>
	public float FadeOut
	{
		get { return fadeOut; }
	}

	/// <summary>
	/// Seconds of silence before the first clip.
	/// </summary>
	public float Delay
	{
		get { return delay; }
	}
}
