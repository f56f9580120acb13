/*
 * Lists a trader's auxiliaries and lets the player hire them. Show moves the ItemRemoved
 * subscription from the previous trader's inventory to the new one and opens the dialog.
 * UpdateData rebuilds every row from the inventory; it also runs on each game time cycle while the
 * window is active, and whenever the trader loses an item. Hiring checks for a free caravan slot
 * and enough credits, then moves the agent, and charges only once the agent is placed.
 */
using Caravan.Agent;
using Caravan.Extensions;
using Caravan.ItemSystem;
using Caravan.UI.GameMessages;
using UnityEngine;
using Caravan.GameTime;
using elbeRo.Serialization;
using elbeRo;
using elbeRo.Extensions;

namespace Caravan.UI.Dialogs.AuxTrader
{
	[AddComponentMenu("Caravan/UI/Dialogs/Trader/Auxiliary Trader Window")]
	public class UIAuxiliaryTraderWindow : AbstractDialog<UIAuxiliaryTraderWindow>
	{
		[VerifyNotNull]
		[SerializeField]
		private UIScrollView scrollView;

		[VerifyNotNull]
		[Header("Items")]
		[SerializeField]
		private GameObject itemPrefab;
		[VerifyNotNull]
		[SerializeField]
		private UITable itemTable;

		[VerifyNotNull]
		[SerializeField]
		private UISprite traderImage;
		[SerializeField]
		[VerifyNotNull]
		private UILabel traderName;

		public HeroRecord CurrentTrader { get; private set; }
        /// <summary>
        /// True only during the ShowInternal call in Show, so a rebuild during opening resets the
        /// scroll view, while later rebuilds keep the scrolled position.
        /// </summary>
        private bool resetScroll = true;
		protected override void OnAwake()
		{
			base.OnAwake();

			// The prefab is a template that stays inactive; AddItem activates each pooled copy.
			itemPrefab.gameObject.SetActive(false);

			Singleton<EventSystem>.Instance.AddListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
		}

		public void Show(HeroRecord trader)
		{
            if (CurrentTrader)
            {
                CurrentTrader.Inventory.ItemRemoved -= HandleItemRemoved;
            }

			this.CurrentTrader = trader;
            
            CurrentTrader.Inventory.ItemRemoved += HandleItemRemoved;
            
            resetScroll = true;
            ShowInternal();
            resetScroll = false;
		}

		/// <summary>
		/// Rows are cleared and re-added in inventory order, then the table is flagged to
		/// reposition on its next update.
		/// </summary>
		public override void UpdateData()
		{
			traderImage.ApplySerializedSprite(CurrentTrader.Settings.PortraitImage);
			traderName.text = CurrentTrader.GetLocalizedAgentName();

			itemTable.ClearItems<UIAuxiliaryListItem>();

			var items = CurrentTrader.Inventory.Items;
			var count = items.Count;

			for (int i = 0; i < count; i++)
			{
				AddItem(items[i]);
			}

            itemTable.repositionNow = true;

			if (resetScroll)
			{
				scrollView.ResetPosition();

			}
			else
			{
				scrollView.UpdatePosition();
			}
		}

		private void HandleGameTimeCycleEvent(GameTimeCycleEvent @event)
		{
			if (isActiveAndEnabled)
			{
				UpdateData();
			}
		}

        private void HandleItemRemoved(ItemArray items, ItemRecord item)
        {
            UpdateData();
        }

		/// <summary>
		/// Order matters: the item leaves the trader's inventory before the agent is added, which
		/// raises ItemRemoved and rebuilds the list. If the sub-caravan rejects the agent, the
		/// player's agent list and the trader's item are restored and no credits are taken. The
		/// price is rounded first, so an item priced 149.6 costs 150 and needs at least 150
		/// credits.
		/// </summary>
		private void HandleHireButtonClickEvent(UIAuxiliaryListItem item)
		{
			SubCaravanRecord subCaravanRecord = LocalPlayer.Instance.Record.CaravanRecord.FindFirstSubCaravanWithFreeSlots(false);

			if (subCaravanRecord)
			{
				var price = Mathf.RoundToInt(item.CurrentItem.Price);

                if (LocalPlayer.Instance.Record.Credits >= price)
                {
                    var auxiliaryItem = item.CurrentItem;

                    var auxiliaryRecord = auxiliaryItem.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;

                    if (CurrentTrader.Inventory.RemoveItem(auxiliaryItem))
                    {
                        LocalPlayer.Instance.Record.AddAgent(auxiliaryRecord);
                        if (subCaravanRecord.AddAgent(auxiliaryRecord) == CaravanError.None)
                        {
                            LocalPlayer.Instance.Record.TryRemoveCredits(price);
                        }
                        else
                        {
                            LocalPlayer.Instance.Record.RemoveAgent(auxiliaryRecord);
                            CurrentTrader.Inventory.AddItem(auxiliaryItem);
                        }
                    }
                    else
                    {
                        Debug.LogError("Trying to buy auxiliary not in merchant inventory");
                    }
                }
                else
                {
                    UIGameMessageOverlay.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughCredits"));
                }
            }
            else
            {
                UIGameMessageOverlay.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"));
            }
		}
		
		/// <summary>
		/// Each row gets the hire handler and its rounded price, formatted as credits, for the
		/// button text.
		/// </summary>
		private void AddItem(ItemRecord item)
		{
			var go = GameObjectPool.Instantiate(itemPrefab, itemTable.transform);
			go.SetActive(true);
			go.transform.localPosition = Vector3.zero;

			var listItem = go.GetComponent<UIAuxiliaryListItem>();
			listItem.UpdateData(item, HandleHireButtonClickEvent, Mathf.RoundToInt(item.Price).ToCredits());
		}
	}
}
