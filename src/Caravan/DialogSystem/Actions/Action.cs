/*
 * Base dialog action that casts its state-machine parent to the owning DialogState and reaches the
 * root Dialog through that state.
 */
using UnityEngine;

namespace Caravan.DialogSystem.Actions {
  /// <summary>
  /// Action base class
  /// </summary>
  [AddComponentMenu("")]
  public class Action : elbeRo.Statemachine.SerializedAction {
    public DialogState ParentDialogState {
      get { return (DialogState)parent; }
    }

    public Dialog RootDialog {
      get { return (Dialog)ParentDialogState.Parent.Root; }
    }
  }
}
