/*
 * Builds and shows the tooltip for one buff on a hero. Show hides the shared instance when the
 * record is null. Otherwise it shows the instance, refills it through UpdateData and repositions
 * it. UpdateData clears the values table first, then writes the name, an optional description and,
 * for duration buffs only, a remaining-time line. It then collects display rows from every buff
 * component and turns each row into a pooled property-pair object under the table.
 */
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Buffs;
using Caravan.GameTime;
using elbeRo;
using elbeRo.Extensions;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  using elbeRo.UI.Localization;

  [AddComponentMenu("Caravan/UI/Buff Tooltip")]
  public class UIBuffTooltip : UITooltip<UIBuffTooltip>
  {
    [SerializeField]
    [VerifyNotNull]
    private UILabel nameLabel;

    [SerializeField]
    [VerifyNotNull]
    private UILabel description;

    [SerializeField]
    [VerifyNotNull]
    private UILabel remaining;

    [VerifyNotNull, Header("Values list")]
    [SerializeField]
    private UITable table;

    [SerializeField]
    [VerifyNotNull]
    private GameObject valuePrefab;

    [SerializeField]
    [VerifyNotNull]
    private UITable layoutTable;

    #region Unity lifecycle

    /// <summary>
    /// Hides the row template itself; AddValue activates each pooled copy one by one.
    /// </summary>
    protected override void OnAwake()
    {
      base.OnAwake();
      NGUITools.SetActive(this.valuePrefab, false);
    }

    #endregion

    public static void Show(BuffRecord buffRecord, HeroRecord hero)
    {
      if (buffRecord != null)
      {
        // Reposition runs only after UpdateData, so placement is worked out from the filled
        // content.
        UIBuffTooltip.Instance.Show();
        UIBuffTooltip.Instance.UpdateData(buffRecord, hero);
        UIBuffTooltip.Instance.Reposition();
      }
      else
      {
        UIBuffTooltip.Instance.Hide();
      }
    }

    private void UpdateData(BuffRecord buffRecord, HeroRecord hero)
    {
      this.table.ClearItems<UITooltipPropertyPair>(false);

      if (buffRecord.Settings.Execution == BuffExecution.Duration)
      {
        NGUITools.SetActive(this.remaining.gameObject, true);

        // Time left is the buff's end time minus the current game time, so it becomes zero or
        // negative once the buff has expired.
        CaravanTime remaining = buffRecord.EndTime - GameTimeManager.Instance.Time;

        // These are whole totals, cut toward zero, not clock parts: 1.5 days gives days 1, and 5.5
        // hours with no full day gives hours 5.
        int days  = (int) remaining.TotalDays;
        int hours = (int) remaining.TotalHours;
        int mins  = (int) remaining.TotalMinutes;

        string remainingMsg = string.Empty;

        // Picks the largest unit with a positive count. With under a minute left, or past the end,
        // all three are zero or less, and the label stays active with empty text.
        if (days > 0)
        {
          remainingMsg = days + " " + Localizer.Get("BuffTooltip.Text.DaysRemaining");
        }
        else if (hours > 0)
        {
          remainingMsg = hours + " " + Localizer.Get("BuffTooltip.Text.HoursRemaining");
        }
        else if (mins > 0)
        {
          remainingMsg = mins + " " + Localizer.Get("BuffTooltip.Text.MinutesRemaining");
        }

        this.remaining.text = remainingMsg;
      }
      else
      {
        NGUITools.SetActive(this.remaining.gameObject, false);
      }

      this.nameLabel.text = Localizer.Get(buffRecord.Settings.Name);

      string descriptionText = Localizer.Get(buffRecord.Settings.Description);
      // An empty localized description hides its label rather than leaving a blank line.
      NGUITools.SetActive(this.description.gameObject, !string.IsNullOrEmpty(descriptionText));
      this.description.text = descriptionText;

      List<BuffValueDisplay> buffValues = new List<BuffValueDisplay>();

      List<AbstractBuffComponent> components = buffRecord.Settings.Components;

      for (int i = 0, count = components.Count; i < count; i++)
      {
        AbstractBuffComponent component = components[i];

        // The Unity object truth test skips null or destroyed entries in the component list.
        if (component)
        {
          BuffComponentRecord record = buffRecord.GetBuffComponentRecord(component);

          // Each component adds its rows to the shared list through ref, given the hero and its
          // own component record from this buff.
          component.GetBuffValueDisplays(ref buffValues, hero, record);
        }
      }

      for (int i = 0; i < buffValues.Count; i++)
      {
        BuffValueDisplay buffValue = buffValues[i];
        this.AddValue(Localizer.Get(buffValue.labelLocaId), buffValue.value, buffValue.color);
      }

      // The inner values table is laid out first, then the outer layout table, which contains it.
      this.table.Reposition();
      this.layoutTable.Reposition();
    }

    private void AddValue(string label, string value, Color? color = null)
    {
      GameObject textObj = GameObjectPool.Instantiate(this.valuePrefab, this.table.transform);
      NGUITools.SetActive(textObj, true);
      textObj.GetComponent<UITooltipPropertyPair>().UpdateData(label, value, color);
    }
  }
}
