/*
 * Class behaviour with no data of its own; on its own, it leads CreateRecord to a plain
 * AgentRecord.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Citizen")]
  public class Citizen : AgentClassBehaviour { }
}
