/*
 * Tracks one round of a duel between the player and an opponent across three categories. Each side
 * starts from stats obtained from the duel and adds dice to category totals as they are played.
 * The final value of a category is its dice total plus its stat. A side's result for a category is
 * its final value minus the other side's final value in the counter category given by
 * GetCounterIndex.
 */
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Buffs;
using UnityEngine;

namespace Caravan.Duel
{
	public class DuelRound
	{
		/// <summary>
		/// Holds one side's three categories. Slot i of values and slot i of stats belong together.
		/// </summary>
		public class DuelValues
		{
			/// <summary>
			/// Dice totals per category: 0 for OffensiveOrAggressive, 1 for DefensiveOrRational and
			/// 2 for GuileOrEmotional.
			/// </summary>
			public int[] values = new int[3];

			public IntStat[] stats = new IntStat[3];

			public DuelValues(IntStat[] stats)
			{
				// Stores the given array itself, so SwapCategories writes into the array that the
				// constructor received.
				this.stats = stats;
			}

			public int GetFinalValue(int index)
			{
				return values[index] + stats[index].EffectiveValue;
			}
		}

		private DuelValues playerDuelValues;

		private DuelValues opponentDuelValues;

		private List<Die> playerDice = new List<Die>();

		private List<Die> opponentDice = new List<Die>();

		public DuelValues PlayerValues => playerDuelValues;

		public DuelValues OpponentValues => opponentDuelValues;

		public DuelRound(AbstractDuel duel)
		{
			playerDuelValues = new DuelValues(duel.GetStats(duel.PlayerHeroRecord));
			opponentDuelValues = new DuelValues(duel.GetStats(duel.OpponentHeroRecord));
		}

		/// <summary>
		/// Records the die and adds its value to the category that matches its color. A die of any
		/// other color is recorded but changes no total.
		/// </summary>
		public void AddPlayerDie(Die die)
		{
			playerDice.Add(die);
			if (die.Color == DieColor.OffensiveOrAggressive)
			{
				playerDuelValues.values[0] += die.Value;
			}
			else if (die.Color == DieColor.DefensiveOrRational)
			{
				playerDuelValues.values[1] += die.Value;
			}
			else if (die.Color == DieColor.GuileOrEmotional)
			{
				playerDuelValues.values[2] += die.Value;
			}
		}

		/// <summary>
		/// Same as AddPlayerDie, except that colorOverride picks the category and the die's own
		/// color is ignored.
		/// </summary>
		public void AddPlayerJokerDie(Die die, DieColor colorOverride)
		{
			playerDice.Add(die);
			if (colorOverride == DieColor.OffensiveOrAggressive)
			{
				playerDuelValues.values[0] += die.Value;
			}
			else if (colorOverride == DieColor.DefensiveOrRational)
			{
				playerDuelValues.values[1] += die.Value;
			}
			else if (colorOverride == DieColor.GuileOrEmotional)
			{
				playerDuelValues.values[2] += die.Value;
			}
		}

		public void AddOpponentDie(Die die)
		{
			opponentDice.Add(die);
			if (die.Color == DieColor.OffensiveOrAggressive)
			{
				opponentDuelValues.values[0] += die.Value;
			}
			else if (die.Color == DieColor.DefensiveOrRational)
			{
				opponentDuelValues.values[1] += die.Value;
			}
			else if (die.Color == DieColor.GuileOrEmotional)
			{
				opponentDuelValues.values[2] += die.Value;
			}
		}

		public void AddOpponentJokerDie(Die die, DieColor colorOverride)
		{
			opponentDice.Add(die);
			if (colorOverride == DieColor.OffensiveOrAggressive)
			{
				opponentDuelValues.values[0] += die.Value;
			}
			else if (colorOverride == DieColor.DefensiveOrRational)
			{
				opponentDuelValues.values[1] += die.Value;
			}
			else if (colorOverride == DieColor.GuileOrEmotional)
			{
				opponentDuelValues.values[2] += die.Value;
			}
		}

