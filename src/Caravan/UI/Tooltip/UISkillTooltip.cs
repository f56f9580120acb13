/*
 * Builds and shows the tooltip for a skill. Show hides the shared instance when the settings are
 * null. Otherwise it fills the tooltip for the given hero and repositions it. UpdateData writes
 * the name, description and optional image, then adds value rows from the buffs of every
 * BuffAction extension on the skill. When the hero's active skill is this skill and is running,
 * its live component records feed the values.
 */
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Agent.Skills;
using Caravan.Buffs;
using elbeRo;
using elbeRo.Extensions;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  [AddComponentMenu("Caravan/UI/Skill Tooltip")]
  public class UISkillTooltip : UITooltip<UISkillTooltip>
  {
    [VerifyNotNull, SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    [VerifyNotNull]
    private UILabel descriptionLabel;

    [SerializeField]
    private UISprite image;

    [SerializeField, Header("Values list")]
    [VerifyNotNull]
    private UITable table;

    [SerializeField]
    [VerifyNotNull]
    private GameObject valuePrefab;

    #region Unity lifecycle
    protected override void OnAwake()
    {
      base.OnAwake();
      NGUITools.SetActive(this.valuePrefab, false);
    }
    #endregion

    public static void Show(SkillSettings skillSettings, HeroRecord hero)
    {
      if (skillSettings != null)
      {
        UISkillTooltip.Instance.Show();
        UISkillTooltip.Instance.UpdateData(skillSettings, hero);
        UISkillTooltip.Instance.Reposition();
      }
      else
      {
        UISkillTooltip.Instance.Hide();
      }
    }


    private void UpdateData(SkillSettings skillSettings, HeroRecord hero)
    {
      SkillRecord skillRecord = null;
      // The hero is dereferenced here, so it must be non-null. A live record is used only when the
      // active skill has this skill's id and is active; otherwise the components get a null
      // record.
      if (hero.ActiveSkill != null && hero.ActiveSkill.SkillSettingsId == skillSettings.Id && hero.ActiveSkill.IsActive)
      {
        skillRecord = hero.ActiveSkill;
      }

      // Rows from the previous skill are cleared before any new rows are added.
      table.ClearItems<UITooltipPropertyPair>(false);

      if (this.image)
      {
        this.image.ApplySerializedSprite(skillSettings.Image);
      }
      this.nameLabel.text = Localizer.Get(skillSettings.Name);
      this.descriptionLabel.text = skillSettings.GetLocalizedDescription();

      List<BuffAction> actions = skillSettings.GetExtensions<BuffAction>();
      for (int i = 0; i < actions.Count; i++)
      {
        var action = actions[i];

        if (action)
        {
          BuffSettings buffSettings =action.Buff;

          if (buffSettings)
          {
            List<BuffValueDisplay> buffValues = new List<BuffValueDisplay>();

            List<AbstractBuffComponent> components = buffSettings.Components;

            for (int j = 0, count = components.Count; j < count; j++)
            {
              AbstractBuffComponent component = components[j];

              if (component)
              {
                // Each buff action collects its rows into its own list, and they are added before
                // the next action's rows.
                var componentRecord = skillRecord != null ? skillRecord.GetBuffComponentRecord(component) : null;
                component.GetBuffValueDisplays(ref buffValues, hero, componentRecord);
              }
            }

            for (int j = 0; j < buffValues.Count; j++)
            {
              BuffValueDisplay buffValue = buffValues[j];
              this.AddValue(Localizer.Get(buffValue.labelLocaId), buffValue.value, buffValue.color);
            }
          }
        }
      }
    }
    
    private void AddValue(string label, string value, Color? color = null)
    {
      GameObject textObj = GameObjectPool.Instantiate(this.valuePrefab, this.table.transform);
      NGUITools.SetActive(textObj, true);
      textObj.GetComponent<UITooltipPropertyPair>().UpdateData(label, value, color);
      // Instead of repositioning at once, each added row only flags the table so that it lays
      // itself out again.
      this.table.repositionNow = true;
    }
  }
}
