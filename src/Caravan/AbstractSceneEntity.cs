/*
 * Empty base that combines the cached MonoBehaviour with the agent entity interface.
 */
using UnityEngine;

namespace Caravan {
	public abstract class AbstractSceneEntity : CachedMonoBehaviour, Caravan.Agent.IEntity {
	}
}
