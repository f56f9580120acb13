using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.Agent;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.ItemSystem;
using Caravan.UI.Dialogs;
using UnityEngine;
using Xunit;
using GameHost = Caravan.Host.Host;
using EconomyCommands = Caravan.Host.EconomyCommands;

namespace Caravan.Tests.Economy
{
    /// <summary>
    /// Jobs C1-C5: trade, merchants' restock, guild, auxiliary trader and the caravan inventory, run through the host's
    /// commands at the start marker (Petra: a market, a guild and an auxiliary trader) as a player types them.
    /// </summary>
    public class EconomyTests : EngineTest
    {
        // Petra's prices from the data: base price times the rarity multiplier of the good's type there
        // (food common 0.9, raw materials, weapons and water normal 1, spices abundant 0.5, luxury rare 1.6);
        // a waterskin is priced per water (5)
        private static readonly Dictionary<string, int> PetraPrices = new Dictionary<string, int>
        {
            { "item-dates", 9 }, { "item-copper", 20 }, { "item-dagger", 40 }, { "item-incense", 30 }, { "item-silk", 160 }, { "item-waterskin", 20 }
        };

        private readonly StringWriter output = new StringWriter();

        public EconomyTests()
        {
            GameHost.Output = output;
            GameHost.Boot(ResourcesPath(), dataPath);
            Run("new 0 Ali Hakim");
        }

        public override void Dispose()
        {
            GameHost.Output = Console.Out;
            base.Dispose();
        }

        private static string ResourcesPath([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "..", "src", "Resources"));
        }

        private string Run(string line)
        {
            output.GetStringBuilder().Clear();
            GameHost.Execute(line);
            Frames(1);
            return output.ToString();
        }

        private static PlayerRecord Player
        {
            get { return LocalPlayer.Instance.Record; }
        }

        private static CaravanRecord Caravan
        {
            get { return Player.CaravanRecord; }
        }

        private static HeroRecord Agent(string name)
        {
            return (HeroRecord)Player.WorldRecord.Agents.FindAll(a => a.AgentName == name)[0];
        }

        private static List<ItemRecord> Items(ItemArray items, string itemId)
        {
            return items.Items.FindAll(i => i.Item.Id == itemId);
        }

        [Fact]
        public void C1_BuyAndSellAtTheMarketMoveCreditsAndItemsAsTheMarkersPricesSay()
        {
            Run("trade market");
            HeroRecord omar = Agent("Omar");
            Assert.Same(omar, EconomyCommands.Cart.Trader);
            ItemRecord bought = omar.Inventory[0];
            int price = PetraPrices[bought.Item.Id];
            ItemRecord sold = Items(Caravan.Inventory, "item-waterskin")[0];

            Run("cart add t1");
            Run("cart add c1");
            Assert.Equal(20 - price, EconomyCommands.Cart.GetValue());
            Run("cart remove k2");
            Assert.Equal(-price, EconomyCommands.Cart.GetValue());
            Run("cart add c1");
            Run("accept");

            Assert.Null(EconomyCommands.Cart);
            Assert.Equal(500 - price + 20, Player.Credits);
            Assert.Equal(400 + price - 20, omar.Credits);
            Assert.True(Caravan.Inventory.Contains(bought));
            Assert.Same(Caravan, bought.OwnerCaravan);
            Assert.True(omar.Inventory.Contains(sold));
            Assert.Same(omar, sold.OwnerAgent);
            Assert.False(Caravan.Inventory.Contains(sold));
        }

        [Fact]
        public void C1_ATradeNobodyCanPayMovesNothing_AndAnEmptyCartCannotBeAccepted()
        {
            HeroRecord omar = Agent("Omar");
            int items = Caravan.Inventory.Count;

            Run("trade market");
            Assert.Contains("Accept is disabled", Run("accept"));

            // The player is short of credits
            Player.TryRemoveCredits(Player.Credits);
            Run("cart add t1");
            Assert.Contains("You do not have enough credits", Run("accept"));
            Assert.Equal(0, Player.Credits);
            Assert.Equal(400, omar.Credits);
            Assert.Equal(items, Caravan.Inventory.Count);
            Assert.NotNull(EconomyCommands.Cart);

            // The trader is short of credits
            Run("cart remove k1");
            omar.TryRemoveCredits(390);
            Run("cart add c1");
            Assert.Equal(Trading.TradeError.TraderNotEnoughCredits, EconomyCommands.Cart.CanAccept());
            Assert.Contains("does not have enough credits", Run("accept"));
            Assert.Equal(0, Player.Credits);
            Assert.Equal(10, omar.Credits);
            Assert.Equal(items, Caravan.Inventory.Count);
        }

        [Fact]
        public void C2_TheMerchantRestocksOnEachTimeCycle_AndKeepsItsHomeMarkerThroughASave()
        {
            HeroRecord omar = Agent("Omar");
            Run("trade market");
            Run("cart add t1");
            Run("accept");
            Assert.NotEqual(400, omar.Credits);
            Assert.Equal(5, omar.Inventory.Count);

            GameTimeManager.Instance.FireTimeCycleEvent();

            Assert.Equal(400, omar.Credits);
            Assert.Equal(6, omar.Inventory.Count);
            Run("save");
            Run("load 0");
            MerchantProfessionRecord merchant = Agent("Omar").GetBehaviourRecord<MerchantProfessionRecord>();
            Assert.Same(GameSettings.StartMarker, merchant.HomeMarker.MarkerSettings);
        }

