using Caravan.Agent;
using UnityEngine;

namespace Caravan.DialogSystem {
  /// <summary>
  /// A line of a dialog: a localized text said by the dialog's speaker or listener (or by another agent),
  /// optionally in a custom colour and with a voice-over. The dialog waits on a line until one of its answers
  /// is chosen.
  /// </summary>
  [System.Serializable]
  public class DialogLine : DialogState {
    [SerializeField]
    private string text = string.Empty;

    [SerializeField]
    private bool useCustomColor = false;

    [SerializeField]
    private Color customColor = Color.white;

    [SerializeField]
    private SpeakerTag speakerTag = SpeakerTag.Owner;

    [SerializeField]
    private bool overrideSpeaker = false;

    [SerializeField]
    private AgentSettings speakerOverride = null;

    [SerializeField]
    private AudioObject voiceOverAudio = null;

    public bool UseCustomColor {
      get { return useCustomColor; }
    }

    public Color CustomColor {
      get { return customColor; }
    }

    public SpeakerTag SpeakerTag {
      get { return speakerTag; }
    }

    /// <summary>
    /// Whether the line is said by <see cref="SpeakerOverride"/> (nobody, if that is null) instead of the
    /// agent named by <see cref="SpeakerTag"/>.
    /// </summary>
    public bool OverrideSpeaker {
      get { return overrideSpeaker; }
    }

    public AgentSettings SpeakerOverride {
      get { return speakerOverride; }
    }

    public bool HasVoiceOver {
      get { return voiceOverAudio; }
    }

    public AudioObject VoiceOverAudio {
      get { return voiceOverAudio; }
    }

    public string GetLocalizedText() {
      return Localizer.Get(text);
    }
  }
}
