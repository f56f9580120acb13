/*
 * Enemy hero class, listed in the component menu, that reports the Assassin profession.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Enemy/Assassin")]
  public class Assassin : EnemyBehaviour {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.Assassin;
      }
    }
  }
}