        [Fact]
        public void C3_TheGuildHiresAHeroSellsAnAuxiliaryAndTrainsAHero()
        {
            HeroRecord avatar = Caravan.GetAvatar();
            Run("trade guild Zaid");

            Assert.Contains("Tariq joins the caravan", Run("hire 1"));
            Assert.Equal(2, Caravan.GetHeroes((HeroProfessionType)~0).Count);
            Assert.Equal(380, Player.Credits);

            Assert.Contains("Porter joins Ali's group", Run("buy porter"));
            Assert.Equal(1, avatar.GetSubCaravan().NumberOfAgents);
            Assert.Equal(300, Player.Credits);

            Assert.Contains("not on the guild's training list", Run("train Ali"));
            avatar.AddExperience(GameSettings.GetNeededXP(avatar.Rank), false);
            Run("train Ali");
            Assert.Equal(2, avatar.Rank);
            Assert.Equal(200, Player.Credits);
        }

        [Fact]
        public void C3_HiringWithoutTheCreditsOrIntoAFullCaravanAddsNobody()
        {
            Run("trade guild Zaid");
            Player.TryRemoveCredits(400);
            Assert.Contains(Localizer.Get("GameMessage.Text.NotEnoughCreditsForHero"), Run("hire 1"));

            Player.AddCredits(10000);
            for (int i = Caravan.GetHeroes((HeroProfessionType)~0).Count; i < 7; i++)
            {
                SubCaravanRecord subCaravan;
                Caravan.AddHero((HeroRecord)Resources.Load<AgentSettings>("Economy/Agents/Mercenary").CreateRecord(), out subCaravan);
            }
            HeroRecord tariq = Agent("Zaid").GetBehaviourRecord<TrainerProfessionRecord>().GetHeroes()[0];

            Assert.Contains(Localizer.Get("GameMessage.Text.CaravanIsFull"), Run("hire 1"));
            Assert.Equal(10100, Player.Credits);
            Assert.Null(Player.WorldRecord.Agents.GetByGUID(tariq.Guid));
            Assert.Contains(tariq, Agent("Zaid").GetBehaviourRecord<TrainerProfessionRecord>().GetHeroes());
        }

        [Fact]
        public void C4_TheAuxiliaryTraderSellsIntoTheFirstSubCaravanWithAFreeSlot()
        {
            HeroRecord rami = Agent("Rami");
            Run("trade auxtrader");
            ItemRecord porter = Items(rami.Inventory, "item-porter")[0];
            AgentRecord porterRecord = porter.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;

            Run("buy porter");

            Assert.Same(Caravan.GetAvatar().GetSubCaravan(), porterRecord.GetSubCaravan());
            Assert.Same(porterRecord, Player.WorldRecord.Agents.GetByGUID(porterRecord.Guid));
            Assert.False(rami.Inventory.Contains(porter));
            Assert.Equal(420, Player.Credits);

            // The avatar's only slot is taken: the camel stays with the trader
            int count = rami.Inventory.Count;
            Assert.Contains(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"), Run("buy camel"));
            Assert.Equal(count, rami.Inventory.Count);
            Assert.Equal(420, Player.Credits);
        }

        [Fact]
        public void C5_TheInventoryFiltersDestroysKeepsQuestItemsAndAnOverloadStopsTheMovingCaravan()
        {
            Assert.Contains("2 waterskins with 10/10 water", Run("inventory water"));
            Item dates = Resources.Load<Item>("Economy/Items/Dates");
            Caravan.Inventory.AddItem(dates.CreateItemRecord(overrideAttributes: new ItemAttributes { questItem = true }));
            string quest = Run("inventory quest");
            Assert.Contains("Dates", quest);
            Assert.DoesNotContain("Waterskin", quest);
            Assert.DoesNotContain("Dates", Run("inventory food"));

            Assert.Contains(Localizer.Get("MessageBox.Text.CannotDestroyItem"), Run("destroy dates"));
            Assert.Single(Items(Caravan.Inventory, "item-dates"));
            ItemRecord waterskin = Items(Caravan.Inventory, "item-waterskin")[0];
            Run("destroy waterskin");
            Assert.False(Caravan.Inventory.Contains(waterskin));
            Assert.Null(waterskin.OwnerCaravan);

            // Over the load while travelling: the caravan stops and says why
            Run("travel Bosra");
            Frames(120);
            Assert.Equal(CaravanMovementState.Wandering, Caravan.MovementState);
            for (int i = Caravan.Inventory.GetItemCount(false); i <= Caravan.GetMaxInventorySlots(); i++)
            {
                Caravan.Inventory.AddItem(dates);
            }
            Frames(1);
            Assert.Equal(CaravanMovementState.Stopped, Caravan.MovementState);
            Assert.False(MonoBehaviourSingleton<UIMessageBox>.Instance.IsHiding);
        }
    }
}
