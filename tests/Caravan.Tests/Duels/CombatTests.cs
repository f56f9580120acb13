using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Duel;
using Caravan.GameTime;
using Caravan.Host;
using Caravan.ItemSystem;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Duels
{
    /// <summary>
    /// Job E1: a fight started by the bandit ambush (StartCombat), fought round by round from the host, and the rules
    /// it rests on: category scoring, jokers, the duel skills, the end of a fight and the reward or the loss.
    /// </summary>
    public class CombatTests : DuelTest
    {
        [Fact]
        public void E1_FightTheBanditRoundByRoundAndCollectTheReward()
        {
            MakeStrong(Avatar);
            int credits = Player.Credits;

            Run("fight");
            Assert.Null(DuelCommands.CurrentDuel);
            Run("pick 1");
            Assert.Same(Avatar, DuelCommands.CurrentDuel.PlayerHeroRecord);
            Assert.Equal(1, DuelCommands.CurrentDuel.CurrentRoundNumber);
            Assert.True(GameTimeManager.Instance.GameTimePaused);

            PlayOut();

            // The bandit (30 health) falls in the first round, so no second round starts
            DuelResult result = DuelCommands.Result;
            Assert.Equal(Combatant.Player, result.Winner);
            Assert.True(result.Duel.OpponentHeroRecord.IsDead);
            Assert.Equal(1, result.Duel.CurrentRoundNumber);
            Assert.Null(Avatar.CurrentDuel);

            Run("reward");

            Assert.Equal(credits + 150, Player.Credits);
            Assert.Equal(50, Avatar.Experience);
            List<ItemRecord> items = new List<ItemRecord>();
            Player.CaravanRecord.Inventory.GetItems(ref items);
            Assert.Contains(items, i => i.Item.Id == "item-dagger");
            Assert.False(GameTimeManager.Instance.GameTimePaused);
            Assert.Contains("Reward taken", output.ToString());
        }

        [Fact]
        public void CategoriesScoreAgainstTheirCounterCategoryAndAStealTakesNoMoreThanTheCategoryHolds()
        {
            HeroRecord bandit = (HeroRecord)AgentUtility.CreateOrLoadAgentRecord(Resources.Load<AgentSettings>("Duels/Bandit"));
            Combat combat = new Combat(Avatar, bandit, 3, new CombatSetup());
            combat.StartNextRound(0);
            DuelRound round = combat.CurrentRound;

            // Hakim 3/3/2 against the bandit's 3/2/2; offense counters guile, defense offense, guile defense
            combat.PickPlayerDie(new Die(DieColor.OffensiveOrAggressive, 6));
            combat.PickOpponentJokerDie(new Die(DieColor.Joker, 4), DieColor.GuileOrEmotional);
            combat.PickPlayerJokerDie(new Die(DieColor.Joker, 5), DieColor.DefensiveOrRational);

            Assert.Equal(9 - 6, round.CalculatePlayerResult(0));
            Assert.Equal(8 - 3, round.CalculatePlayerResult(1));
            Assert.Equal(2 - 2, round.CalculatePlayerResult(2));
            Assert.Equal(3 - 2, round.CalculateOpponentResult(0));
            Assert.Equal(2 - 9, round.CalculateOpponentResult(1));
            Assert.Equal(6 - 8, round.CalculateOpponentResult(2));
            Assert.Equal(8, round.CalculatePlayerResult());
            Assert.Equal(1, round.CalculateOpponentResult());
            Assert.Equal(7, round.CalculateResult());

            // A steal takes the amount, but no more than the opponent's category holds
            combat.StealCategory(2, 5, false);
            combat.StealCategory(1, 5, true);
            Assert.Equal(new[] { 3, 0, 1 }, new[] { round.OpponentValues.GetFinalValue(0), round.OpponentValues.GetFinalValue(1), round.OpponentValues.GetFinalValue(2) });
            Assert.Equal(new[] { 9, 10, 7 }, new[] { round.PlayerValues.GetFinalValue(0), round.PlayerValues.GetFinalValue(1), round.PlayerValues.GetFinalValue(2) });
        }

        [Fact]
        public void TheDuelSkillsStealAndSwapOncePerCooldown()
        {
            SubCaravanRecord subCaravan;
            HeroRecord karim = (HeroRecord)AgentUtility.CreateOrLoadAgentRecord(Resources.Load<AgentSettings>("Duels/Karim"));
            Player.CaravanRecord.AddHero(karim, out subCaravan);
            Run("fight");
            Run("pick Karim");
            DuelRound round = DuelCommands.CurrentDuel.CurrentRound;

            // Steal takes at most what the opponent's category holds (its stat and dice), 5 at most (Ambush)
            int opponentOffense = round.OpponentValues.GetFinalValue(0);
            int playerOffense = round.PlayerValues.GetFinalValue(0);
            Run("steal offense");
            int stolen = Mathf.Min(opponentOffense, 5);
            Assert.Equal(playerOffense + stolen, round.PlayerValues.GetFinalValue(0));
            Assert.Equal(opponentOffense - stolen, round.OpponentValues.GetFinalValue(0));

            // One skill at a time: Feint waits for Ambush's cooldown
            Run("swap p1 p3");
            Assert.Contains("SkillActive", output.ToString());
            Assert.Equal(5, round.PlayerValues.stats[2].EffectiveValue);
        }

        [Fact]
        public void SwapOnlyTakesThePairsTheSkillAllows()
        {
            SubCaravanRecord subCaravan;
            HeroRecord karim = (HeroRecord)AgentUtility.CreateOrLoadAgentRecord(Resources.Load<AgentSettings>("Duels/Karim"));
            Player.CaravanRecord.AddHero(karim, out subCaravan);
            Run("fight");
            Run("pick 2");
            DuelRound round = DuelCommands.CurrentDuel.CurrentRound;

            // With the opponent only the same category: refused, the skill waits (no die can be placed meanwhile)
            Run("swap p1 o2");
            int guile = round.PlayerValues.GetFinalValue(2);
            Run("place 1 1");
            Assert.Contains("Finish the skill first", output.ToString());

            Run("swap p1 p3");
            Assert.Equal(guile, round.PlayerValues.GetFinalValue(0));
            Assert.Equal(5, round.PlayerValues.stats[0].EffectiveValue);
            Assert.Equal(3, round.PlayerValues.stats[2].EffectiveValue);
            // The hero's own stats stay as they are
            Assert.Equal(3, karim.Attributes.offense.EffectiveValue);
        }

        [Fact]
        public void ALostFightGivesNoRewardAndTheHeroTakesTheDamage()
        {
            HeroRecord hero = Avatar;
            hero.Attributes.offense.BaseValue = 0;
            hero.Attributes.defense.BaseValue = 0;
            hero.Attributes.guile.BaseValue = 0;
            HeroRecord bandit;
            int credits = Player.Credits;
            Run("fight");
            Run("pick 1");
            bandit = DuelCommands.CurrentDuel.OpponentHeroRecord;
            MakeStrong(bandit);

            PlayOut();

            Assert.Equal(Combatant.Opponent, DuelCommands.Result.Winner);
            Assert.True(hero.Health < hero.MaxHealth);
            Run("reward");
            Assert.Equal(credits, Player.Credits);
            Assert.Equal(0, hero.Experience);
            Assert.Null(DuelCommands.Result);
            Run("reward");
            Assert.Contains("There is no duel outcome to take.", output.ToString());
        }
    }
}
