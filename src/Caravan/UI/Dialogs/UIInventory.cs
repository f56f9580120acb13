/*
 * Shows an ItemArray as a grid of draggable item cells, laid over a second grid of backgrounds
 * that mark which slots are usable. UpdateData stores the trade context, moves the change
 * subscriptions from the old array to the new one and calls UpdateInternal. UpdateInternal clears
 * both grids and rebuilds them from the filtered item list. Array changes, drops, double-clicks
 * and filter changes all trigger that full rebuild. Ordering comes from a comparator set up in
 * Awake that reads the current sorting mode and marker. OnDisable drops the array binding, so
 * UpdateData must be called again after the dialog is re-enabled.
 */
using elbeRo;

using System;
using System.Collections.Generic;

using Caravan.Encounter;
using Caravan.ItemSystem;
using Caravan.Trading;

using Caravan.UI.Tooltip;
using elbeRo.Extensions;

using UnityEngine;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/Inventory")]
	public class UIInventory : CachedMonoBehaviour
    {
		[SerializeField]
		GameObject destroyEffectPrefab;

		#region Properties
		/// <summary>
		/// Number of items in a row
		/// </summary>
		[SerializeField]
		[HeaderAttribute("Grid Size")]
		int numColumns = 5;

		/// <summary>
		/// Number of row
		/// </summary>
		[SerializeField]
		int numRows = 4;

		/// <summary>
		/// prefab for a single item in the inventory dialog
		/// </summary>
		[VerifyNotNull]
		[HeaderAttribute("Item List")]
		[SerializeField]
		GameObject itemPrefab;

		/// <summary>
		/// scrollview which contains the grid
		/// </summary>
		[SerializeField]
		[VerifyNotNull]
		UIGrid grid;

		[VerifyNotNull]
		[SerializeField]
		UIScrollView scrollView;

		[SerializeField]
		UIPopupList tradingGoodTypeFilterPopup;

		[SerializeField]
		UILabel slotsLabel;

		[SerializeField]
		UICaravanDragDropContainer recycleBin;

		[SerializeField]
		[VerifyNotNull]
		UICaravanDragDropContainer dragDropContainer;

		/// <summary>
		/// Up modes sort ascending and Down modes sort descending. None skips straight to the
		/// comparator's final step, which keeps the order of ItemArray.Items.
		/// </summary>
		enum Sorting
		{
			None,
			PriceUp,
			PriceDown,
			TypeUp,
			TypeDown
		}

		[SerializeField]
		Sorting sorting = Sorting.TypeUp;

		[SerializeField]
		GameObject inputBlocker;

		[SerializeField]
		[VerifyNotNull]
		UIGrid backgroundGrid;

		[SerializeField]
		[VerifyNotNull]
		GameObject backgroundItemPrefab;

		[SerializeField]
		GameObject loadContainer;
		#endregion

		/// <summary>
		/// Marker used for selling prices in the price sort and passed on to each cell; it is null
		/// when no trade is running.
		/// </summary>
		MarkerRecord markerRecord;

		private bool enableInteraction = true;

		/// <summary>
		/// Optional overrides for the slot capacity and the used-slot count shown in slotsLabel.
		/// When null, capacity is unlimited (int.MaxValue) and the count comes from
		/// ItemArray.GetItemCount().
		/// </summary>
		System.Func<int> maxSlotsGetter;
		System.Func<int> itemCountGetter;
		private bool enableQuestItems = true;

		/// <summary>
		/// Raised from dragDropContainer and from the item cells; the dialog rebuilds itself after
		/// forwarding a drop.
		/// </summary>
		public event Action<IDragDropContainer, UICaravanDragDropItem> OnItemDropped;
		public event Action<IDragDropContainer, UICaravanDragDropItem> OnItemDragOver;
		public event Action<IDragDropContainer, UICaravanDragDropItem> OnItemDragOut;

		public event Action<UIInventory, UIInventoryItem> OnItemDoubleClicked;

		#region Accessors

		/// <summary>
		/// Toggle the enabled state of the dialog
		/// </summary>
		public bool EnableInteraction
		{
			get { return enableInteraction; }

			set
			{
				// The input blocker is active exactly when interaction is disabled.
				NGUITools.SetActive(inputBlocker, !value);
				this.enableInteraction = value;
			}
		}

		/// <summary>
		/// The itemarray to display in the inventory dialog
		/// </summary>
		public ItemArray ItemArray { get; private set; }

		#endregion

		
		protected override void Awake() 
		{ 
			base.Awake();

			// Deactivates the templates so that only the pooled copies made in UpdateInternal
			// appear in the grids.
			NGUITools.SetActive(itemPrefab, false);
			NGUITools.SetActive(backgroundItemPrefab, false);

			if (loadContainer)
			{
				UIEventListener.Get(loadContainer).onTooltip += HandleLoadTooltipEvent;
			}

			if(tradingGoodTypeFilterPopup)
			{
				EventDelegate.Add(tradingGoodTypeFilterPopup.onChange, HandleTradingGoodTypeFilterChangedEvent);
			}

			if(recycleBin)
			{
				recycleBin.ItemDragOver += HandleRecycleBinItemDragOverEvent;
				recycleBin.ItemDropped += HandleRecycleBinItemDroppedEvent;
				recycleBin.ItemDragOut += HandleRecycleBinItemDragOutEvent;
			}

			if(dragDropContainer)
			{
				dragDropContainer.ItemDropped += HandleItemDroppedEvent;
				dragDropContainer.ItemDragOver += HandleItemDragOverEvent;
				dragDropContainer.ItemDragOut += HandleItemDragOutEvent;
			}

			// Comparator used when the grid orders its children. It reads sorting and markerRecord
			// at call time, so UpdateData must set markerRecord before the rebuild. Any tie falls
			// through to the items' index in ItemArray.Items, which gives a fixed order.
			grid.onCustomSort = (t1, t2) => 
				{
					UIInventoryItem i1 = t1.GetComponent<UIInventoryItem>();
					UIInventoryItem i2 = t2.GetComponent<UIInventoryItem>();
					
					switch (sorting)
					{
						case Sorting.PriceUp:
							float p1 = i1.Item.GetSellingPrice(markerRecord);
							float p2 = i2.Item.GetSellingPrice(markerRecord);
							
							if (p1 != p2)
							{
								return p1.CompareTo(p2);
							}
							break;
							
						case Sorting.PriceDown:
							float p3 = i1.Item.GetSellingPrice(markerRecord);
							float p4 = i2.Item.GetSellingPrice(markerRecord);
							
							if (p3 != p4)
							{
								return p4.CompareTo(p3);
							}
							break;
							
						case Sorting.TypeUp:                        
							// When both items are trading goods, they are compared by
							// TradingGoodType; otherwise they are compared by ItemType.
							if (i1.Item.Item && i1.Item.Item && i1.Item.ItemType == ItemType.TradingGood && i2.Item.ItemType == ItemType.TradingGood)
							{
								TradingGoodType p5 = i1.Item.Item.GetExtension<Caravan.ItemSystem.Extensions.TradingGood>().Type;
								TradingGoodType p6 = i2.Item.Item.GetExtension<Caravan.ItemSystem.Extensions.TradingGood>().Type;
								
								if (p5 != p6)
								{
									return p5.CompareTo(p6);
								}
							}
							else
							{
								if (i1.Item.ItemType != i2.Item.ItemType)
								{
									return i1.Item.ItemType.CompareTo(i2.Item.ItemType);
								}
							}
							break;
							
						case Sorting.TypeDown:
							if (i1.Item.Item && i1.Item.Item &&i1.Item.ItemType == ItemType.TradingGood && i2.Item.ItemType == ItemType.TradingGood)
							{
								TradingGoodType p7 = i1.Item.Item.GetExtension<Caravan.ItemSystem.Extensions.TradingGood>().Type;
								TradingGoodType p8 = i2.Item.Item.GetExtension<Caravan.ItemSystem.Extensions.TradingGood>().Type;
								
								if (p7 != p8)
								{
									return p8.CompareTo(p7);
								}
							}
							else
							{
								if (i1.Item.ItemType != i2.Item.ItemType)
								{
									return i2.Item.ItemType.CompareTo(i1.Item.ItemType);
								}
							}
							break;
					}					
					
					// Tie-break and the whole ordering for Sorting.None. Example: equal prices at
					// array indices 5 and 2 put index 2 first.
					return ItemArray.Items.IndexOf(i1.Item).CompareTo(ItemArray.Items.IndexOf(i2.Item));
				};
		}


		protected override void OnEnable()
		{
			base.OnEnable();

			scrollView.ResetPosition();
			// Running the setter again brings inputBlocker back in line with the stored flag each
			// time the dialog is enabled.
			EnableInteraction = enableInteraction;
			grid.maxPerLine = numColumns;
			backgroundGrid.maxPerLine = numColumns;

			if(tradingGoodTypeFilterPopup)
			{
				UpdateFilter();
			}
		}


        /// <summary>
        /// Unsubscribes and forgets the array so a hidden dialog never rebuilds on array events.
        /// </summary>
        void OnDisable()
		{
			if (ItemArray != null)
			{
				ItemArray.ItemAdded -= HandleInventoryItemAddedEvent;
				ItemArray.ItemRemoved -= HandleInventoryItemRemovedEvent;
				ItemArray.ItemCountChanged -= HandleInventoryItemChangedEvent;
			}
			this.ItemArray = null;
		}

        
        /// <summary>
        /// Update/Show the inventory dialog with the content behind the itemArray
        /// </summary>
        /// <param name="itemArray">the itemarray the dialog is showing (can be either inventory or shopping card)</param>
        /// <param name="markerRecord">the marker we are currently trading with, required for in-/output-prices - can be null (caravan inventory)</param>  
		public void UpdateData(ItemArray itemArray, MarkerRecord markerRecord = null, Func<int> itemCountGetter = null, Func<int> maxSlotsGetter = null, bool resetScroll = false, bool enableQuestItems = true)
		{
			this.markerRecord = markerRecord;
			this.maxSlotsGetter = maxSlotsGetter;
			this.itemCountGetter = itemCountGetter;
			this.enableQuestItems = enableQuestItems;

			// Unsubscribes from the previous array first; otherwise it would keep triggering
			// rebuilds, and calling UpdateData again with the same array would add duplicate
			// handlers.
			if (ItemArray != null)
			{
				ItemArray.ItemAdded -= HandleInventoryItemAddedEvent;
				ItemArray.ItemRemoved -= HandleInventoryItemRemovedEvent;
				ItemArray.ItemCountChanged -= HandleInventoryItemChangedEvent;
			}

			ItemArray = itemArray;

			if(ItemArray != null)
			{
				ItemArray.ItemAdded += HandleInventoryItemAddedEvent;
				ItemArray.ItemRemoved += HandleInventoryItemRemovedEvent;
				ItemArray.ItemCountChanged += HandleInventoryItemChangedEvent;
			}

			// Rebuilds the popup entries; the quest entry is added only when enableQuestItems is
			// true.
			UpdateFilter(enableQuestItems);
			UpdateInternal(resetScroll);
		}
		
        void UpdateInternal(bool resetScroll = false)
        {
			Clear();

			if(ItemArray!=null)
			{
				int itemCount = itemCountGetter != null ? itemCountGetter() : ItemArray.GetItemCount();
				int maxSlots = maxSlotsGetter != null ? maxSlotsGetter() : int.MaxValue;

				// Free slots left. Example: maxSlots 10 and itemCount 7 give 3.
				int remainingItemCount = maxSlots - itemCount;

				if (slotsLabel)
				{
					slotsLabel.text = itemCount + "/" + maxSlots;
					// Uses NegativeColor once the count exceeds capacity, e.g. 12/10.
					slotsLabel.color = itemCount <= maxSlots ? GameSettings.RegularColor : GameSettings.NegativeColor;
				}
				
				// A value of -1 means no type was chosen; index 0 ("All") and the quest entry
				// leave both values at -1.
				ItemType itemTypeToSortFor = (ItemType)(-1);
				TradingGoodType tradingGoodTypeToSortFor = (TradingGoodType)(-1);

                bool onlyQuestItems = false;

				if(tradingGoodTypeFilterPopup)
				{
					int selection = tradingGoodTypeFilterPopup.GetSelectedIndex();
					// These indices must match the entry order built in UpdateFilter: 1-6 are
					// trading good types, 7 is artifacts and 8 is quest items.
					switch(selection)
					{
						case 1: //water
							itemTypeToSortFor = ItemType.TradingGood;
							tradingGoodTypeToSortFor = TradingGoodType.Water;
							break;

						case 2: //food
							itemTypeToSortFor = ItemType.TradingGood;
							tradingGoodTypeToSortFor = TradingGoodType.FoodAndCommodities;
							break;
							
						case 3: //raws
							itemTypeToSortFor = ItemType.TradingGood;
							tradingGoodTypeToSortFor = TradingGoodType.RawMaterials;
							break;
							
						case 4: //weapons
							itemTypeToSortFor = ItemType.TradingGood;
							tradingGoodTypeToSortFor = TradingGoodType.WeaponsAndTools;
							break;
							
						case 5: //spices
							itemTypeToSortFor = ItemType.TradingGood;
							tradingGoodTypeToSortFor = TradingGoodType.Spices;
							break;

						case 6: //luxuries
							itemTypeToSortFor = ItemType.TradingGood;
							tradingGoodTypeToSortFor = TradingGoodType.Luxury;
							break;

						case 7: //artifact
							itemTypeToSortFor = ItemType.Artifact;
							break;
					
					    case 8: //quest
							onlyQuestItems = true;
							break;

					}
				}

				// The last argument is true only when quest items are enabled and no type was
				// chosen, that is for "All" or "Quest". Any type filter passes false.
				List<ItemRecord> itemsToDisplay = ItemArray.FilterItems(itemTypeToSortFor, (int)tradingGoodTypeToSortFor, enableQuestItems && (itemTypeToSortFor == (ItemType)(-1) ? true : onlyQuestItems));
				if (enableQuestItems && onlyQuestItems)
                {
                    // removed all other items
                    int currentIdx = itemsToDisplay.Count;
                    // Walks backwards so that RemoveAt never shifts an entry that has not been
                    // checked yet.
                    while ((--currentIdx)>=0)
                    {
                        if (!itemsToDisplay[currentIdx].QuestItem)
                            itemsToDisplay.RemoveAt(currentIdx);            
                    }
                }

				int filteredItemCount = itemsToDisplay.Count;
				// Row count: enough rows for every filtered item, but never fewer than numRows.
				// Example: 23 items in 5 columns give ceil(4.6) = 5 rows and 25 cells, while 4
				// items still give 4 rows and 20 cells.
				int maxSlotsToDisplay = Mathf.Max(Mathf.CeilToInt((float)filteredItemCount / numColumns), numRows);

				// Every cell gets a background; only the first itemsToDisplay.Count cells also get
				// an item.
				for (int i = 0; i < maxSlotsToDisplay * numColumns; i++)
				{
					//item
					if (i < itemsToDisplay.Count)
					{
						ItemRecord currentItemRecord = itemsToDisplay[i];
						
						// Instances come from the pool and start at the grid origin;
						// grid.Reposition lays them out later.
						GameObject itemGO = GameObjectPool.Instantiate(itemPrefab, grid.transform);
						itemGO.transform.position = grid.transform.position; 
						NGUITools.SetActive(itemGO, true);

						UIScrollScrollView s = itemGO.GetComponent<UIScrollScrollView>();
						if (s)
						{
							// Connects the scroll forwarder to the UIScrollView above the cell in
							// the hierarchy.
							s.scrollView = itemGO.GetComponentInParent<UIScrollView>();
						}

						UIInventoryItem item = itemGO.GetComponent<UIInventoryItem>();
						// Shopping cart contents show a buy or sell sprite on each cell.
						item.UpdateData(currentItemRecord, markerRecord, ItemArray is ShoppingCart);

						// Each cell event leads to a rebuild, either directly or through the
						// forwarding handlers.
						item.DragDropRelease += HandleDragDropReleaseEvent;
						item.OnItemDoubleClick += HandleItemDoubleClickEvent;
						item.ItemDropped += HandleItemDroppedEvent;
					}

					//background
					GameObject backgroundGO = GameObjectPool.Instantiate(backgroundItemPrefab, backgroundGrid.transform);
					// Placed at the item grid's position; backgroundGrid.Reposition then moves it
					// to its cell.
					backgroundGO.transform.position = grid.transform.position; 
					NGUITools.SetActive(backgroundGO, true);

					UIInventoryItemBackground background = backgroundGO.GetComponent<UIInventoryItemBackground>();
					// A slot counts as usable while its index is below the displayed items plus
					// the free slots. Example: 4 displayed items and 3 free slots enable cells 0-6
					// of 20 and leave cells 7-19 inactive.
					background.UpdateData(i < itemsToDisplay.Count + remainingItemCount);
				}
			}
	
            // Runs even when ItemArray is null, so an unbound dialog ends up with empty, laid-out
            // grids.
            grid.Reposition();
			backgroundGrid.Reposition();

			if(resetScroll)
			{
				// The scroll view is reset only on request; otherwise it is just updated.
				scrollView.ResetPosition();
			}
			else
			{
				scrollView.UpdatePosition();
			}
        }

		void Clear()
		{
			grid.ClearItems<UIInventoryItem>(false);
			backgroundGrid.ClearItems<UIInventoryItemBackground>(false);
		}

		/// <summary>
		/// Spawns the effect beside the dragged item (same parent, position and rotation, unit
		/// scale), but only when a prefab is assigned.
		/// </summary>
		private void ShowDestroyEffect(UICaravanDragDropItem item)
		{
			if (destroyEffectPrefab)
			{
				GameObject go = GameObjectPool.Instantiate(destroyEffectPrefab, item.transform.parent, item.transform.position, item.transform.rotation, Vector3.one);
				go.SetActive(true);
			}
		}


		#region Event Handler

		void HandleDragDropReleaseEvent(UICaravanDragDropItem item, GameObject surface)
		{
			UpdateInternal();
		}

		void HandleItemDoubleClickEvent(UIInventoryItem item)
		{
			// Listeners run before the rebuild, so any change they make shows up in the redrawn
			// grid.
			if (OnItemDoubleClicked != null)
			{
				OnItemDoubleClicked(this, item);
			}
			UpdateInternal();
		}
		
		void HandleQualityFilterChangedEvent()
		{
			UpdateInternal();
		}

		void HandleTradingGoodTypeFilterChangedEvent()
		{
			UpdateInternal();
		}

		void HandleItemDroppedEvent(IDragDropContainer container, UICaravanDragDropItem item)
		{
			if (OnItemDropped != null)
			{
				OnItemDropped(container, item);
			}
			UpdateInternal();
		}

		void HandleItemDragOverEvent(IDragDropContainer container, UICaravanDragDropItem item)
		{
			if (OnItemDragOver != null)
			{
				OnItemDragOver(container, item);
			}
		}

		void HandleItemDragOutEvent(IDragDropContainer container, UICaravanDragDropItem item)
		{
			// Clears any Move or Rejected highlight once the item leaves the container.
			item.VisualMode = DragDropVisualMode.None;

			if (OnItemDragOut != null)
			{
				OnItemDragOut(container, item);
			}
		}

		void HandleRecycleBinItemDragOverEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
		{
			// Items that are not inventory cells keep their current visual mode.
			UIInventoryItem item = dragDropItem as UIInventoryItem ;
			if(item)
			{
				// Hovering over the bin shows Move for destroyable items and Rejected for the
				// rest.
				dragDropItem.VisualMode = item.Item.CanBeDestroyed ? DragDropVisualMode.Move : DragDropVisualMode.Rejected;
			}
		}
		
		void HandleRecycleBinItemDroppedEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
		{
			UIInventoryItem item = dragDropItem as UIInventoryItem ;
			if(item)
			{
				ItemRecord itemRecord = item.Item;
				// Only destroyable items owned by the local player's caravan can be destroyed;
				// every other case shows the "cannot destroy" box.
				if (itemRecord.OwnerCaravan && itemRecord.OwnerCaravan.IsLocalPlayerCaravan && itemRecord.CanBeDestroyed)
				{
					// Read before the removal so that the "No" answer can put the record back into
					// the same inventory.
					AbstractInventory oldInventory = itemRecord.GetInventory();
					
					// Parks the dragged widget inside the bin while the question is open;
					// MarkParentAsChanged lets NGUI pick up the new parent.
					dragDropItem.transform.parent = recycleBin.transform;
					dragDropItem.transform.localPosition = Vector3.zero;
					NGUITools.MarkParentAsChanged(dragDropItem.gameObject); 
					
					// The item leaves its inventory before the player confirms; the two button
					// callbacks either destroy it or restore it.
					itemRecord.RemoveFromOwnerInventory();

					MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.DestroyItem", "MessageBox.Text.DestroyItem", false, false, null, null, new ButtonCallback[] 
					                                                                                                                                          {
						new ButtonCallback("MessageBox.Button.Label.Yes",delegate()
						                                                           {
							ShowDestroyEffect(dragDropItem);
							itemRecord.Destroy();
							GameObjectPool.ReturnToPool(dragDropItem.gameObject);
						}),
						new ButtonCallback("MessageBox.Button.Label.No",delegate()
						                                                          {
							GameObjectPool.ReturnToPool(dragDropItem.gameObject);
							oldInventory.AddItem(itemRecord);
							UpdateInternal();
						})
					});
				}
                else
                {
                    MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.CannotDestroyItem", "MessageBox.Text.CannotDestroyItem", false, false, null, null, new ButtonCallback[]
                                                                                                                                                                                {
                    new ButtonCallback("MessageBox.Button.Label.OK", null) });

                }
			}
			// Runs in every case, including while the confirmation box is still open.
			UpdateInternal();
		}

		void HandleRecycleBinItemDragOutEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
		{
			dragDropItem.VisualMode = DragDropVisualMode.None;
		}
		#endregion

		#region ItemArray Event Handler

		/// <summary>
		/// Any add, remove or count change in the bound array rebuilds the whole grid.
		/// </summary>
		void HandleInventoryItemAddedEvent(ItemArray itemArray, ItemRecord item)
		{
			UpdateInternal();
		}
		
		void HandleInventoryItemRemovedEvent(ItemArray itemArray, ItemRecord item)
		{
			UpdateInternal();
		}
		
		void HandleInventoryItemChangedEvent(ItemArray itemArray,ItemRecord item)
		{
			UpdateInternal();
		}
		#endregion

		private void HandleLoadTooltipEvent(GameObject go, bool show)
		{
			// The tooltip opens only when show is true and InputHelper.IsInputAvailable() is
			// false; every other case hides it.
			if (show && !InputHelper.IsInputAvailable())
			{
				string tooltipText = Localizer.Get("Tooltip.Text.Inventory.Load");

				CaravanRecord currentPlayerCaravan = LocalPlayer.Instance.Record.CaravanRecord;
				if(currentPlayerCaravan)
				{
					// AUXILIARIES is replaced with the combined capacity of auxiliaries and
					// animals, and HEROES with the heroes' capacity. The placeholders stay in the
					// text when the player has no caravan record.
					tooltipText = tooltipText.Substitute("AUXILIARIES", currentPlayerCaravan.GetInventoryCapacity(AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal))
						.Substitute("HEROES", currentPlayerCaravan.GetInventoryCapacity(AgentBehaviourType.Hero));
				}

                UIGenericTooltip.Show(tooltipText);
			}
			else
			{
                Caravan.UI.Tooltip.UIGenericTooltip.Show(null);
			}
		}



		/// <summary>
		/// Rebuilds the popup with localized text, then sets the value to the entry at the index
		/// read after that rebuild, or to the first entry if the index is negative. UpdateFilter is
		/// called with its default argument here, so the quest entry is added regardless of
		/// enableQuestItems.
		/// </summary>
		private void OnLocalize(Localizer localizer)
		{
			UpdateFilter();

			if(tradingGoodTypeFilterPopup)
			{
				int oldIndex = tradingGoodTypeFilterPopup.GetSelectedIndex();

				UpdateInternal();

				if(oldIndex >= 0)
				{
					tradingGoodTypeFilterPopup.value = tradingGoodTypeFilterPopup.items[oldIndex];
				}
				else
				{
					tradingGoodTypeFilterPopup.value = tradingGoodTypeFilterPopup.items[0];
				}
			}
		}

		/// <summary>
		/// The order of the entries defines the indices that UpdateInternal switches on, so the two
		/// must be changed together.
		/// </summary>
		void UpdateFilter(bool showQuestItems = true)
		{
			if(tradingGoodTypeFilterPopup)
			{
				tradingGoodTypeFilterPopup.items = new List<string>()
				{
					Localizer.Get("TradingGoodType.Popup.All"),
					Localizer.Get("ItemTooltip.TradingGoodType.Water"),
					Localizer.Get("ItemTooltip.TradingGoodType.FoodAndCommodities"),
					Localizer.Get("ItemTooltip.TradingGoodType.RawMaterials"),
					Localizer.Get("ItemTooltip.TradingGoodType.WeaponsAndTools"),
					Localizer.Get("ItemTooltip.TradingGoodType.Spices"),
					Localizer.Get("ItemTooltip.TradingGoodType.Luxury"),
					Localizer.Get("Inventory.Filter.Artifacts"),
				};

                if (showQuestItems)
                {
                    tradingGoodTypeFilterPopup.items.Add(Localizer.Get("Inventory.Filter.Quest"));
                }
                
                // A value that is not in the new list, such as text in the previous language,
                // falls back to "All".
                if (tradingGoodTypeFilterPopup.GetSelectedIndex() < 0)
					{
						tradingGoodTypeFilterPopup.value = tradingGoodTypeFilterPopup.items[0];
					}

			}
		}
    }
}
