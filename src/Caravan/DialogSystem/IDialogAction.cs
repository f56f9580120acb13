namespace Caravan.DialogSystem {
  /// <summary>
  /// Marks a statemachine action that can be added to the states of a dialog.
  /// </summary>
  public interface IDialogAction {
  }
}
