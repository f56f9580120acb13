/*
 * Enemy hero class, listed under Class/Enemy, that reports the Mercenary profession.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Enemy/Mercenary")]
  public class MercenaryEnemy : EnemyBehaviour {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.Mercenary;
      }
    }
  }
}
