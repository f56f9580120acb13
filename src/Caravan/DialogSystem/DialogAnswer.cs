using UnityEngine;

namespace Caravan.DialogSystem {
  /// <summary>
  /// An answer to a <see cref="DialogLine"/>: a localized text the player can choose, optionally in a custom
  /// colour. Choosing it enters this state, which runs its actions and leads on through its transitions.
  /// </summary>
  [System.Serializable]
  public class DialogAnswer : DialogState {
    [SerializeField]
    private string text = string.Empty;

    [SerializeField]
    private bool useCustomColor = false;

    [SerializeField]
    private Color customColor = Color.white;

    public bool UseCustomColor {
      get { return useCustomColor; }
    }

    public Color CustomColor {
      get { return customColor; }
    }

    public string GetLocalizedText() {
      return Localizer.Get(text);
    }
  }
}
