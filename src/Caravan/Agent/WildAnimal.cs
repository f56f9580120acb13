namespace Caravan.Agent {
  using UnityEngine;

  /// <summary>
  /// Enemy hero class, not an AnimalBehaviour, that reports the WildAnimal profession.
  /// </summary>
  [AddComponentMenu("Class/Enemy/Wild Animal")]
  public class WildAnimal : EnemyBehaviour {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.WildAnimal;
      }
    }
  }
}
