using System.Collections.Generic;
using Caravan.Agent;
using elbeRo.Database;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.DialogSystem {
  /// <summary>
  /// A dialog asset: the statemachine of its lines and answers with its parameters. A running copy (see
  /// <see cref="DialogRuntime"/>) knows the agent who speaks and the agent spoken to.
  /// </summary>
  public class DialogController : StatemachineController, IIdAsset {
    [elbeRo.Attributes.Guid]
    [SerializeField]
    private string id = IdAsset.InvalidId;

    public string Id {
      get { return id; }
    }

    /// <summary>
    /// The agent who owns the dialog (set on the running copy).
    /// </summary>
    public AgentRecord Speaker { get; set; }

    /// <summary>
    /// The agent the dialog is held with (set on the running copy).
    /// </summary>
    public AgentRecord Listener { get; set; }

    /// <summary>
    /// The answers the player can give to the line: the answer states its transitions lead to, when they are
    /// not muted and their conditions hold.
    /// </summary>
    public List<DialogAnswer> GetValidAnswers(DialogLine line) {
      List<DialogAnswer> answers = new List<DialogAnswer>();

      SerializedStatemachine statemachine = RootStatemachine;
      if (statemachine != null) {
        elbeRo.Graphs.ITransition[] transitions = statemachine.GetTransitionsFromNode(line);
        for (int i = 0; i < transitions.Length; i++) {
          elbeRo.Graphs.ITransition transition = transitions[i];
          DialogAnswer answer = transition.Destination as DialogAnswer;
          if (answer != null && !transition.Mute && transition.Validate()) {
            answers.Add(answer);
          }
        }
      }

      return answers;
    }
  }
}
