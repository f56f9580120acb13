using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Caravan.Agent;
using Caravan.Agent.Skills;
using Caravan.Audio;
using Caravan.Duel;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.Shared.Actions.UI;
using Caravan.Trading;
using Caravan.UI.Dialogs.Duel;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// Duels (jobs E1-E2): the combat and barter screens (AbstractUIDuel, UICombat, UIBarter) and the reward dialog
    /// (UIDuelRewardDialog). The screens are scene content and are not built: each command calls what the screen's
    /// handler calls on the duel (AbstractDuel, Combat, Barter) and prints what changed. The screens' waits (round
    /// messages, dice tweens) are left out; the opponent moves as soon as it is its turn.
    /// </summary>
    public static class DuelCommands
    {
        /// <summary>
        /// The fight that `fight` starts when it names none: the StartCombat action of the bandit ambush.
        /// </summary>
        private const string DefaultFight = "Duels/BanditAmbush";

        private static readonly string[] CombatCategories = { "offense", "defense", "guile" };

        private static readonly string[] BarterCategories = { "aggressive", "rational", "emotional" };

        // The shown screen (AbstractUIDuel and its subclasses)
        private static bool isCombat;
        private static bool shown;
        private static HeroRecord opponentHeroRecord;
        private static int numberOfRounds;
        private static CombatSetup combatSetup;
        private static ShoppingCart shoppingCart;
        private static bool pausedGameTime;
        private static AbstractDuel currentDuel;

        // The skill modes (AbstractUIDuel.StartStealingStats, StartCategorySwapping)
        private static bool isStealing;
        private static int amount;
        private static bool multiplyByAuxiliary;
        private static bool isSwapping;
        private static bool swapWithSelf;
        private static bool swapWithOpponent;

        // The reward dialog (UIDuelRewardDialog)
        private static DuelResult result;

        /// <summary>
        /// The duel the screen shows, if any.
        /// </summary>
        public static AbstractDuel CurrentDuel
        {
            get { return currentDuel; }
        }

        /// <summary>
        /// The result the reward dialog shows, until it is taken.
        /// </summary>
        public static DuelResult Result
        {
            get { return result; }
        }

        public static void Register()
        {
            shown = false;
            currentDuel = null;
            result = null;
            isStealing = false;
            isSwapping = false;

            // The duel screens stand in the scene, hidden, as in Unity: the duel skills ask them whether they are shown.
            AddHiddenScreen<UICombat>();
            AddHiddenScreen<UIBarter>();

            Host.Register("fight", "fight [action] - the fight of the encounter starts (a StartCombat action; default " + DefaultFight + ")", Fight);
            Host.Register("barter", "barter - the trading window's Barter button: a dice duel over the shopping cart", StartBarter);
            Host.Register("pick", "pick <hero> - picks the hero who duels (number or name)", Pick);
            Host.Register("dice", "dice - shows the round, the categories and the dice left", Dice);
            Host.Register("place", "place <die> [category] - puts a die on its category (a joker on the category named: 1-3 or its name)", Place);
            Host.Register("steal", "steal <category> - the hero's steal skill, then the opponent's category (1-3 or its name)", Steal);
            Host.Register("swap", "swap <a> <b> - the hero's swap skill, then two categories (p1-p3 yours, o1-o3 the opponent's)", Swap);
            Host.Register("reward", "reward - the reward dialog's OK: takes the outcome of the duel", TakeReward);
        }

        #region Starting a duel

        // StartCombat.OnStateEnter -> UICombat.Show(null, opponent, combatSetup)
        private static void Fight(string[] args)
        {
            if (!CanStartDuel())
            {
                return;
            }

            string path = args.Length > 0 ? args[0] : DefaultFight;
            StartCombat action = Resources.Load<StartCombat>(path);
            if (action == null)
            {
                Host.Print("No fight action at '" + path + "'.");
                return;
            }

            HeroRecord opponent = action.Opponent;
            if (!opponent)
            {
                Host.Print("The fight has no opponent hero.");
                return;
            }

            // UICombat.Show
            MusicManager.PlayMusic(MusicManager.MusicType.Combat);
            isCombat = true;
            combatSetup = action.CombatSetup;
            shoppingCart = null;
            Host.Print("Fight! " + Describe(opponent) + " attacks (" + combatSetup.NumberOfRounds + " rounds).");
            Show(null, opponent, combatSetup.NumberOfRounds);
        }

        // UITradingWindow.HandleBarterButtonClickEvent -> ShowBarter -> UIBarter.Show(shoppingCart, null, trader)
        private static void StartBarter(string[] args)
        {
            if (!CanStartDuel())
            {
                return;
            }

            ShoppingCart cart = EconomyCommands.Cart;
            if (cart == null)
            {
                Host.Print("The trading window is not open ('trade').");
                return;
            }

            // UITradingWindow.UpdateButtons: Barter is disabled while the cart is empty or the trader does not barter
            if (cart.IsEmpty)
            {
                Host.Print("The cart is empty: Barter is disabled.");
                return;
            }

            HeroRecord trader = cart.Trader;
            if (!trader.Settings.GetBehaviour<MerchantProfession>().CanBarter)
            {
                Host.Print(trader.GetLocalizedAgentName() + " does not barter.");
                return;
            }

            if (cart.CanAccept() == TradeError.TraderNotEnoughCredits)
            {
                // UIMessageBox: MessageBox.Text.TraderHasNotEnoughCreditsStartBarter, answered Yes
                Host.Print(Localizer.Get("MessageBox.Text.TraderHasNotEnoughCreditsStartBarter"));
            }

            // The trading window hides; the cart goes to the duel
            EconomyCommands.HideTradingWindow();

            // UIBarter.Show(ShoppingCart, ...)
            MusicManager.PlayMusic(MusicManager.MusicType.Barter);
            isCombat = false;
            combatSetup = null;
            shoppingCart = cart;
            Host.Print("Barter with " + Describe(trader) + " over a cart worth " + FormatValue(cart.GetValue()) + ".");
            Show(null, trader, 1);
        }

        private static bool CanStartDuel()
        {
            if (LocalPlayer.Instance == null || LocalPlayer.Instance.Record == null)
            {
                Host.Print("Start or load a game first.");
                return false;
            }

            if (shown || result != null)
            {
                Host.Print("A duel is going on: finish it first.");
                return false;
            }

            return true;
        }

        // AbstractUIDuel.Show(playerHero, opponent, numberOfRounds)
        private static void Show(HeroRecord playerHero, HeroRecord opponent, int rounds)
        {
            opponentHeroRecord = opponent;
            numberOfRounds = rounds;
            currentDuel = null;
            isStealing = false;
            isSwapping = false;
            shown = true;

            if (playerHero)
            {
                SetPlayerHero(playerHero);
            }
            else
            {
                GameTimeManager.Instance.PauseGameTime(true);
                pausedGameTime = true;

                Host.Print("Pick the hero who duels ('pick <number>'):");
                List<HeroRecord> heroes = GetHeroes();
                for (int i = 0; i < heroes.Count; i++)
                {
                    Host.Print("  " + (i + 1) + ") " + Describe(heroes[i]));
                }
            }

            // AbstractDialog.ShowInternal
            GameTimeManager.Instance.PauseGameTime(true);
        }

        private static List<HeroRecord> GetHeroes()
        {
            return LocalPlayer.Instance.Record.CaravanRecord.GetHeroes((HeroProfessionType)~0);
        }

        // AbstractUIDuel.HandleHeroListItemClicked -> SetPlayerHero
        private static void Pick(string[] args)
        {
            if (!shown || currentDuel != null)
            {
                Host.Print("There is no hero to pick now.");
                return;
            }

            List<HeroRecord> heroes = GetHeroes();
            HeroRecord hero = null;
            int number;
            if (int.TryParse(args[0], out number))
            {
                hero = number >= 1 && number <= heroes.Count ? heroes[number - 1] : null;
            }
            else
            {
                hero = heroes.Find(h => string.Equals(h.GetLocalizedAgentName(), args[0], StringComparison.OrdinalIgnoreCase) || string.Equals(h.AgentName, args[0], StringComparison.OrdinalIgnoreCase));
            }

            if (!hero)
            {
                Host.Print("No such hero: " + args[0] + ".");
                return;
            }

            SetPlayerHero(hero);
        }

        // AbstractUIDuel.SetPlayerHero
        private static void SetPlayerHero(HeroRecord heroRecord)
        {
            // UICombat.CreateDuel / UIBarter.CreateDuel
            currentDuel = isCombat
                ? (AbstractDuel)new Combat(heroRecord, opponentHeroRecord, numberOfRounds, combatSetup)
                : new Barter(heroRecord, opponentHeroRecord, numberOfRounds, shoppingCart);
            currentDuel.OnFinishedDuel += HandleFinishedDuelEvent;
            currentDuel.OnNextRoundStarted += HandleNextRoundStartedEvent;

            Host.Print(Describe(heroRecord) + " duels " + Describe(opponentHeroRecord) + ".");

            if (pausedGameTime)
            {
                GameTimeManager.Instance.PauseGameTime(false);
            }
            pausedGameTime = false;

            // AbstractUIDuel.StartNextRound (no scene has an additional-dice skill)
            currentDuel.StartNextRound(0);
        }

        #endregion

        #region Rounds

        // AbstractUIDuel.OnNextRoundStarted: the round message, then whose first draw, then the dice and DoRound
        private static void HandleNextRoundStartedEvent(AbstractDuel duel)
        {
            Host.Print("Round " + duel.CurrentRoundNumber + ": " + duel.Dice.Count + " dice; " + (duel.WhoseTurn == Turn.Player ? "you draw first." : "the opponent draws first."));
            DoRound();
        }

        // AbstractUIDuel.DoRound: the opponent picks a random die (a joker on a random category); the player's turn
        // follows, or the round ends when no die is left
        private static void DoRound()
        {
            AbstractDuel duel = currentDuel;
            if (duel.Dice.Count > 0 && duel.WhoseTurn == Turn.Opponent)
            {
                Die die = duel.Dice[UnityEngine.Random.Range(0, duel.Dice.Count)];
                DieColor color = die.Color;
                DieColor pickedColor = color == DieColor.Joker ? (DieColor)UnityEngine.Random.Range(0, 3) : color;

                if (color == DieColor.Joker)
                {
                    duel.PickOpponentJokerDie(die, pickedColor);
                }
                else
                {
                    duel.PickOpponentDie(die);
                }

                Host.Print("The opponent puts " + DescribeDie(die) + " on " + CategoryName(pickedColor) + ".");
            }

            if (duel.Dice.Count == 0)
            {
                FinishRound();
            }
            else
            {
                PrintRound();
            }
        }

        // AbstractUIDuel.HandleDieDropped (onto a category; a joker goes where it is dropped, other dice only onto
        // their own colour: UIDieDropZone) and HandleDieDoubleClicked (a die onto its own colour) -> PlayerPickDie
        private static void Place(string[] args)
        {
            AbstractDuel duel = RequireRound();
            if (duel == null)
            {
                return;
            }

            if (isStealing || isSwapping)
            {
                Host.Print("Finish the skill first (" + (isStealing ? "steal" : "swap") + ").");
                return;
            }

            if (duel.WhoseTurn == Turn.Opponent)
            {
                Host.Print("It is the opponent's turn.");
                return;
            }

            int number = int.Parse(args[0]);
            if (number < 1 || number > duel.Dice.Count)
            {
                Host.Print("No die " + number + ": there are " + duel.Dice.Count + ".");
                return;
            }

            Die die = duel.Dice[number - 1];
            DieColor targetColor = die.Color;
            if (args.Length > 1)
            {
                targetColor = (DieColor)ParseCategory(args[1]);
                if (die.Color != DieColor.Joker && targetColor != die.Color)
                {
                    Host.Print(DescribeDie(die) + " only goes on " + CategoryName(die.Color) + ".");
                    return;
                }
            }
            else if (die.Color == DieColor.Joker)
            {
                Host.Print("A joker needs a category: place " + number + " <category>.");
                return;
            }

            // AbstractUIDuel.PlayerPickDie -> PickDie / PickJokerDie, then DoRound
            if (die.Color == DieColor.Joker)
            {
                duel.PickPlayerJokerDie(die, targetColor);
            }
            else
            {
                duel.PickPlayerDie(die);
            }

            Host.Print("You put " + DescribeDie(die) + " on " + CategoryName(targetColor) + ".");
            DoRound();
        }

        // UICombat.FinishRound -> AbstractUIDuel.FinishRound -> ExecuteDuels: the round's result is applied, then the
        // next round starts or the duel ends
        private static void FinishRound()
        {
            AbstractDuel duel = currentDuel;
            DuelRound round = duel.CurrentRound;
            PrintCategories(round);

            int roundResult = round.CalculateResult();
            duel.ApplyResult(roundResult, false);

            StringBuilder text = new StringBuilder("Round " + duel.CurrentRoundNumber + " ends: you score " + round.CalculatePlayerResult() + ", the opponent " + round.CalculateOpponentResult() + " (" + (roundResult >= 0 ? "+" : "") + roundResult + ").");
            if (duel is Combat)
            {
                text.Append(" Health: " + Describe(duel.PlayerHeroRecord) + " " + duel.PlayerHeroRecord.Health + "/" + duel.PlayerHeroRecord.MaxHealth + ", " + Describe(duel.OpponentHeroRecord) + " " + duel.OpponentHeroRecord.Health + "/" + duel.OpponentHeroRecord.MaxHealth + ".");
            }
            Host.Print(text.ToString());

            if (!duel.HasNextRound)
            {
                duel.FinishDuel();
            }
            else
            {
                duel.StartNextRound(0);
            }
        }

        // AbstractUIDuel.OnFinishedDuel (music, hide) -> UICombat/UIBarter.OnFinishedDuel -> UIDuelRewardDialog.Show
        private static void HandleFinishedDuelEvent(DuelResult duelResult)
        {
            bool isMarkerEncounter = duelResult.Duel.PlayerHeroRecord.CurrentEncounterRecord is MarkerRecord;
            MusicManager.PlayMusic(isMarkerEncounter ? MusicManager.MusicType.Marker : MusicManager.MusicType.Encounter);

            // AbstractDialog.Hide, AbstractUIDuel.Hide
            shown = false;
            GameTimeManager.Instance.PauseGameTime(false);
            if (pausedGameTime)
            {
                GameTimeManager.Instance.PauseGameTime(false);
                pausedGameTime = false;
            }

            // UIDuelRewardDialog.Show -> AbstractDialog.ShowInternal
            result = duelResult;
            GameTimeManager.Instance.PauseGameTime(true);

            string winner = duelResult.Winner == Combatant.Player ? "You win" : (duelResult.Winner == Combatant.Opponent ? "The opponent wins" : "A tie");
            Host.Print("The duel is over: " + winner + " (final result " + duelResult.FinalResult + ").");

            if (duelResult.Duel.Type == DuelType.Barter)
            {
                // UIDuelRewardDialog.UpdateBarterInfo
                Barter barter = (Barter)duelResult.Duel;
                int discount = Barter.GetDiscount(duelResult.FinalResult);
                Host.Print("Discount " + discount + "%: the cart is worth " + FormatValue(barter.ShoppingCart.GetValue(discount)) + " instead of " + FormatValue(barter.ShoppingCart.GetValue()) + ". Type 'reward' to trade at that price.");
            }
            else
            {
                // UIDuelRewardDialog.UpdateCombatInfo
                DuelReward reward = ((Combat)duelResult.Duel).CombatSetup.Reward;
                if (duelResult.Winner == Combatant.Player)
                {
                    Host.Print("Reward: " + reward.duelCredits + " credits, " + reward.duelExperience + " XP, " + reward.duelItemRecords.Count + " item(s). Type 'reward' to take it.");
                }
                else
                {
                    Host.Print("No reward. Type 'reward' to go on.");
                }
            }
        }

        #endregion

        #region Skills

        // UISkillItem.OnClick -> HeroRecord.ActivateSkill -> StealDuelStatsAction.Execute -> StartStealingStats;
        // then the opponent's category: AbstractUIDuel.PerformStealing -> StealStats -> AbstractDuel.StealCategory
        private static void Steal(string[] args)
        {
            AbstractDuel duel = RequireRound();
            if (duel == null)
            {
                return;
            }

            int index = ParseCategory(args[0]);

            StealDuelStatsAction action;
            if (!ActivateDuelSkill(duel, out action))
            {
                return;
            }

            // AbstractUIDuel.StartStealingStats(amount, multiplyByAuxiliary) with the action's settings
            isStealing = true;
            amount = GetSetting<int>(action, "amount");
            multiplyByAuxiliary = GetSetting<bool>(action, "multiplyByAuxiliary");

            duel.StealCategory(index, amount, multiplyByAuxiliary);

            isStealing = false;
            amount = 0;
            multiplyByAuxiliary = false;

            Host.Print("You steal from the opponent's " + CategoryName((DieColor)index) + ".");
            PrintRound();
        }

        // UISkillItem.OnClick -> HeroRecord.ActivateSkill -> SwapDuelCategoryAction.Execute -> StartCategorySwapping;
        // then two categories: AbstractUIDuel.PerformSwapping -> SwapCategories -> AbstractDuel.SwapCategories
        private static void Swap(string[] args)
        {
            AbstractDuel duel = RequireRound();
            if (duel == null)
            {
                return;
            }

            Combatant fromPlayer, toPlayer;
            int fromIndex = ParseSide(args[0], out fromPlayer);
            int toIndex = ParseSide(args[1], out toPlayer);

            SwapDuelCategoryAction action;
            if (!ActivateDuelSkill(duel, out action))
            {
                return;
            }

            isSwapping = true;
            swapWithSelf = GetSetting<bool>(action, "canSwapWithSelf");
            swapWithOpponent = GetSetting<bool>(action, "canSwapWithOpponent");

            // PerformSwapping: which source and target categories the screen lets the player click
            bool fromAllowed = swapWithOpponent || swapWithSelf && fromPlayer == Combatant.Player;
            bool toAllowed = (fromPlayer != toPlayer || fromIndex != toIndex)
                && ((swapWithOpponent && fromPlayer != toPlayer && fromIndex == toIndex) || (swapWithSelf && toPlayer == Combatant.Player));
            if (!fromAllowed || !toAllowed)
            {
                // The skill is active; the screen waits for two categories it highlights
                Host.Print("Those cannot be swapped" + (swapWithSelf ? "; two of yours can" : "") + (swapWithOpponent ? "; one of yours with the opponent's same one can" : "") + ". Type 'swap' with those.");
                return;
            }

            duel.SwapCategories(fromPlayer, fromIndex, toPlayer, toIndex);
            isSwapping = false;

            Host.Print("You swap " + args[0] + " and " + args[1] + ".");
            PrintRound();
        }

        // The skill button (UISkillItem.OnClick -> HeroRecord.ActivateSkill) for the first unlocked skill of the hero with
        // the action; while the swap skill waits for its categories, the next 'swap' only clicks them
        private static bool ActivateDuelSkill<T>(AbstractDuel duel, out T action) where T : SkillAction
        {
            action = null;
            HeroRecord hero = duel.PlayerHeroRecord;
            HeroBehaviour heroBehaviour = hero.Settings.GetBehaviour<HeroBehaviour>();

            // AbstractUIDuel.UpdateSkillItems: the unlocked skills of the hero
            SkillSettings skill = null;
            for (int i = 0; i < heroBehaviour.NumSkills; i++)
            {
                SkillSettings skillSettings = heroBehaviour.GetSkillAt(i);
                if (skillSettings && hero.IsSkillUnlocked(i) && skillSettings.GetAction<T>())
                {
                    skill = skillSettings;
                    break;
                }
            }

            if (!skill)
            {
                Host.Print(Describe(hero) + " has no such skill unlocked.");
                return false;
            }

            action = skill.GetAction<T>();
            if (typeof(T) == typeof(SwapDuelCategoryAction) && isSwapping)
            {
                return true;
            }

            SkillError error = hero.ActivateSkill(skill);
            if (error != SkillError.None)
            {
                Host.Print("The skill cannot be used now: " + error + ".");
                return false;
            }

            return true;
        }

        // The skill actions' settings are the screen's arguments (StartStealingStats, StartCategorySwapping)
        private static TValue GetSetting<TValue>(SkillAction action, string field)
        {
            return (TValue)action.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(action);
        }

        #endregion

        #region The reward dialog

        // UIDuelRewardDialog.HandleOkButtonClicked: a barter trades the cart at the discount, a won combat gives the
        // reward (LocalPlayer.AddReward), then the dialog hides
        private static void TakeReward(string[] args)
        {
            if (result == null)
            {
                Host.Print("There is no duel outcome to take.");
                return;
            }

            DuelResult duelResult = result;
            result = null;
            PlayerRecord player = LocalPlayer.Instance.Record;

            switch (duelResult.Duel.Type)
            {
                case DuelType.Barter:
                    Barter barter = (Barter)duelResult.Duel;
                    int discount = Barter.GetDiscount(duelResult.FinalResult);
                    int creditsBefore = player.Credits;
                    BarterError error = Barter.AcceptShoppingCart(barter.ShoppingCart, discount);
                    if (error == BarterError.OK)
                    {
                        Host.Print("Traded at " + discount + "% discount: credits " + creditsBefore + " -> " + player.Credits + ".");
                    }
                    else
                    {
                        Host.Print("The trade failed: " + error + ".");
                    }
                    break;

                case DuelType.Combat:
                    // UIDuelRewardDialog.AcceptCombatReward (win and lose dialogs are UIDialogBox screens)
                    CombatSetup setup = ((Combat)duelResult.Duel).CombatSetup;
                    if (duelResult.Winner == Combatant.Player)
                    {
                        int credits = player.Credits;
                        LocalPlayer.Instance.AddReward(setup.Reward);
                        Host.Print("Reward taken: credits " + credits + " -> " + player.Credits + ", +" + setup.Reward.duelExperience + " XP, " + setup.Reward.duelItemRecords.Count + " item(s).");
                        foreach (HeroRecord hero in GetHeroes())
                        {
                            Host.Print("  " + Describe(hero) + ": " + hero.Experience + " XP, rank " + hero.Rank + ".");
                        }
                    }
                    else
                    {
                        Host.Print("The fight is lost.");
                    }
                    break;
            }

            // AbstractDialog.Hide
            GameTimeManager.Instance.PauseGameTime(false);
        }

        #endregion

        #region Output

        // The screen's dice, categories, sub-results (UIDuelSubresultItem) and points (UpdatePointsLabel)
        private static void Dice(string[] args)
        {
            if (RequireRound() != null)
            {
                PrintRound();
            }
        }

        private static AbstractDuel RequireRound()
        {
            if (currentDuel == null || !shown)
            {
                Host.Print(shown ? "Pick a hero first." : "No duel is going on.");
                return null;
            }
            return currentDuel;
        }

        private static void PrintRound()
        {
            AbstractDuel duel = currentDuel;
            PrintCategories(duel.CurrentRound);

            StringBuilder dice = new StringBuilder("Dice:");
            for (int i = 0; i < duel.Dice.Count; i++)
            {
                dice.Append("  " + (i + 1) + ") " + DescribeDie(duel.Dice[i]));
            }
            Host.Print(dice.ToString());
            Host.Print(duel.WhoseTurn == Turn.Player ? "Your turn: place <die> [category]." : "The opponent's turn.");
        }

        private static void PrintCategories(DuelRound round)
        {
            Host.Print("Round " + currentDuel.CurrentRoundNumber + (numberOfRounds > 0 ? "/" + numberOfRounds : "") + "   you (" + round.CalculatePlayerResult() + " points) | opponent (" + round.CalculateOpponentResult() + " points)");
            for (int i = 0; i < 3; i++)
            {
                Host.Print(string.Format("  {0,-10} you {1,2} + {2,2} = {3,2} ({4,3})   opponent {5,2} + {6,2} = {7,2} ({8,3})",
                    CategoryName((DieColor)i),
                    round.PlayerValues.stats[i].EffectiveValue, round.PlayerValues.values[i], round.PlayerValues.GetFinalValue(i), round.CalculatePlayerResult(i),
                    round.OpponentValues.stats[i].EffectiveValue, round.OpponentValues.values[i], round.OpponentValues.GetFinalValue(i), round.CalculateOpponentResult(i)));
            }
        }

        private static string CategoryName(DieColor color)
        {
            if (color == DieColor.Joker)
            {
                return "joker";
            }
            return (isCombat ? CombatCategories : BarterCategories)[(int)color];
        }

        private static string DescribeDie(Die die)
        {
            return CategoryName(die.Color) + " " + die.Value;
        }

        private static string Describe(HeroRecord hero)
        {
            return hero.GetLocalizedAgentName();
        }

        private static string FormatValue(int value)
        {
            return value < 0 ? "-" + (-value) + " (you pay)" : value + " (you receive)";
        }

        // 1-3 or the category's name (either duel's names)
        private static int ParseCategory(string text)
        {
            int number;
            if (int.TryParse(text, out number) && number >= 1 && number <= 3)
            {
                return number - 1;
            }

            string name = text.ToLowerInvariant();
            for (int i = 0; i < 3; i++)
            {
                if (CombatCategories[i].StartsWith(name) || BarterCategories[i].StartsWith(name))
                {
                    return i;
                }
            }
            throw new ArgumentException("category");
        }

        // p1-p3 (the player's) or o1-o3 (the opponent's)
        private static int ParseSide(string text, out Combatant side)
        {
            if (text.Length != 2 || (text[0] != 'p' && text[0] != 'o'))
            {
                throw new ArgumentException("side");
            }
            side = text[0] == 'p' ? Combatant.Player : Combatant.Opponent;
            return ParseCategory(text.Substring(1));
        }

        #endregion

        // The duel screens of the scene, hidden: the component without its widgets, so the singleton answers as a
        // hidden screen does (the widgets are not built).
        private static void AddHiddenScreen<T>() where T : MonoBehaviour, ISingleton
        {
            GameObject screen = new GameObject(typeof(T).Name);
            screen.SetActive(false);
            T component = screen.AddComponent<T>();
            typeof(MonoBehaviourSingleton<>).MakeGenericType(typeof(T)).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, component);
        }
    }
}
