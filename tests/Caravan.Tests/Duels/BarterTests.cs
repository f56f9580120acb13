using Caravan.Agent;
using Caravan.Duel;
using Caravan.Host;
using Caravan.ItemSystem;
using Caravan.Trading;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Duels
{
    /// <summary>
    /// Job E2: the trading window's Barter button haggles over the shopping cart in a dice duel, and the trade is
    /// accepted at the discount the result gives; the discount and acceptance rules it rests on.
    /// </summary>
    public class BarterTests : DuelTest
    {
        [Fact]
        public void E2_BarterACartDownToADiscount()
        {
            // Barter stats so high that the round goes to the hero by far
            Avatar.Attributes.aggressive.BaseValue = 50;
            Avatar.Attributes.rational.BaseValue = 50;
            Avatar.Attributes.emotional.BaseValue = 50;
            Run("trade Market");
            Run("cart add t1");
            ShoppingCart cart = EconomyCommands.Cart;
            ItemRecord item = cart[0];
            int credits = Player.Credits;

            Run("barter");
            Assert.Null(EconomyCommands.Cart);
            Run("pick 1");
            PlayOut();

            DuelResult result = DuelCommands.Result;
            Assert.Equal(1, result.Duel.CurrentRoundNumber);
            Assert.Equal(Combatant.Player, result.Winner);
            Assert.Equal(50, Barter.GetDiscount(result.FinalResult));
            int price = cart.GetValue(50);
            Assert.Equal(Mathf.RoundToInt(cart.GetBuyValue() * 0.5f), price);

            Run("reward");

            Assert.Equal(credits + price, Player.Credits);
            Assert.True(Player.CaravanRecord.Inventory.Contains(item));
        }

        [Fact]
        public void TheDiscountIsOnePercentPerPointUpToFiftyEitherWay()
        {
            Assert.Equal(12, Barter.GetDiscount(12));
            Assert.Equal(50, Barter.GetDiscount(80));
            Assert.Equal(-50, Barter.GetDiscount(-80));

            ShoppingCart cart = CartWithTheMerchantsItem(out _);
            int value = cart.GetValue();
            Assert.True(value < 0);
            Assert.Equal(Mathf.RoundToInt(value * 0.8f), cart.GetValue(20));
            Assert.Equal(Mathf.RoundToInt(value * 1.2f), cart.GetValue(-20));
        }

        [Fact]
        public void AcceptingWithoutEnoughCreditsMovesNothing()
        {
            HeroRecord merchant;
            ShoppingCart cart = CartWithTheMerchantsItem(out merchant);
            ItemRecord item = cart[0];
            Player.TryRemoveCredits(Player.Credits);

            Assert.Equal(BarterError.NotEnoughCredits, Barter.AcceptShoppingCart(cart, 10));
            Assert.Equal(0, Player.Credits);
            Assert.True(merchant.Inventory.Contains(item));

            // The trader pays for what the player sells
            Player.AddCredits(-cart.GetValue(10));
            Assert.Equal(BarterError.OK, Barter.AcceptShoppingCart(cart, 10));
            ShoppingCart sale = new ShoppingCart(merchant, LocalPlayer.Instance);
            sale.AddItem(item);
            merchant.TryRemoveCredits(merchant.Credits);
            Assert.Equal(BarterError.TraderNotEnoughCredits, Barter.AcceptShoppingCart(sale, 0));
            Assert.True(Player.CaravanRecord.Inventory.Contains(item));
        }

        private static ShoppingCart CartWithTheMerchantsItem(out HeroRecord merchant)
        {
            merchant = (HeroRecord)AgentUtility.CreateOrLoadAgentRecord(Resources.Load<AgentSettings>("Economy/Agents/Merchant"));
            ShoppingCart cart = new ShoppingCart(merchant, LocalPlayer.Instance);
            System.Collections.Generic.List<ItemRecord> items = new System.Collections.Generic.List<ItemRecord>();
            merchant.Inventory.GetItems(ref items);
            cart.AddItem(items[0]);
            return cart;
        }
    }
}
