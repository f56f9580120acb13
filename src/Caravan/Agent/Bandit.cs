/*
 * Enemy hero class, listed in the component menu, that reports the Bandit profession.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Enemy/Bandit")]
  public class Bandit : EnemyBehaviour {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.Bandit;
      }
    }
  }
}
