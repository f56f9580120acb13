using Caravan.Agent;
using Caravan.Extensions;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  [AddComponentMenu("Caravan/UI/Agent Tooltip")]
  public class UIAgentTooltip : UITooltip<UIAgentTooltip>
  {
    [SerializeField, VerifyNotNull]
    private UILabel nameLabel;

    [SerializeField, VerifyNotNull]
    private UILabel classLabel;

    [SerializeField, VerifyNotNull]
    private UILabel healthLabel;

    [SerializeField, VerifyNotNull]
    private UILabel priceLabel;

    /// <summary>
    /// Shows the name, class and health of an agent; a null agent hides the tooltip.
    /// </summary>
    /// <param name="agentRecord">The agent to show, or null to hide the tooltip.</param>
    /// <param name="price">The price of the agent; a negative price is not shown.</param>
    /// <param name="appearTime">Fade-in time, or null for the tooltip's default.</param>
    /// <param name="appearDelay">Delay before the fade-in, or null for the tooltip's default.</param>
    /// <param name="showHealth">Whether the agent's health is shown.</param>
    public static void Show(AgentRecord agentRecord, int price = -1, float? appearTime = null, float? appearDelay = null, bool showHealth = true)
    {
      if (agentRecord != null)
      {
        UIAgentTooltip.Instance.Show(appearTime, appearDelay);
        UIAgentTooltip.Instance.UpdateData(agentRecord, price, showHealth);
        UIAgentTooltip.Instance.Reposition();
      }
      else
      {
        UIAgentTooltip.Instance.Hide();
      }
    }

    private void UpdateData(AgentRecord agentRecord, int price, bool showHealth)
    {
      this.nameLabel.text = agentRecord.GetLocalizedAgentName();
      this.classLabel.text = agentRecord.GetLocalizedAgentClass();

      NGUITools.SetActive(this.healthLabel.gameObject, showHealth);
      if (showHealth)
      {
        this.healthLabel.text = Localizer.Get("Tooltip.SubCaravanHealth")
          .Substitute("HEALTH", agentRecord.Health)
          .Substitute("MAXHEALTH", agentRecord.MaxHealth);
      }

      NGUITools.SetActive(this.priceLabel.gameObject, price >= 0);
      if (price >= 0)
      {
        this.priceLabel.text = price.ToCredits();
      }
    }
  }
}