		/// <summary>
		/// Moves up to amount from the opponent's slot to the player's slot. The amount is capped
		/// at the opponent's final value, including its stat. For example, opponent final 3 and
		/// amount 5 moves 3 points. A negative amount is kept by Min and so moves points from the
		/// player to the opponent.
		/// </summary>
		public void StealCategory(int index, int amount)
		{
			amount = Mathf.Min(opponentDuelValues.GetFinalValue(index), amount);
			playerDuelValues.values[index] += amount;
			opponentDuelValues.values[index] -= amount;
		}

		public int CalculateOpponentResult(int index)
		{
			return CalculateResult(opponentDuelValues, playerDuelValues, index);
		}

		public int CalculateOpponentResult()
		{
			int result = 0;
			int opponentResult = CalculateOpponentResult(0);
			int opponentResult2 = CalculateOpponentResult(1);
			int opponentResult3 = CalculateOpponentResult(2);
			if (opponentResult > 0)
			{
				result += opponentResult;
			}
			if (opponentResult2 > 0)
			{
				result += opponentResult2;
			}
			if (opponentResult3 > 0)
			{
				result += opponentResult3;
			}
			return result;
		}

		/// <summary>
		/// For example, player finals are [6,3,2] and opponent finals are [4,4,1]. The player's
		/// category results are 6-1=5, 3-4=-1 and 2-4=-2, so the player's total is 5. The
		/// opponent's results are 4-2=2, 4-6=-2 and 1-3=-2, so the opponent's total is 2. The
		/// result is 3.
		/// </summary>
		public int CalculateResult()
		{
			return CalculatePlayerResult() - CalculateOpponentResult();
		}

		public int CalculatePlayerResult(int index)
		{
			return CalculateResult(playerDuelValues, opponentDuelValues, index);
		}

		/// <summary>
		/// Only positive category results count, so a category that a side loses adds nothing
		/// rather than subtracting.
		/// </summary>
		public int CalculatePlayerResult()
		{
			int result = 0;
			int playerResult = CalculatePlayerResult(0);
			int playerResult2 = CalculatePlayerResult(1);
			int playerResult3 = CalculatePlayerResult(2);
			if (playerResult > 0)
			{
				result += playerResult;
			}
			if (playerResult2 > 0)
			{
				result += playerResult2;
			}
			if (playerResult3 > 0)
			{
				result += playerResult3;
			}
			return result;
		}

		/// <summary>
		/// Maps 0 to 2, 1 to 0 and 2 to 1. Any other index also maps to 1.
		/// </summary>
		public static int GetCounterIndex(int index)
		{
			return (index != 0) ? ((index != 1) ? 1 : 0) : 2;
		}

		public int CalculateResult(DuelValues from, DuelValues to, int index)
		{
			return from.GetFinalValue(index) - to.GetFinalValue(GetCounterIndex(index));
		}

		/// <summary>
		/// Exchanges both the stat and the dice total between two slots. The slots may belong to
		/// the same side or to different sides. The cached pair is needed because the first slot is
		/// overwritten before the second one is written.
		/// </summary>
		public void SwapCategories(Combatant fromPlayer, int fromIndex, Combatant toPlayer, int toIndex)
		{
			DuelValues[] duelLists = new DuelValues[2] { playerDuelValues, opponentDuelValues };
			int fromIdx = ((fromPlayer == Combatant.Player) ? 0 : 1);
			int toIdx = ((toPlayer == Combatant.Player) ? 0 : 1);
			IntStat cacheStat = duelLists[fromIdx].stats[fromIndex];
			int cacheInt = duelLists[fromIdx].values[fromIndex];
			duelLists[fromIdx].stats[fromIndex] = duelLists[toIdx].stats[toIndex];
			duelLists[fromIdx].values[fromIndex] = duelLists[toIdx].values[toIndex];
			duelLists[toIdx].stats[toIndex] = cacheStat;
			duelLists[toIdx].values[toIndex] = cacheInt;
		}
	}
}
