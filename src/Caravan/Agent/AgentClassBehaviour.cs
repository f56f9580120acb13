/*
 * Shared base for class behaviours such as hero, animal, auxiliary and citizen.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("")]
  [DisallowMultipleComponent(typeof(AgentClassBehaviour))]
  public class AgentClassBehaviour : AgentBehaviour {}
}
