using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Buffs;
using UnityEngine;

namespace Caravan.Duel
{
	/// <summary>
	/// A dice duel between the player's hero and an opponent hero. Each round rolls a set of dice that the
	/// two sides pick in turns and place in their categories (see <see cref="DuelRound"/>); the round results
	/// add up to the final result. While the duel runs, it is the current duel of both heroes (and of the
	/// player's caravan).
	/// </summary>
	public abstract class AbstractDuel
	{
		/// <summary>
		/// The number of dice rolled each round, before additional dice from skills.
		/// </summary>
		private const int NumberOfDice = 8;

		private HeroRecord playerHeroRecord;

		private HeroRecord opponentHeroRecord;

		private int numberOfRounds;

		private int currentRoundNumber;

		private DuelRound currentRound;

		private List<Die> dice = new List<Die>();

		private Turn whoseTurn;

		private int finalResult;

		/// <summary>
		/// Raised when the duel was finished, with its result.
		/// </summary>
		public event Action<DuelResult> OnFinishedDuel;

		/// <summary>
		/// Raised when a new round was started and its dice were rolled.
		/// </summary>
		public event Action<AbstractDuel> OnNextRoundStarted;

		/// <summary>
		/// Starts a duel. A negative number of rounds means there is no round limit.
		/// </summary>
		protected AbstractDuel(HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, int numberOfRounds)
		{
			this.playerHeroRecord = playerHeroRecord;
			this.opponentHeroRecord = opponentHeroRecord;
			this.numberOfRounds = numberOfRounds;

			SetCurrentDuel(this);
		}

		public abstract DuelType Type { get; }

		public HeroRecord PlayerHeroRecord => playerHeroRecord;

		public HeroRecord OpponentHeroRecord => opponentHeroRecord;

		/// <summary>
		/// The dice of the current round that have not been picked yet.
		/// </summary>
		public List<Die> Dice => dice;

		public Turn WhoseTurn => whoseTurn;

		public DuelRound CurrentRound => currentRound;

		public int CurrentRoundNumber => currentRoundNumber;

		public virtual bool HasNextRound => numberOfRounds < 0 || currentRoundNumber < numberOfRounds;

		/// <summary>
		/// The three category stats of the given hero that this kind of duel uses.
		/// </summary>
		public abstract IntStat[] GetStats(HeroRecord heroRecord);

		/// <summary>
		/// Starts the next round: a new <see cref="DuelRound"/>, freshly rolled dice and a random first picker.
		/// </summary>
		public void StartNextRound(int additionalDice)
		{
			if (!HasNextRound)
			{
				return;
			}

			currentRoundNumber++;
			currentRound = new DuelRound(this);

			dice.Clear();
			for (int i = 0, count = NumberOfDice + additionalDice; i < count; i++)
			{
				dice.Add(new Die((DieColor)UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(1, 7)));
			}

			whoseTurn = UnityEngine.Random.Range(0, 2) == 0 ? Turn.Player : Turn.Opponent;

			if (OnNextRoundStarted != null)
			{
				OnNextRoundStarted(this);
			}
		}

		public void PickPlayerDie(Die die)
		{
			dice.Remove(die);
			currentRound.AddPlayerDie(die);
			whoseTurn = Turn.Opponent;
		}

		public void PickPlayerJokerDie(Die die, DieColor colorOverride)
		{
			dice.Remove(die);
			currentRound.AddPlayerJokerDie(die, colorOverride);
			whoseTurn = Turn.Opponent;
		}

		public void PickOpponentDie(Die die)
		{
			dice.Remove(die);
			currentRound.AddOpponentDie(die);
			whoseTurn = Turn.Player;
		}

		public void PickOpponentJokerDie(Die die, DieColor colorOverride)
		{
			dice.Remove(die);
			currentRound.AddOpponentJokerDie(die, colorOverride);
			whoseTurn = Turn.Player;
		}

		/// <summary>
		/// Moves points of the opponent's category to the player's; with <paramref name="multiplyByAuxiliary"/> the
		/// amount is multiplied by the number of heroes and auxiliaries of the player's hero.
		/// </summary>
		public void StealCategory(int index, int amount, bool multiplyByAuxiliary)
		{
			if (multiplyByAuxiliary)
			{
				amount *= playerHeroRecord.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
			}

			currentRound.StealCategory(index, amount);
		}

		public void SwapCategories(Combatant fromPlayer, int fromIndex, Combatant toPlayer, int toIndex)
		{
			currentRound.SwapCategories(fromPlayer, fromIndex, toPlayer, toIndex);
		}

		/// <summary>
		/// Applies the result of a round (positive in favour of the player).
		/// </summary>
		public virtual void ApplyResult(int result, bool showMessage)
		{
			finalResult += result;
		}

		/// <summary>
		/// Ends the duel: the heroes leave it and <see cref="OnFinishedDuel"/> is raised with the result.
		/// </summary>
		public void FinishDuel()
		{
			SetCurrentDuel(null);

			DuelResult result = new DuelResult(this, GetWinner(), finalResult);

			if (OnFinishedDuel != null)
			{
				OnFinishedDuel(result);
			}
		}

		/// <summary>
		/// The winner by the final result; a tie has no winner.
		/// </summary>
		protected virtual Combatant GetWinner()
		{
			return finalResult > 0 ? Combatant.Player : (finalResult < 0 ? Combatant.Opponent : Combatant.None);
		}

		private void SetCurrentDuel(AbstractDuel duel)
		{
			if (playerHeroRecord)
			{
				if (playerHeroRecord.CaravanRecord != null)
				{
					playerHeroRecord.CaravanRecord.CurrentDuel = duel;
				}

				playerHeroRecord.CurrentDuel = duel;
			}

			if (opponentHeroRecord)
			{
				if (opponentHeroRecord.CaravanRecord != null)
				{
					opponentHeroRecord.CaravanRecord.CurrentDuel = duel;
				}

				opponentHeroRecord.CurrentDuel = duel;
			}
		}
	}
}
