using Caravan.Agent;
using elbeRo.Statemachine;

namespace Caravan.DialogSystem {
  /// <summary>
  /// Runs a dialog between a speaker and a listener on a copy of its <see cref="DialogController"/>.
  /// A <see cref="DialogLine"/> holds the dialog until the player's answer is set with
  /// <see cref="StatemachineRuntime.SetState"/>; all other states follow their transitions.
  /// </summary>
  public class DialogRuntime : StatemachineRuntime {
    public DialogRuntime(DialogController dialogController, AgentRecord speaker, AgentRecord listener)
      : base(dialogController) {
      DialogController.Speaker = speaker;
      DialogController.Listener = listener;
    }

    /// <summary>
    /// The running copy of the dialog.
    /// </summary>
    public DialogController DialogController {
      get { return Controller as DialogController; }
    }

    public override void Update() {
      DialogLine line = State as DialogLine;
      if (line != null) {
        line.OnUpdate();
        return;
      }

      base.Update();
    }
  }
}
