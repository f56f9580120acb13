using System;
using System.Collections.Generic;
using System.Globalization;
using Caravan.Agent;
using Caravan.Duel;
using Caravan.Encounter;
using Caravan.Extensions;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;
using Caravan.Trading;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// Economy (jobs C1-C5): the interactable points of the encounter and the screens they open (InteractablePoint.TryInteraction
    /// by InteractablePointType): the trading window (UITradingWindow), the guild (UIGuildWindow), the auxiliary trader
    /// (UIAuxiliaryTraderWindow), and the caravan inventory (UICaravanInventory, UIInventory). The screens are scene content
    /// and are not built: each command calls what the screen's handler calls on the game logic and prints what changed.
    /// </summary>
    public static class EconomyCommands
    {
        // UITradingWindow.shoppingCart while the window is shown
        private static ShoppingCart cart;

        // UIGuildWindow.CurrentTrainer while the guild is shown
        private static HeroRecord trainer;

        // UIAuxiliaryTraderWindow.CurrentTrader while it is shown
        private static HeroRecord auxiliaryTrader;

        /// <summary>
        /// The shopping cart of the shown trading window (UITradingWindow.ShoppingCart), or null.
        /// </summary>
        public static ShoppingCart Cart
        {
            get { return cart; }
        }

        public static void Register()
        {
            cart = null;
            trainer = null;
            auxiliaryTrader = null;

            Host.Register("points", "points - the interactable points where the caravan stands and who is there", Points);
            Host.Register("trade", "trade <point> [agent] - interacts with a point (number or name): trading window, guild or auxiliary trader", Trade);
            Host.Register("cart", "cart [add <item> [count] | remove <item> [count]] - the trading window: shows it, puts items in the cart or takes them out (t#, c#, k# or a name)", CartCommand);
            Host.Register("accept", "accept - the trading window's Accept button", Accept);
            Host.Register("back", "back - closes the trading window, the guild or the auxiliary trader", Back);
            Host.Register("hire", "hire <hero> - the guild: hires a hero (number or name)", Hire);
            Host.Register("buy", "buy <auxiliary|animal> - the guild or the auxiliary trader: buys an auxiliary or a pack animal (number or name)", Buy);
            Host.Register("train", "train <hero> - the guild: trains a hero of the caravan to the next rank (number or name)", Train);
            Host.Register("inventory", "inventory [all|water|food|raw|weapons|spices|luxury|artifacts|quest] - the caravan inventory, filtered by type", Inventory);
            Host.Register("move", "move <item> - drops an item (an equipped artifact) on the caravan inventory", Move);
            Host.Register("destroy", "destroy <item> - drops an item of the caravan inventory on the recycle bin and answers Yes", Destroy);
        }

        /// <summary>
        /// The trading window hides (its Back button, or Barter handing the cart to the duel).
        /// </summary>
        public static void HideTradingWindow()
        {
            cart = null;
        }

        #region Interactable points

        // HUD: the indicators of the interactable points (UIInteractablePointIndicator) of the active encounter
        private static void Points(string[] args)
        {
            List<InteractablePoint> points = GetPoints();
            if (points == null)
            {
                return;
            }

            if (points.Count == 0)
            {
                Host.Print("Nobody to meet here.");
                return;
            }

            for (int i = 0; i < points.Count; i++)
            {
                InteractablePoint point = points[i];
                List<string> agents = new List<string>();
                foreach (AgentRecord agent in point.AgentRecords)
                {
                    agents.Add(agent.GetLocalizedAgentName());
                }
                Host.Print(string.Format("  {0}. {1} ({2}): {3}", i + 1, point.name,
                    Localizer.Get(InteractablePointSettings.GetInteractablePointTypeLocaId(point.InteractablePointSettings.Type)),
                    agents.Count > 0 ? string.Join(", ", agents) : "-"));
            }
        }

        // InteractablePoint.OnClick / the indicator's agent button -> InteractablePoint.TryInteraction(agent), which by the
        // point's InteractablePointType shows UITradingWindow.Show(hero, LocalPlayer.Instance), UIAuxiliaryTraderWindow.Show(hero)
        // or UIGuildWindow.Show(hero)
        private static void Trade(string[] args)
        {
            List<InteractablePoint> points = GetPoints();
            if (points == null)
            {
                return;
            }

            InteractablePoint point = Find(points, args[0], p => p.name);
            if (!point)
            {
                Host.Print("No point '" + args[0] + "' here. Type 'points'.");
                return;
            }

            // TryInteraction: only with an agent of the point, while the encounter is active
            AgentRecord agent = args.Length > 1 ? Find(point.AgentRecords, args[1], a => a.GetLocalizedAgentName()) : (point.AgentRecords.Count > 0 ? point.AgentRecords[0] : null);
            AbstractEncounter encounter = point.GetComponentInParent<AbstractEncounter>();
            HeroRecord hero = agent as HeroRecord;
            if (!point.IsInteractable || !encounter || !encounter.IsActive || !hero)
            {
                Host.Print("Nobody to trade with there.");
                return;
            }

            cart = null;
            trainer = null;
            auxiliaryTrader = null;

            switch (point.InteractablePointSettings.Type)
            {
                case InteractablePointType.TradeGoods:
                case InteractablePointType.TradeEquipment:
                case InteractablePointType.TradeBlessings:
                    // UITradingWindow.Show(HeroRecord, IPlayer)
                    cart = new ShoppingCart(hero, LocalPlayer.Instance);
                    TravelLog.LogEvent("Trade Started");
                    PrintTradingWindow();
                    break;
                case InteractablePointType.TradeHelperAndPackAnimals:
                    // UIAuxiliaryTraderWindow.Show(HeroRecord)
                    auxiliaryTrader = hero;
                    PrintAuxiliaryTrader();
                    break;
                case InteractablePointType.TrainHeros:
                    // UIGuildWindow.Show(HeroRecord)
                    trainer = hero;
                    PrintGuild();
                    break;
                default:
                    Host.Print("Nothing to trade there.");
                    break;
            }
        }

        // UITradingWindow / UIGuildWindow / UIAuxiliaryTraderWindow: the Back button
        private static void Back(string[] args)
        {
            if (cart != null)
            {
                // UITradingWindow.HandleBackButtonClickEvent
                TravelLog.LogEvent("Trade Canceled");
            }
            else if (!trainer && !auxiliaryTrader)
            {
                Host.Print("No trading screen is open.");
                return;
            }

            cart = null;
            trainer = null;
            auxiliaryTrader = null;
            Host.Print("Closed.");
        }

        #endregion

        #region Trading window

        private static void CartCommand(string[] args)
        {
            if (cart == null)
            {
                Host.Print("The trading window is not open: 'trade <point>' at a merchant.");
                return;
            }

            if (args.Length == 0)
            {
                PrintTradingWindow();
                return;
            }

            int count = args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 1;
            switch (args[0].ToLowerInvariant())
            {
                case "add":
                    AddToCart(args[1], count);
                    break;
                case "remove":
                    RemoveFromCart(args[1], count);
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        // A double click in the trader's or the player's pane -> UITradingWindow.HandleShoppingCartItemContainerItemDroppedEvent
        private static void AddToCart(string name, int count)
        {
            List<ItemRecord> traderItems = GetTraderPane();
            List<ItemRecord> playerItems = GetPlayerPane();
            List<ItemRecord> items;
            if (name.Length > 1 && char.IsDigit(name[1]) && (name[0] == 't' || name[0] == 'T'))
            {
                items = Pick(traderItems, name.Substring(1));
            }
            else if (name.Length > 1 && char.IsDigit(name[1]) && (name[0] == 'c' || name[0] == 'C'))
            {
                items = Pick(playerItems, name.Substring(1));
            }
            else
            {
                List<ItemRecord> fromTrader = FindAll(traderItems, name);
                List<ItemRecord> fromPlayer = FindAll(playerItems, name);
                if (fromTrader.Count > 0 && fromPlayer.Count > 0)
                {
                    Host.Print("Both you and the trader have '" + name + "': name it by t# (buy) or c# (sell). Type 'cart'.");
                    return;
                }
                items = fromTrader.Count > 0 ? fromTrader : fromPlayer;
            }

            if (items.Count == 0)
            {
                Host.Print("No item '" + name + "' in the panes. Type 'cart'.");
                return;
            }

            int added = 0;
            for (int i = 0; i < items.Count && added < count; i++)
            {
                ItemRecord itemRecord = items[i];
                if (itemRecord.CanBeSold && !cart.Contains(itemRecord))
                {
                    cart.AddItem(itemRecord);
                    added++;
                }
            }

            if (added == 0)
            {
                Host.Print("'" + ItemName(items[0]) + "' cannot be sold.");
                return;
            }
            PrintCart();
        }

        // A double click in the cart pane -> UITradingWindow.HandleTraderItemContainerItemDroppedEvent
        private static void RemoveFromCart(string name, int count)
        {
            List<ItemRecord> items = name.Length > 1 && char.IsDigit(name[1]) && (name[0] == 'k' || name[0] == 'K')
                ? Pick(cart.Items, name.Substring(1))
                : FindAll(cart.Items, name);
            if (items.Count == 0)
            {
                Host.Print("No item '" + name + "' in the cart.");
                return;
            }

            for (int i = 0; i < items.Count && i < count; i++)
            {
                if (cart.Contains(items[i]))
                {
                    cart.RemoveItem(items[i]);
                }
            }
            PrintCart();
        }

        // UITradingWindow.HandleAcceptButtonClickEvent
        private static void Accept(string[] args)
        {
            if (cart == null)
            {
                Host.Print("The trading window is not open.");
                return;
            }

            // UITradingWindow.UpdateButtons: Accept is disabled while the cart is empty
            if (cart.IsEmpty)
            {
                Host.Print("The cart is empty: Accept is disabled.");
                return;
            }

            PlayerRecord player = LocalPlayer.Instance.Record;
            HeroRecord trader = cart.Trader;
            int credits = player.Credits;
            int traderCredits = trader.Credits;
            int bought = cart.GetBuyItemCount();
            int sold = cart.GetSellItemCount();

            BarterError error = Barter.AcceptShoppingCart(cart);
            if (error != BarterError.OK)
            {
                Host.Print(error == BarterError.NotEnoughCredits
                    ? "You do not have enough credits for this trade."
                    : trader.GetLocalizedAgentName() + " does not have enough credits for this trade (try 'barter').");
                return;
            }

            // Hide()
            cart = null;
            CaravanRecord caravan = player.CaravanRecord;
            Host.Print(string.Format("Trade done: bought {0}, sold {1}. Credits {2} -> {3}; {4}'s credits {5} -> {6}. Load {7}/{8}{9}.",
                bought, sold, credits.ToCredits(), player.Credits.ToCredits(), trader.GetLocalizedAgentName(),
                traderCredits.ToCredits(), trader.Credits.ToCredits(), caravan.Inventory.GetItemCount(false),
                caravan.GetMaxInventorySlots(), caravan.IsOverloaded() ? " (overloaded: the caravan cannot travel)" : ""));
        }

        private static void PrintTradingWindow()
        {
            HeroRecord trader = cart.Trader;
            MarkerRecord marker = GetMarker(trader);

            // UITradingWindow.UpdateTraderData / UpdateSupplyAndDemand
            Host.Print(string.Format("{0}, rank {1}, {2}. Trading window at {3}:", trader.GetLocalizedAgentName(), trader.Rank,
                trader.Credits.ToCredits(), marker ? Localizer.Get(marker.EncounterSettings.Name) : "-"));
            List<string> supply = new List<string>();
            foreach (TradingGoodType type in Enum.GetValues(typeof(TradingGoodType)))
            {
                supply.Add(Localizer.Get(TradingGood.GetTradingGoodTypeLocaId(type)) + " " + marker.GetTradingGoodRarity(type));
            }
            Host.Print("  Supply: " + string.Join(", ", supply));
            PrintItems("  Trader:", "t", GetTraderPane(), marker);

            // UITradingWindow.UpdatePlayerData
            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            List<ItemRecord> playerItems = GetPlayerPane();
            Host.Print(string.Format("  You: {0}, load {1}/{2}", LocalPlayer.Instance.Record.Credits.ToCredits(),
                new ItemArray(playerItems).GetItemCount() + cart.GetBuyItemCount(), caravan.GetMaxInventorySlots()));
            PrintItems("  Caravan:", "c", playerItems, marker);
            PrintCart();
        }

        // UITradingWindow.UpdateShoppingCartData
        private static void PrintCart()
        {
            MarkerRecord marker = GetMarker(cart.Trader);
            List<string> lines = new List<string>();
            for (int i = 0; i < cart.Count; i++)
            {
                ItemRecord item = cart[i];
                lines.Add(string.Format("k{0} {1} {2} {3}", i + 1, item.OwnerAgent == cart.Trader ? "buy" : "sell", ItemName(item),
                    Mathf.RoundToInt(item.GetSellingPrice(marker, item.Count)).ToCredits()));
            }
            int value = cart.GetValue();
            Host.Print("  Cart: " + (lines.Count > 0 ? string.Join(", ", lines) : "empty") + ". "
                + Localizer.Get(value < 0 ? "TraderWindow.Headline.ShoppingCart.Pay" : (value > 0 ? "TraderWindow.Headline.ShoppingCart.Receive" : "TraderWindow.Headline.ShoppingcartValue"))
                + " " + Mathf.Abs(value).ToCredits());
        }

        // UITradingWindow.UpdateTraderData: the trader's items that are not in the cart
        private static List<ItemRecord> GetTraderPane()
        {
            List<ItemRecord> items = new List<ItemRecord>();
            cart.Trader.Inventory.GetItems(ref items);
            items.RemoveAll(cart.Contains);
            return items;
        }

        // UITradingWindow.UpdatePlayerData: the caravan's items that are not in the cart
        private static List<ItemRecord> GetPlayerPane()
        {
            List<ItemRecord> items = new List<ItemRecord>();
            LocalPlayer.Instance.Record.CaravanRecord.Inventory.GetItems(ref items);
            items.RemoveAll(cart.Contains);
            return items;
        }

        // The window prices at the trader's marker, or at the merchant's home marker
        private static MarkerRecord GetMarker(HeroRecord trader)
        {
            MerchantProfessionRecord merchantProfessionRecord = trader.GetBehaviourRecord<MerchantProfessionRecord>();
            return trader.CurrentEncounterRecord as MarkerRecord ?? merchantProfessionRecord.HomeMarker;
        }

        #endregion

        #region Guild and auxiliary trader

        // UIGuildWindow.UpdateData: the three tabs
        private static void PrintGuild()
        {
            TrainerProfessionRecord guildManagerRecord = trainer.GetBehaviourRecord<TrainerProfessionRecord>();
            Host.Print(trainer.GetLocalizedAgentName() + "'s guild. You have " + LocalPlayer.Instance.Record.Credits.ToCredits() + ".");

            List<string> lines = new List<string>();
            List<HeroRecord> heroes = guildManagerRecord.GetHeroes();
            for (int i = 0; i < heroes.Count; i++)
            {
                lines.Add(string.Format("{0}. {1} ({2}, rank {3}) {4}", i + 1, heroes[i].GetLocalizedAgentName(),
                    heroes[i].GetLocalizedAgentClass(), heroes[i].Rank, guildManagerRecord.GetHeroCosts(heroes[i]).ToCredits()));
            }
            Host.Print("  Hire: " + (lines.Count > 0 ? string.Join(", ", lines) : "-"));

            PrintAgents("  Auxiliaries:", GetBuyableAgents(guildManagerRecord.GetAgents()), guildManagerRecord.GetAgentCosts);

            TrainerProfession guildManager = trainer.Settings.GetBehaviour<TrainerProfession>();
            lines.Clear();
            heroes = GetTrainableHeroes();
            for (int i = 0; i < heroes.Count; i++)
            {
                lines.Add(string.Format("{0}. {1} (rank {2}) {3}", i + 1, heroes[i].GetLocalizedAgentName(), heroes[i].Rank,
                    guildManager.GetTrainingCosts(heroes[i].ProfessionType, heroes[i].Rank + 1).ToCredits()));
            }
            Host.Print("  Train (up to rank " + guildManager.MaxTrainableRank + "): " + (lines.Count > 0 ? string.Join(", ", lines) : "-"));
        }

        // UIAuxiliaryTraderWindow.UpdateData
        private static void PrintAuxiliaryTrader()
        {
            Host.Print(auxiliaryTrader.GetLocalizedAgentName() + " sells helpers and pack animals. You have "
                + LocalPlayer.Instance.Record.Credits.ToCredits() + ".");
            PrintAgents("  For sale:", GetBuyableAgents(auxiliaryTrader.Inventory.Items), item => Mathf.RoundToInt(item.Price));
        }

        // UIGuildWindow.HandleHeroHireClickEvent
        private static void Hire(string[] args)
        {
            if (!trainer)
            {
                Host.Print("The guild is not open: 'trade <point>' at a guild.");
                return;
            }

            TrainerProfessionRecord trainerRecord = trainer.GetBehaviourRecord<TrainerProfessionRecord>();
            HeroRecord heroRecord = Find(trainerRecord.GetHeroes(), args[0], h => h.GetLocalizedAgentName());
            if (!heroRecord)
            {
                Host.Print("No hero '" + args[0] + "' for hire here.");
                return;
            }

            PlayerRecord player = LocalPlayer.Instance.Record;
            int credits = player.Credits;
            int costs = trainerRecord.GetHeroCosts(heroRecord);
            if (player.Credits >= costs)
            {
                player.AddAgent(heroRecord);
                SubCaravanRecord subCaravanRecord;
                CaravanError error = player.CaravanRecord.AddHero(heroRecord, out subCaravanRecord);
                switch (error)
                {
                    case CaravanError.None:
                        player.TryRemoveCredits(costs);
                        trainerRecord.RemoveHireableHero(heroRecord);
                        Host.Print(heroRecord.GetLocalizedAgentName() + " joins the caravan. Credits " + credits.ToCredits() + " -> "
                            + player.Credits.ToCredits() + ".");
                        PrintGuild();
                        break;
                    case CaravanError.MaxNumberOfSubCaravansReached:
                        Host.Print(Localizer.Get("GameMessage.Text.CaravanIsFull"));
                        player.RemoveAgent(heroRecord);
                        break;
                    default:
                        Host.Print("The hero cannot join: " + error + ".");
                        player.RemoveAgent(heroRecord);
                        break;
                }
            }
            else
            {
                Host.Print(Localizer.Get("GameMessage.Text.NotEnoughCreditsForHero"));
            }
        }

        // UIGuildWindow.HandleHeroTrainClickEvent
        private static void Train(string[] args)
        {
            if (!trainer)
            {
                Host.Print("The guild is not open: 'trade <point>' at a guild.");
                return;
            }

            HeroRecord heroRecord = Find(GetTrainableHeroes(), args[0], h => h.GetLocalizedAgentName());
            if (!heroRecord)
            {
                Host.Print("'" + args[0] + "' is not on the guild's training list (it lists the heroes with the experience for the next rank).");
                return;
            }

            PlayerRecord player = LocalPlayer.Instance.Record;
            int credits = player.Credits;
            TrainerProfession guildManager = trainer.Settings.GetBehaviour<TrainerProfession>();
            int costs = guildManager.GetTrainingCosts(heroRecord.ProfessionType, heroRecord.Rank + 1);
            if (player.Credits >= costs)
            {
                if (heroRecord.CanLevelUp())
                {
                    if (heroRecord.LevelUp(true))
                    {
                        player.TryRemoveCredits(costs);
                        Host.Print(heroRecord.GetLocalizedAgentName() + " is trained to rank " + heroRecord.Rank + ". Credits "
                            + credits.ToCredits() + " -> " + player.Credits.ToCredits() + ".");
                    }
                }
                else
                {
                    Host.Print(Localizer.Get("GameMessage.Text.CantTrainHero"));
                }
            }
            else
            {
                Host.Print(Localizer.Get("GameMessage.Text.NotEnoughCreditsToTrainHero"));
            }
        }

        private static void Buy(string[] args)
        {
            if (trainer)
            {
                BuyFromGuild(args[0]);
            }
            else if (auxiliaryTrader)
            {
                BuyFromAuxiliaryTrader(args[0]);
            }
            else
            {
                Host.Print("Neither the guild nor an auxiliary trader is open: 'trade <point>'.");
            }
        }

        // UIGuildWindow.HandleAuxiliaryClickEvent
        private static void BuyFromGuild(string name)
        {
            ItemRecord itemRecord = Find(GetBuyableAgents(trainer.GetBehaviourRecord<TrainerProfessionRecord>().GetAgents()), name, ItemName);
            if (itemRecord == null)
            {
                Host.Print("No '" + name + "' for sale here.");
                return;
            }

            PlayerRecord player = LocalPlayer.Instance.Record;
            int credits = player.Credits;
            int price = Mathf.RoundToInt(itemRecord.Price);
            if (player.Credits >= price)
            {
                CaravanRecord caravan = player.CaravanRecord;
                SubCaravanRecord subCaravan = caravan.FindFirstSubCaravanWithFreeSlots();
                if (subCaravan)
                {
                    AgentRecord agentRecord = itemRecord.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;
                    if (trainer.Inventory.RemoveItem(itemRecord))
                    {
                        player.AddAgent(agentRecord);
                        CaravanError error = subCaravan.AddAgent(agentRecord);
                        switch (error)
                        {
                            case CaravanError.None:
                                player.TryRemoveCredits(price);
                                PrintBought(agentRecord, subCaravan, credits);
                                PrintGuild();
                                break;
                            default:
                                player.RemoveAgent(agentRecord);
                                trainer.Inventory.AddItem(itemRecord);
                                Host.Print("It cannot join: " + error + ".");
                                break;
                        }
                    }
                }
                else
                {
                    Host.Print(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"));
                }
            }
            else
            {
                Host.Print(Localizer.Get("GameMessage.Text.NotEnoughCredits"));
            }
        }

        // UIAuxiliaryTraderWindow.HandleHireButtonClickEvent
        private static void BuyFromAuxiliaryTrader(string name)
        {
            ItemRecord itemRecord = Find(GetBuyableAgents(auxiliaryTrader.Inventory.Items), name, ItemName);
            if (itemRecord == null)
            {
                Host.Print("No '" + name + "' for sale here.");
                return;
            }

            PlayerRecord player = LocalPlayer.Instance.Record;
            int credits = player.Credits;
            SubCaravanRecord subCaravanRecord = player.CaravanRecord.FindFirstSubCaravanWithFreeSlots(false);
            if (subCaravanRecord)
            {
                int price = Mathf.RoundToInt(itemRecord.Price);
                if (player.Credits >= price)
                {
                    AgentRecord auxiliaryRecord = itemRecord.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;
                    if (auxiliaryTrader.Inventory.RemoveItem(itemRecord))
                    {
                        player.AddAgent(auxiliaryRecord);
                        CaravanError error = subCaravanRecord.AddAgent(auxiliaryRecord);
                        if (error == CaravanError.None)
                        {
                            player.TryRemoveCredits(price);
                            PrintBought(auxiliaryRecord, subCaravanRecord, credits);
                        }
                        else
                        {
                            player.RemoveAgent(auxiliaryRecord);
                            auxiliaryTrader.Inventory.AddItem(itemRecord);
                            Host.Print("It cannot join: " + error + ".");
                        }
                        PrintAuxiliaryTrader();
                    }
                }
                else
                {
                    Host.Print(Localizer.Get("GameMessage.Text.NotEnoughCredits"));
                }
            }
            else
            {
                Host.Print(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"));
            }
        }

        private static void PrintBought(AgentRecord agentRecord, SubCaravanRecord subCaravan, int credits)
        {
            Host.Print(string.Format("{0} joins {1}'s group. Credits {2} -> {3}. Load capacity {4}.", agentRecord.GetLocalizedAgentName(),
                subCaravan.GetHero().GetLocalizedAgentName(), credits.ToCredits(), LocalPlayer.Instance.Record.Credits.ToCredits(),
                LocalPlayer.Instance.Record.CaravanRecord.GetMaxInventorySlots()));
        }

        private static void PrintAgents(string headline, List<ItemRecord> items, Func<ItemRecord, int> costs)
        {
            List<string> lines = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                lines.Add(string.Format("{0}. {1} {2}", i + 1, ItemName(items[i]), costs(items[i]).ToCredits()));
            }
            Host.Print(headline + " " + (lines.Count > 0 ? string.Join(", ", lines) : "-"));
        }

        // The list items of the guild and the auxiliary trader: the items that carry an agent
        private static List<ItemRecord> GetBuyableAgents(List<ItemRecord> items)
        {
            return items.FindAll(item => item.GetExtensionRecord<AgentExtensionRecord>() != null);
        }

        // UIGuildWindow.GetTrainableHeroes
        private static List<HeroRecord> GetTrainableHeroes()
        {
            TrainerProfession guildManager = trainer.Settings.GetBehaviour<TrainerProfession>();
            List<HeroRecord> heroes = LocalPlayer.Instance.Record.CaravanRecord.GetHeroes((HeroProfessionType)~0);
            return heroes.FindAll(heroRecord => guildManager.GetTrainingCosts(heroRecord.ProfessionType, heroRecord.Rank + 1) >= 0 && heroRecord.CanLevelUp());
        }

        #endregion

        #region Caravan inventory

        // UICaravanInventory.UpdateData -> UIInventory.UpdateData / UpdateInternal with the type filter's selection
        private static void Inventory(string[] args)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return;
            }

            string filter = args.Length > 0 ? args[0].ToLowerInvariant() : "all";
            int selection = Array.IndexOf(new[] { "all", "water", "food", "raw", "weapons", "spices", "luxury", "artifacts", "quest" }, filter);
            if (selection < 0)
            {
                throw new ArgumentException();
            }

            ItemType itemTypeToSortFor = (ItemType)(-1);
            TradingGoodType tradingGoodTypeToSortFor = (TradingGoodType)(-1);
            bool onlyQuestItems = false;
            if (selection >= 1 && selection <= 6)
            {
                itemTypeToSortFor = ItemType.TradingGood;
                tradingGoodTypeToSortFor = (TradingGoodType)(1 << (selection - 1));
            }
            else if (selection == 7)
            {
                itemTypeToSortFor = ItemType.Artifact;
            }
            else if (selection == 8)
            {
                onlyQuestItems = true;
            }

            List<ItemRecord> items = caravan.Inventory.FilterItems(itemTypeToSortFor, (int)tradingGoodTypeToSortFor, itemTypeToSortFor == (ItemType)(-1) ? true : onlyQuestItems);
            if (onlyQuestItems)
            {
                items.RemoveAll(item => !item.QuestItem);
            }

            int waterAmount, maxWaterAmount;
            caravan.Inventory.GetWaterAmount(out waterAmount, out maxWaterAmount);
            Host.Print(string.Format("Inventory ({0}): {1}/{2} slots{3}, {4} waterskins with {5}/{6} water.", filter,
                caravan.Inventory.GetItemCount(false), caravan.GetMaxInventorySlots(), caravan.IsOverloaded() ? " (overloaded)" : "",
                caravan.Inventory.GetNumberOfWaterskins(), waterAmount, maxWaterAmount));
            PrintItems(" ", "", items, caravan.CurrentEncounterRecord as MarkerRecord);
        }

        // UICaravanInventory.HandleItemDroppedEvent: an item dragged from elsewhere (a hero's artifact slot) onto the inventory
        private static void Move(string[] args)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return;
            }

            List<ItemRecord> equipped = new List<ItemRecord>();
            foreach (HeroRecord hero in caravan.GetHeroes((HeroProfessionType)~0))
            {
                if (hero.EquipmentSlot.ItemRecord != null)
                {
                    equipped.Add(hero.EquipmentSlot.ItemRecord);
                }
            }

            ItemRecord item = Find(equipped, args[0], ItemName);
            if (item == null)
            {
                Host.Print("No hero has '" + args[0] + "' equipped.");
                return;
            }

            if (item.ItemType == ItemType.Artifact && (bool)item.OwnerAgent)
            {
                HeroRecord hero = item.OwnerAgent as HeroRecord;
                if ((bool)hero && hero.IsEquipped(item))
                {
                    hero.UnequipItem(item);
                }
            }

            caravan.Inventory.AddItem(item, true, false);
            Host.Print(ItemName(item) + " is in the caravan inventory. Load " + caravan.Inventory.GetItemCount(false) + "/" + caravan.GetMaxInventorySlots() + ".");
        }

        // UIInventory.HandleRecycleBinItemDroppedEvent, then the message box's Yes
        private static void Destroy(string[] args)
        {
            CaravanRecord caravan = GetCaravan();
            if (!caravan)
            {
                return;
            }

            ItemRecord itemRecord = Find(caravan.Inventory.Items, args[0], ItemName);
            if (itemRecord == null)
            {
                Host.Print("No '" + args[0] + "' in the caravan inventory.");
                return;
            }

            if (itemRecord.OwnerCaravan && itemRecord.OwnerCaravan.IsLocalPlayerCaravan && itemRecord.CanBeDestroyed)
            {
                itemRecord.RemoveFromOwnerInventory();
                itemRecord.Destroy();
                Host.Print(ItemName(itemRecord) + " is destroyed. Load " + caravan.Inventory.GetItemCount(false) + "/" + caravan.GetMaxInventorySlots() + ".");
            }
            else
            {
                Host.Print(Localizer.Get("MessageBox.Text.CannotDestroyItem"));
            }
        }

        #endregion

        #region Helpers

        private static CaravanRecord GetCaravan()
        {
            if (LocalPlayer.Instance == null || !LocalPlayer.Instance.IsInitialized)
            {
                Host.Print("Start or load a game first.");
                return null;
            }
            return LocalPlayer.Instance.Record.CaravanRecord;
        }

        // The points of the encounter the caravan stands at that somebody stays at (the HUD shows their indicators)
        private static List<InteractablePoint> GetPoints()
        {
            if (!GetCaravan())
            {
                return null;
            }

            List<InteractablePoint> points = new List<InteractablePoint>();
            AbstractEncounter encounter = LocalPlayer.Instance.CaravanController.CurrentEncounter;
            if (!encounter || !encounter.IsActive)
            {
                Host.Print("The caravan is not at an encounter.");
                return null;
            }

            foreach (InteractablePoint point in encounter.InteractablePoints)
            {
                if (point.IsInteractable)
                {
                    points.Add(point);
                }
            }
            return points;
        }

        private static void PrintItems(string headline, string prefix, List<ItemRecord> items, MarkerRecord marker)
        {
            List<string> lines = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                ItemRecord item = items[i];
                string line = prefix + (i + 1) + " " + ItemName(item);
                WaterskinItemRecord waterskin = item as WaterskinItemRecord;
                if (waterskin != null)
                {
                    line += " " + waterskin.WaterAmount + "/" + waterskin.Waterskin.MaxWaterAmount;
                }
                line += " " + Mathf.RoundToInt(item.GetSellingPrice(marker, item.Count)).ToCredits();
                if (item.QuestItem)
                {
                    line += " (quest)";
                }
                lines.Add(line);
            }
            Host.Print(headline + " " + (lines.Count > 0 ? string.Join(", ", lines) : "-"));
        }

        private static string ItemName(ItemRecord item)
        {
            return Localizer.Get(item.Item.Name);
        }

        // The entry by its number (1-based) or by its name (case-insensitive), or null
        private static T Find<T>(List<T> list, string key, Func<T, string> name) where T : class
        {
            int number;
            if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number >= 1 && number <= list.Count ? list[number - 1] : null;
            }
            return list.Find(entry => string.Equals(name(entry), key, StringComparison.OrdinalIgnoreCase));
        }

        private static List<ItemRecord> FindAll(List<ItemRecord> items, string name)
        {
            return items.FindAll(item => string.Equals(ItemName(item), name, StringComparison.OrdinalIgnoreCase));
        }

        // The item of the number and, after it, those of the same asset (for a count)
        private static List<ItemRecord> Pick(List<ItemRecord> items, string number)
        {
            int index = int.Parse(number, CultureInfo.InvariantCulture) - 1;
            if (index < 0 || index >= items.Count)
            {
                return new List<ItemRecord>();
            }
            List<ItemRecord> picked = items.FindAll(item => item.Item == items[index].Item);
            picked.Remove(items[index]);
            picked.Insert(0, items[index]);
            return picked;
        }

        #endregion
    }
}
