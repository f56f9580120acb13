/*
 * Skill action that starts category swapping on the open combat or barter screen, checked in that
 * order, and passes along the two swap flags. Its executability rule is the same as the
 * stat-stealing action's: an enabled duel type, at least one die, and the player's turn.
 */
using Caravan.Duel;
using Caravan.UI.Dialogs.Duel;
using UnityEngine;

namespace Caravan.Agent.Skills
{
    /// <summary>
    /// A skill which performs a swap modifiers of given duel dice. 
    /// </summary>
    [AddComponentMenu("Swap Duel Category")]
    public class SwapDuelCategoryAction : SkillAction
    {
        /// <summary>
        /// All four flags default to false, so a new instance is never executable until a duel type
        /// is enabled in the inspector.
        /// </summary>
        [SerializeField] private bool canExecuteInCombat = false;
        [SerializeField] private bool canExecuteInBarter = false;
        [SerializeField] private bool canSwapWithOpponent = false;
        [SerializeField] private bool canSwapWithSelf = false;

        public override void Execute(HeroRecord hero, SkillRecord skillRecord)
        {
            base.Execute(hero, skillRecord);
            // Execute does not call IsExecutable again. It goes only by which UI singleton is
            // active and enabled, and does nothing when neither enabled screen is.
            if (canExecuteInCombat && UICombat.Instance.isActiveAndEnabled)
            {
                UICombat.Instance.StartCategorySwapping(canSwapWithSelf, canSwapWithOpponent);
            }
            else if (canExecuteInBarter && UIBarter.Instance.isActiveAndEnabled)
            {
                UIBarter.Instance.StartCategorySwapping(canSwapWithSelf, canSwapWithOpponent);
            }
        }

        public override bool IsExecutable(HeroRecord hero)
        {
            // No duel, or a duel that is neither Combat nor Barter, returns false.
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
