/*
 * Skill action that starts the stat-stealing interaction on the open duel screen, checking combat
 * first and barter second, each only if its flag allows it. IsExecutable permits the skill only
 * during a duel of an enabled kind that still has dice and where it is the player's turn. The
 * amount and the auxiliary flag are passed to the UI unchanged.
 */
using Caravan.Duel;
using Caravan.UI.Dialogs.Duel;
using UnityEngine;

namespace Caravan.Agent.Skills
{
    /// <summary>
    /// A skill which steals modifiers of given duel dice and reverses such stats for hero's dice. 
    /// </summary>
    [AddComponentMenu("Steal Duel Stats")]
    public class StealDuelStatsAction : SkillAction
    {
        /// <summary>
        /// By default combat is allowed and barter is not.
        /// </summary>
        [SerializeField] private bool canExecuteInBarter = false;
        [SerializeField] private bool canExecuteInCombat = true;
        [SerializeField] private int amount = 5;
        [SerializeField] private bool multiplyByAuxiliary = false;

        public override void Execute(HeroRecord hero, SkillRecord skillRecord)
        {
            base.Execute(hero, skillRecord);
            // If both screens were active, only combat is handled, because the else-if stops at
            // the first match. If neither enabled screen is active, nothing happens.
            if (canExecuteInCombat && UICombat.Instance.isActiveAndEnabled)
            {
                UICombat.Instance.StartStealingStats(amount, multiplyByAuxiliary);
            }
            else if (canExecuteInBarter && UIBarter.Instance.isActiveAndEnabled)
            {
                UIBarter.Instance.StartStealingStats(amount, multiplyByAuxiliary);
            }
        }

        public override bool IsExecutable(HeroRecord hero)
        {
            // The duel type is tested with "is", so no duel or any other duel type falls through
            // to false.
            if (canExecuteInCombat && hero.CurrentDuel is Combat)
            {
                var duel = (AbstractDuel)hero.CurrentDuel;
                return duel.Dice.Count > 0 && duel.WhoseTurn == Turn.Player;
            }
            else if (canExecuteInBarter && hero.CurrentDuel is Barter)
            {
                var duel = (AbstractDuel)hero.CurrentDuel;
                return duel.Dice.Count > 0 && duel.WhoseTurn == Turn.Player;
            }
            return false;
        }
    }
}
