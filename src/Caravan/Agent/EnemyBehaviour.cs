/*
 * Abstract hero base for enemies, hidden from the component menu.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("")]
  public abstract class EnemyBehaviour : HeroBehaviour { }
}
