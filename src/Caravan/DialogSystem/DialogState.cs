using elbeRo.Statemachine;

namespace Caravan.DialogSystem {
  /// <summary>
  /// A state of a <see cref="Dialog"/>; its actions run when the dialog enters it.
  /// </summary>
  [System.Serializable]
  public class DialogState : SerializedState {
  }
}
