/*
 * Starts ambient sounds for an encounter, with volume following a curve over time. In Awake, each
 * entry that has an audio object gets a new GameObject under its parallax layer's offset
 * transform, or under this transform when it has no layer. That object carries a
 * TimedAudioObjectSource set to 3D playback with the entry's curve and plays at once.
 */
using UnityEngine;
using Caravan.Audio;
using Caravan.Graphics;

namespace Caravan.Encounter
{
	public class EncounterAmbientAudio : CachedMonoBehaviour
	{
		[System.Serializable]
		public class AmbientSfx
		{
			[SerializeField]
			public AudioObject audio;

			[SerializeField]
			public AnimationCurve volume;

			[SerializeField]
			public ParallaxLayerGroup layer;
		}

		/// <summary>
		/// Four default entries with curves from 0 to 24. Each curve moves between 0 and 1 over one
		/// unit, and together they cover consecutive windows; the second, for example, is at 1 from
		/// 5 to 11 and at 0 from 12 on.
		/// </summary>
		[SerializeField]
		private AmbientSfx[] ambientSfx = new AmbientSfx[4]
		{
			new AmbientSfx() { volume = new AnimationCurve(new Keyframe[] { new Keyframe( 0f, 1f ), new Keyframe( 4f, 1f ), new Keyframe( 5f, 0f ), new Keyframe(21f, 0f), new Keyframe(22f, 1f), new Keyframe(24f, 1f) }) },
			new AmbientSfx() { volume = new AnimationCurve(new Keyframe[] { new Keyframe( 0f, 0f ), new Keyframe( 4f, 0f ), new Keyframe( 5f, 1f), new Keyframe(11f, 1f), new Keyframe(12f, 0f), new Keyframe(24f, 0f) }) },
			new AmbientSfx() { volume = new AnimationCurve(new Keyframe[] { new Keyframe( 0f, 0f ), new Keyframe(11f, 0f), new Keyframe(12f, 1f), new Keyframe(18f, 1f), new Keyframe(19f, 0f), new Keyframe(24f, 0f) }) },
			new AmbientSfx() { volume = new AnimationCurve(new Keyframe[] { new Keyframe( 0f, 0f ), new Keyframe(18f, 0f), new Keyframe(19f, 1f), new Keyframe(21f, 1f), new Keyframe(22f, 0f), new Keyframe(24f, 0f) }) },
		};
		
		protected override void Awake()
		{
			base.Awake();
			
			AbstractEncounter encounter = GetComponent<AbstractEncounter>();

			for (int i = 0; i < ambientSfx.Length; ++i)
			{
				// Entries without audio are skipped, so the default array plays nothing until
				// audio is assigned.
				if (ambientSfx[i].audio)
				{
					GameObject gameObject = new GameObject(ambientSfx[i].audio.name);
					gameObject.transform.parent = ambientSfx[i].layer ? ambientSfx[i].layer.OffsetTransform : transform;
				
					TimedAudioObjectSource timedAudioObjectSource = gameObject.AddComponent<TimedAudioObjectSource>();
					timedAudioObjectSource.volumeTimeCurve = ambientSfx[i].volume;
					timedAudioObjectSource.audioObject = ambientSfx[i].audio;
					// With threeD set, the source is positioned in space by its new parent rather
					// than heard flat.
					timedAudioObjectSource.threeD = true;

					timedAudioObjectSource.Play(null);
				}
			}
		}
	}
}
