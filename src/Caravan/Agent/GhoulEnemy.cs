/*
 * Supernatural enemy class, listed under Class/Enemy, that reports the Ghoul profession.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Enemy/Ghoul")]
  public class GhoulEnemy : SuperNaturalEnemy {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.Ghoul;
      }
    }
  }
}
