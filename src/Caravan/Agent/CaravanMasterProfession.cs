/*
 * Hero class for the caravan master profession, offered in the Class/Hero component menu.
 */
namespace Caravan.Agent {
  using UnityEngine;

  [AddComponentMenu("Class/Hero/Caravan Master")]
  public class CaravanMasterProfession : HeroBehaviour {
    public override HeroProfessionType ProfessionType {
      get {
        return HeroProfessionType.CaravanMaster;
      }
    }
  }
}
