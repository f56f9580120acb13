/*
 * Class behaviour that makes AgentSettings build an AuxiliaryRecord when no hero or animal
 * behaviour is present.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Auxiliary")]
  public class AuxiliaryBehaviour : AgentClassBehaviour {}
}
