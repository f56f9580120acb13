/*
 * Starts music on entering its state, either a chosen audio object or music that MusicManager
 * selects by type.
 */
using Caravan.Audio;
using Caravan.Attributes;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Audio
{
	[AddComponentMenu("Audio/Play Music")]
	public class PlayMusic : AudioAction
	{
		#region Fields

		[SerializeField]
		private MusicManager.MusicType type;
		[SerializeField]
		[Parameter(ClassType = typeof(AudioObject), Help = "Null will stop any music playback.")]
		[HideInInspector]
		private ObjectParameter music = default(ObjectParameter);

		#endregion

		#region Overrides AudioAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Any type other than Dynamic plays the assigned AudioObject, and a null value stops
			// playback. Dynamic passes only the type, and the music field is then ignored.
			if (this.type != MusicManager.MusicType.Dynamic)
				MusicManager.PlayMusic(this.music.Value as AudioObject);
			else
				MusicManager.PlayMusic(type);
		}

		#endregion
	}
}
