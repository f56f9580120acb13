/*
 * Shows one hireable auxiliary in the trader list. UpdateData takes an item, reads the agent
 * record attached to it, fills the portrait, name, profession and stat labels, and remembers a
 * callback that the main button passes this row to. Hovering the portrait shows the agent tooltip
 * for the stored item, so UpdateData must run before the tooltip can appear.
 */
using Caravan.Agent;
using Caravan.ItemSystem;
using Caravan.Localization;
using Caravan.UI.Tooltip;
using UnityEngine;
using System;
using elbeRo.Serialization;
using elbeRo;

namespace Caravan.UI.Dialogs.AuxTrader
{
	[AddComponentMenu("Caravan/UI/Dialogs/Trader/Auxiliary List Item")]
	public class UIAuxiliaryListItem : CachedMonoBehaviour
	{
		[Header("Portrait")]
		[SerializeField]
		private UISprite portrait;

		[Header("Description")]
		[SerializeField]
		private UILabel auxiliaryName;
		[SerializeField]
		private UILabel professionLabel;

		[Header("Main Stats")]
		[SerializeField]
		private UILabel healthLabel;
		[SerializeField]
		private UILabel speedLabel;
		[SerializeField]
		private UILabel storageLabel;
		[SerializeField]
		private UILabel waterLabel;

		[Header("Button")]
		[SerializeField]
		private GameObject mainButton;
		[SerializeField]
		private UILabel mainButtonLabel;

		[VerifyNotNull]
		[SerializeField]
		private GameObject portraitTooltip;

		/// <summary>
		/// Set only by UpdateData, and only when both the button and its label exist; otherwise
		/// clicks are ignored.
		/// </summary>
		private Action<UIAuxiliaryListItem> OnClick;
		public ItemRecord CurrentItem
		{
			get { return itemRecord; }
		}

		protected override void Awake()
		{
			base.Awake();

			if (mainButton)
			{
				UIEventListener.Get(mainButton).onClick = HandleMainButtonClicked;
			}

			UIEventListener.Get(portraitTooltip).onTooltip = HandlePortraitTooltipEvent;
		}

        private ItemRecord itemRecord;

		/// <summary>
		/// The item is stored even when it has no agent record, but in that case no widget changes.
		/// The button text is replaced only when non-empty, so null keeps the label's current text.
		/// Health reads like 40/50 and storage like +3.
		/// </summary>
		public void UpdateData(ItemRecord itemRecord, Action<UIAuxiliaryListItem> onClick = null, string buttonText = null)
		{
            this.itemRecord = itemRecord;
			var record = itemRecord.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;

			if(record)
			{
				if (portrait)
				{
					portrait.ApplySerializedSprite(itemRecord.Item.Image);
				}
				if (mainButton && mainButtonLabel)
				{
					if (!string.IsNullOrEmpty(buttonText))
					{
						mainButtonLabel.text = buttonText;
					}
					OnClick = onClick;
				}
				if (auxiliaryName)
				{
					auxiliaryName.text = record.GetLocalizedAgentName();
				}
				if (professionLabel)
				{
					professionLabel.text = record.GetLocalizedAgentClass();
				}
				if (healthLabel)
				{
					healthLabel.text = record.Health + "/" + record.MaxHealth;
				}
				if (speedLabel)
				{
					speedLabel.text = record.Speed.ToString();
				}
				if (storageLabel)
				{
					storageLabel.text = "+" + record.GetMaxInventorySlots();
				}
				if (waterLabel)
				{
					waterLabel.text = record.Settings.WaterConsumptionPerDay.ToString();
				}
			}
		}

		/// <summary>
		/// Showing passes the stored item's agent; hiding passes null with the last flag set to
		/// true instead.
		/// </summary>
		private void HandlePortraitTooltipEvent(GameObject portrait, bool show)
		{
			if (show)
			{
				var agentRecord = itemRecord.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;
				UIAgentTooltip.Show(agentRecord, -1, null, null, false);
			}
			else
			{
				UIAgentTooltip.Show(null, -1, null, null, true);
			}
		}

		private void HandleMainButtonClicked(GameObject go)
		{
			if (OnClick != null)
			{
				OnClick(this);
			}
		}

		/// <summary>
		/// Drops the callback and the item so nothing from the previous data is kept; UpdateData
		/// stores a fresh item on each call.
		/// </summary>
		private void OnReturnedToPool()
		{
			OnClick = null;
            itemRecord = null;
		}
	}
}
