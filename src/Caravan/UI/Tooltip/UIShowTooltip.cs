/*
 * Lets any UI object show the generic tooltip on hover. OnTooltip takes the object's text,
 * localizes it if that is enabled, and passes it to UIGenericTooltip.Show together with its
 * key/value parameters. A false call or empty text hides the tooltip instead. SetParameter changes
 * the parameter list used by the next show.
 */
using System.Collections.Generic;
using elbeRo;
using elbeRo.UI.Localization;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  [AddComponentMenu("Caravan/UI/Tooltip/Caravan: Show Tooltip")]
  public class UIShowTooltip : CachedMonoBehaviour
  {
    [VerifyLocalizationAvailable]
    [SerializeField, LocalizedString]
    private string text;

    [SerializeField]
    private List<UILocalizeLabel.UILocalizeLabelParameter> parameters;

    [SerializeField]
    private bool localize = true;

    void OnTooltip(bool show)
    {
      if (show && !string.IsNullOrEmpty(this.text))
      {
        string tText = this.text;

        if (this.localize)
        {
          tText = Localizer.Get(tText);
        }

        // The parameter list is copied to a fresh array on every show.
        UIGenericTooltip.Show(tText, null, null, parameters.ToArray());
      }
      else
      {
        // A null text makes the generic tooltip hide itself.
        UIGenericTooltip.Show(null);
      }
    }

    /// <summary>
    /// Updates the first entry with a matching key in place, or appends a new one. A tooltip
    /// already on screen is not refreshed; the change appears on the next OnTooltip.
    /// </summary>
    public void SetParameter(string key, string value)
    {
      for (int i = 0, count = this.parameters.Count; i < count; i++)
      {
        if (this.parameters[i].key == key)
        {
          this.parameters[i].value = value;
          return;
        }
      }

      this.parameters.Add(new UILocalizeLabel.UILocalizeLabelParameter() {key = key, value = value});
    }
  }
}
