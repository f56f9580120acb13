/*
 * Class behaviour for animals that holds their type, speed and tradability, and turns the type
 * into localized text through a fixed table of localization ids.
 */
namespace Caravan.Agent {
  using System.Collections.Generic;
  using UnityEngine;

  [AddComponentMenu("Class/Animal")]
  public class AnimalBehaviour : AgentClassBehaviour {
    [SerializeField]
    private AnimalType type = AnimalType.Goat;
    [SerializeField]
    private int speed;
    [SerializeField]
    private bool tradable = false;

    private static Dictionary<AnimalType, string> animalTypesLocaId = new Dictionary<AnimalType, string>() {
      { AnimalType.Goat, "AnimalType.Name.Goat" },
      { AnimalType.Donkey, "AnimalType.Name.Donkey" },
      { AnimalType.Dromedary, "AnimalType.Name.Dromedary" },
      { AnimalType.Horse, "AnimalType.Name.Horse" },
      { AnimalType.FlyingCarpet, "AnimalType.Name.FlyingCarpet" },
    };

    public AnimalType Type {
      get {
        return type;
      }
    }

    public int Speed {
      get {
        return speed;
      }
    }

    public bool Tradable {
      get {
        return tradable;
      }
    }

    /// <summary>
    /// Only the flying carpet counts as flying.
    /// </summary>
    public bool IsFlying {
      get {
        return type == AnimalType.FlyingCarpet;
      }
    }

    public string GetLocalizedTypeName() {
      return GetLocalizedAnimalType(Type);
    }

    /// <summary>
    /// A type missing from the table logs an error and returns an empty string instead of throwing
    /// on the dictionary lookup.
    /// </summary>
    private static string GetLocalizedAnimalType(AnimalType type) {
      if (!animalTypesLocaId.ContainsKey(type)) {
        Debug.LogError("Trying to localize a animal type that does not exist.");
        return string.Empty;
      }

      return Localizer.Get(animalTypesLocaId[type], null);
    }
  }
}
