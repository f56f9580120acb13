/*
 * Base for serialized condition assets. Each is hidden from the hierarchy when enabled, holds a
 * serialized parent map element, and validates as true unless a subclass overrides Validate.
 */
using UnityEngine;
using Caravan.WorldMap;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("")]
	public class MapElementCondition : ScriptableObject
	{
		[HideInInspector]
		[SerializeField]
		private MapElementBase parent;
		
		public MapElementBase Parent { get { return parent; } }

		protected virtual void OnEnable()
		{
			hideFlags = HideFlags.HideInHierarchy;
		}
		
		public virtual bool Validate(ConditionContext context = null)
		{
			return true;
		}
	}
}
