using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Encounter;
using Caravan.ItemSystem;
using UnityEngine;

namespace Caravan.Trading
{
    /// <summary>
    /// Serves as the container for the current buy / sell transaction.
    /// 
    /// Any item traded is here and needs to be pulled out again when the transaction is accepted or rejected
    /// </summary>
    public class ShoppingCart : ItemArray, IPoolObject
    {
        /// <summary>
        /// Constructor to be used by the pool
        /// </summary>
        public ShoppingCart(HeroRecord trader, IPlayer player)
        {
            Trader = trader;
            Player = player;
        }

        /// <summary>
        /// The player for this transaction
        /// </summary>
        public IPlayer Player { get; private set; }
        
        /// <summary>
        /// The trading member for this transaction
        /// </summary>
        public HeroRecord Trader { get; private set; }

        /// <summary>
        /// Perform the trading operation by moving things from one inventory to the other
        /// </summary>
        /// <returns>Trade error if something goes wrong</returns>
        public TradeError Accept(int discountPercentage = 0, bool force = false)
        {
            // Credits are settled first. Items move only when the credit transfer succeeded, so a
            // failed payment leaves both inventories untouched.
            TradeError tradeError = TradeError.None;

            // Calculate the price
            int price = GetValue(discountPercentage);

            // Is the value a debt?
            if (price < 0)
            {
                // Remove credits from player and add to member
                if (!Player.Record.TryRemoveCredits(Mathf.Abs(price)))
                {
                    tradeError |= TradeError.NotEnoughCredits;
                }
                else
                {
                    Trader.AddCredits(Mathf.Abs(price));
                }            
            }

                // Is the value a credit?
            else if (price > 0)
            {
                // We might or might not be able to pay
                price = force ? Mathf.Min(price, Trader.Credits) : price;

                // Remove credits from the member and add to player
                if (!Trader.TryRemoveCredits(price))
                {
                    tradeError |= TradeError.TraderNotEnoughCredits;
                }
                else
                {
                    Player.Record.AddCredits(price);
                }
            }

            // Do we have any errors?
            if (tradeError == TradeError.None)
            {
                // Get the trader's merchant record
                MerchantProfessionRecord merchantRecord = Trader.GetBehaviourRecord<MerchantProfessionRecord>();

                // Get the markers
                MarkerRecord markerRecord = Trader.CurrentEncounterRecord as MarkerRecord ?? merchantRecord.HomeMarker;

                // Place items in the actual inventories and update prices
                for (int index = 0, count = Count; index < count; index++)
                {
                    ItemRecord item = this[index];
                    
                    // Update price
                    this[index].Price = item.GetSellingPrice(markerRecord, 1);

                    // Ownership is read before the move. Trader items go to the player's caravan,
                    // and every other item comes from it.
                    if (item.OwnerAgent == Trader)
                    {
                        Trader.Inventory.RemoveItem(item, false);
                        Player.Record.CaravanRecord.Inventory.AddItem(item, true, false);
                    }
                    else
                    {
                        Player.Record.CaravanRecord.Inventory.RemoveItem(item, false);
                        Trader.Inventory.AddItem(item, true, false);
                    }
                }
            }

            return tradeError;
        }

        /// <summary>
        /// Checks whether the transaction can be accepted
        /// </summary>
        /// <returns>TradeError with the reason why the transaction can't be accepted. TradeError.None if the transaction is ok</returns>
        public TradeError CanAccept(int discountPercentage = 0)
        {
            // Assume no errors
            TradeError tradeError = TradeError.None;

            // Calculate the trading price
            int price = GetValue(discountPercentage);

            // Does the player have enough credits
            if (price < 0 && Player.Record.Credits < Mathf.Abs(price))
            {
                tradeError |= TradeError.NotEnoughCredits;
            }

            // Does the member have enough credits?
            if (price > 0 && Trader.Credits < Mathf.Abs(price))
            {
                tradeError |= TradeError.TraderNotEnoughCredits;
            }

            return tradeError;
        }

        /// <summary>
        /// Returns how many items in the cart the player is selling
        /// </summary>
        public int GetSellItemCount()
        {
            int count = 0;
            for (int index = 0, itemCount = Count; index < itemCount; index++)
            {
                // Any item not owned by the trader counts as the player's.
                if (this[index].OwnerAgent != Trader)
                {
                    ++count;
                }
            }
            
            return count;
        }
        
