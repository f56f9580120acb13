using Caravan.Agent;
using Caravan.Duel;
using Caravan.UI.Dialogs.Duel;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    /// <summary>
    /// Starts a fight against the agent: the combat screen opens and the player picks the hero who fights.
    /// </summary>
    [AddComponentMenu("UI/Start Combat")]
    public class StartCombat : AgentAction
    {
        [SerializeField]
        private CombatSetup combatSetup = new CombatSetup();

        public CombatSetup CombatSetup
        {
            get { return combatSetup; }
        }

        public HeroRecord Opponent
        {
            get { return GetAgentRecord() as HeroRecord; }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            HeroRecord opponent = Opponent;

            if (opponent)
            {
                UICombat.Instance.Show(null, opponent, combatSetup);
            }
        }
    }
}
