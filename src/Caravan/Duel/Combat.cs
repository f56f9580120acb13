using Caravan.Agent;
using Caravan.Buffs;

namespace Caravan.Duel
{
	/// <summary>
	/// A fight: the heroes duel with their battle stats (offense, defense, guile). Each round's result is dealt
	/// as damage to the losing side's sub caravan; the fight ends early when one of the heroes dies.
	/// </summary>
	public class Combat : AbstractDuel
	{
		private CombatSetup combatSetup;

		public Combat(HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, int numberOfRounds, CombatSetup combatSetup)
			: base(playerHeroRecord, opponentHeroRecord, numberOfRounds)
		{
			this.combatSetup = combatSetup;
		}

		public override DuelType Type => DuelType.Combat;

		public CombatSetup CombatSetup => combatSetup;

		public override bool HasNextRound => base.HasNextRound && PlayerHeroRecord.IsAlive && OpponentHeroRecord.IsAlive;

		public override IntStat[] GetStats(HeroRecord heroRecord)
		{
			HeroAttributes attributes = heroRecord.Attributes;
			return new IntStat[3] { attributes.offense, attributes.defense, attributes.guile };
		}

		public override void ApplyResult(int result, bool showMessage)
		{
			base.ApplyResult(result, showMessage);

			if (result > 0)
			{
				Damage(OpponentHeroRecord, result, showMessage);
			}
			else if (result < 0)
			{
				Damage(PlayerHeroRecord, -result, showMessage);
			}
		}

		protected override Combatant GetWinner()
		{
			if (!OpponentHeroRecord.IsAlive)
			{
				return Combatant.Player;
			}

			if (!PlayerHeroRecord.IsAlive)
			{
				return Combatant.Opponent;
			}

			return base.GetWinner();
		}

		private static void Damage(HeroRecord heroRecord, int points, bool showMessage)
		{
			SubCaravanRecord subCaravan = heroRecord.GetSubCaravan();

			if (subCaravan != null)
			{
				subCaravan.RemoveHealth(points, true, showMessage, AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal | AgentBehaviourType.Hero, CauseOfDeath.KilledInBattle);
			}
			else
			{
				heroRecord.RemoveHealthPoints(points, true, showMessage, CauseOfDeath.KilledInBattle);
			}
		}
	}
}