        /// <summary>
        /// Returns how many items in the cart the player is buying
        /// </summary>
        public int GetBuyItemCount()
        {
            int count = 0;
            for (int index = 0, itemCount = Count; index < itemCount; index++)
            {
                if (this[index].OwnerAgent == Trader)
                {
                    ++count;
                }
            }
            
            return count;
        }

        /// <summary>
        /// Get the total value of what the player is selling
        /// </summary>
        public int GetSellValue()
        {
            // Get the trader's merchant record
            MerchantProfessionRecord merchantRecord = Trader.GetBehaviourRecord<MerchantProfessionRecord>();

            // Get the markers
            MarkerRecord markerRecord = Trader.CurrentEncounterRecord as MarkerRecord ?? merchantRecord.HomeMarker;

            // Add up all the prices of ours
            int price = 0;
            for (int index = 0, count = Count; index < count; index++)
            {
                ItemRecord item = this[index];
                if (item.OwnerAgent != Trader)
                {
                    // Each item is priced for its whole stack and rounded on its own, so the total
                    // is a sum of rounded prices.
                    price += Mathf.RoundToInt(item.GetSellingPrice(markerRecord, item.Count));
                }
            }

            return price;
        }

        /// <summary>
        /// Get the total value of what the player is buying
        /// </summary>
        public int GetBuyValue()
        {
            // Get the trader's merchant record
            MerchantProfessionRecord merchantRecord = Trader.GetBehaviourRecord<MerchantProfessionRecord>();

            // Get the markers
            MarkerRecord markerRecord = Trader.CurrentEncounterRecord as MarkerRecord ?? merchantRecord.HomeMarker;

            // Add up all the prices of theirs
            int price = 0;
            for (int index = 0, count = Count; index < count; index++)
            {
                ItemRecord item = this[index];
                if (item.OwnerAgent == Trader)
                {
                    // Buy values are subtracted, so this total is zero or negative: the player's
                    // debt.
                    price -= Mathf.RoundToInt(item.GetSellingPrice(markerRecord, item.Count));
                }
            }

            return price;
        }

        /// <summary>
        /// Add an item to the cart. The item is untouched by the trader/player at this point
        /// </summary>
        /// <param name="item">The item to add to the cart</param>
        public override bool AddItem(ItemRecord item, bool removeFromOwner = true, bool notify = false)
        {
            // The item stays in its owner's inventory until Accept. A duplicate is rejected and
            // returns false.
            if (!items.Contains(item))
            {
                items.Add(item);
                OnItemAdded(item);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Removes the specified item from the cart.
        /// </summary>
        public override bool RemoveItem(ItemRecord item, bool notify = false)
        {
            if (items.Contains(item))
            {
                items.Remove(item);

                OnItemRemoved(item);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the total trading value of this cart. Negative values are debt, positive are credits
        /// </summary>
        public override int GetValue()
        {
            // Sell total plus buy total. Example: sell 50 and buy 80 give 50 + (-80) = -30, so the
            // player owes 30.
            return GetSellValue() + GetBuyValue();
        }

        /// <summary>
        /// Get the total trading value of this cat, with the specific discount taken into account
        /// </summary>
        /// <param name="discountPercentage">The discount to calculate</param>
        public int GetValue(int discountPercentage)
        {
            float value = 0.0f;
            
            // Discounted price, we discount the selling price, and increase the buying price
            if (discountPercentage > 0)
            {
                // Example at 10: sell 100 and buy -200 give 100*1.1 + (-200)*0.9 = -70.
                float discountFactor = discountPercentage / 100f;

                value = GetSellValue() * (1.0f + discountFactor) + GetBuyValue() * (1.0f - discountFactor);
            }
                // Non discounted price, we discount the buying price, and increase the selling price
            else
            {
                // Zero gives a factor of 0, which is the same as GetValue(). Example at -10: the
                // factor is 0.1, so sell 100 and buy -200 give 90 + (-220) = -130.
                float discountFactor = -discountPercentage / 100f;

                value = GetSellValue() * (1.0f - discountFactor) + GetBuyValue() * (1.0f + discountFactor);
            }

            return Mathf.RoundToInt(value);
        }

        /// <see cref="IPoolObject.OnReturnedToPool"/>
        public void OnReturnedToPool()
        {
            // Drops the references so a pooled cart holds no trader or player until it is reused.
            Trader = null;
            Player = null;
        }
    }
}
