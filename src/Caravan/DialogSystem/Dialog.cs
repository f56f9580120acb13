using elbeRo.Statemachine;

namespace Caravan.DialogSystem {
  /// <summary>
  /// The statemachine of a dialog: its states are the dialog's lines, answers and plain states.
  /// </summary>
  [System.Serializable]
  public class Dialog : SerializedStatemachine {
  }
}
