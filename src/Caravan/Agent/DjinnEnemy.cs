/*
 * Supernatural enemy class, listed under Class/Enemy, that reports the Djinn profession.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Enemy/Djinn")]
  public class DjinnEnemy : SuperNaturalEnemy {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.Djinn;
      }
    }
  }
}
