/*
 * Shows a tooltip with a single label. Show hides the shared instance when the text is null or
 * empty. Otherwise it shows the instance with an optional appear time and delay, writes the text
 * with its parameters filled in, and then repositions it.
 */
using elbeRo.UI.Localization;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  [AddComponentMenu("Caravan/UI/Generic Tooltip")]
  public class UIGenericTooltip : UITooltip<UIGenericTooltip>
  {
    [SerializeField]
    private UILabel label;

    public static void Show(string text, float? appearTime = null, float? appearDelay = null,
      params UILocalizeLabel.UILocalizeLabelParameter[] parameters)
    {
      if (!string.IsNullOrEmpty(text))
      {
        UIGenericTooltip.Instance.Show(appearTime, appearDelay);
        UIGenericTooltip.Instance.UpdateData(text, parameters);
        UIGenericTooltip.Instance.Reposition();
      }
      else
      {
        UIGenericTooltip.Instance.Hide();
      }
    }

    private void UpdateData(string text, params UILocalizeLabel.UILocalizeLabelParameter[] parameters)
    {
      string finalText = text;
      // Substitutions run in order on the result built so far, so a value that contains a later
      // parameter's key is replaced again by that later parameter.
      for (int i = 0; i < parameters.Length; i++)
      {
        finalText = finalText.Substitute(parameters[i].key, parameters[i].value);
      }

      this.label.text = finalText;
    }    
  }
}
