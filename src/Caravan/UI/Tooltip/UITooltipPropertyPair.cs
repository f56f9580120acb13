using elbeRo;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  /// <summary>
  /// One "label: value" row in the value list of a tooltip.
  /// </summary>
  [AddComponentMenu("Caravan/UI/Tooltip Property Pair")]
  public class UITooltipPropertyPair : CachedMonoBehaviour
  {
    [SerializeField, VerifyNotNull]
    private UILabel label;

    [SerializeField, VerifyNotNull]
    private UILabel valueLabel;

    private Color defaultValueColor;

    protected override void Awake()
    {
      base.Awake();
      this.defaultValueColor = this.valueLabel.color;
    }

    /// <summary>
    /// Shows the label and its value; the value takes the given color, or its default color when none is given.
    /// </summary>
    public void UpdateData(string label, string value, Color? color = null)
    {
      this.label.text = label;
      this.valueLabel.text = value;
      this.valueLabel.color = color ?? this.defaultValueColor;
    }
  }
}
