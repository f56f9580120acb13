/*
 * Defines a buff as an asset with a sprite, a localized name and description, an execution mode, a
 * positive or negative effect type, a CaravanTime duration and a list of components. Components
 * are found by type, and the static predicates select buffs by effect type.
 */
namespace Caravan.Buffs
{
	using System.Collections.Generic;
	using UnityEngine;
	using Caravan.GameTime;
	using elbeRo;

	public class BuffSettings : IdAsset
	{
		#region Editor Fields
		[SerializeField]
		private SerializedSprite image;
		[SerializeField]
		[LocalizedString]
		[VerifyLocalizationAvailable]
		string buffName;
		[LocalizedString]
		[VerifyLocalizationAvailable]
		[SerializeField]
		string description;
		[SerializeField]
		BuffExecution execution = BuffExecution.Duration;
		[SerializeField]
		BuffEffectType effectType = BuffEffectType.Positive;
		[SerializeField]
		CaravanTime duration;
		[SerializeField]
		private List<AbstractBuffComponent> components;
		#endregion

		#region Properties
		public List<AbstractBuffComponent> Components { get { return components; } }
		public CaravanTime Duration { get { return duration; } }
		public BuffEffectType EffectType { get { return effectType; } }
		public SerializedSprite Image { get { return image; } }
		public string Name { get { return buffName; } }
		public string Description { get { return description; } }
		public BuffExecution Execution { get { return execution; } }
		#endregion

		protected virtual void OnEnable ()
		{
			// Keeps the component list non-null, so Components and GetComponent never see a null
			// list.
			if (components == null) {
				components = new List<AbstractBuffComponent>();
			}
		}

		/// <summary>
		/// Returns the first component whose type is the requested type or derives from it,
		/// skipping null entries; e.g. asking for a base type returns the first instance of any
		/// subclass. Returns null when nothing matches.
		/// </summary>
		public AbstractBuffComponent GetComponent(System.Type type) {
			for (int i = 0, n = components.Count; i < n; i++) {
				var comp = components[i];
				if (comp && type.IsAssignableFrom(comp.GetType())) {
					return comp;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : AbstractBuffComponent{
			return GetComponent(typeof(T)) as T;
		}

		public static bool IsNegative(BuffSettings buff) {
			return buff.EffectType == BuffEffectType.Negative;
		}

		public static bool IsPositive(BuffSettings buff) {
			return buff.EffectType == BuffEffectType.Positive;
		}

		/// <summary>
		/// Accepts every buff, unlike IsNegative and IsPositive.
		/// </summary>
		public static bool AllPredicate(BuffSettings buff) {
			return true;
		}
	}
}
