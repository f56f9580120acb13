namespace Caravan.DialogSystem {
  /// <summary>
  /// Who says a <see cref="DialogLine"/>: the owner of the dialog (its speaker) or its target (its listener).
  /// </summary>
  public enum SpeakerTag {
    Owner,
    Target
  }
}
