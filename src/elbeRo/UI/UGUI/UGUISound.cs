/*
 * Plays an AudioObject when the chosen UGUI event fires: Awake subscribes one Play overload to the
 * matching delegate on the object's UGUIEventListener, adding the listener if it is absent. Sounds
 * play only while this component is enabled.
 */
using UnityEngine;

namespace elbeRo.UI.UGUI
{
    public class UGUISound : CachedMonoBehaviour 
    {
		[SerializeField] private UGUIEventType eventType;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("onClickSound")]
		private AudioObject sound;

		/// <summary>
		/// Alternate sound for PointerUp. If empty, sound is used for both states
		/// </summary>
		[HideInInspector]
		[Tooltip("Alternate sound for PointerUp. If empty, sound is used for both states")]
		[SerializeField] private AudioObject alternateSound;

		protected override void Awake ()
		{
			base.Awake();

			// Only these five event types are wired; any other value subscribes nothing, and the
			// subscription is made once, in Awake.
			switch (eventType) {
			case UGUIEventType.OnPointerClick:
				UGUIEventListener.Get(cachedGameObject).onPointerClick += this.Play;
				break;

			case UGUIEventType.OnPointerPress:
				UGUIEventListener.Get(cachedGameObject).onPointerPress += this.Play;
				break;

			case UGUIEventType.OnGazedAt:
				UGUIEventListener.Get(cachedGameObject).onGazedAt += this.Play;
				break;

			case UGUIEventType.OnPointerDown:
				UGUIEventListener.Get(cachedGameObject).onPointerDown += this.Play;
				break;

			case UGUIEventType.OnPointerUp:
				UGUIEventListener.Get(cachedGameObject).onPointerUp += this.Play;
				break;
			}
		}

		public void Play (GameObject go)
		{
			if (sound && enabled) AudioManager.Play(sound, null);
		}

		/// <summary>
		/// Used by the press and gaze delegates: a true state plays alternateSound when one is
		/// assigned; false, or no alternate, plays sound if set.
		/// </summary>
		public void Play (GameObject go, bool alternate)
		{
			if (enabled)
			{
				if (alternate && alternateSound)
					AudioManager.Play(alternateSound, null);
				else if (sound) AudioManager.Play(sound, null);
			}
		}
	}
}
