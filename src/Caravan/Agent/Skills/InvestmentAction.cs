using UnityEngine;

namespace Caravan.Agent.Skills
{
    /// <summary>
    /// A skill which refreshes the supply and demand of the current encounter (trading).
    /// </summary>
    [AddComponentMenu("Investment")]
    public class InvestmentAction : SkillAction
    {
        /// <summary>
        /// Only executable while the hero is in an encounter, on top of the base checks.
        /// </summary>
        public override bool IsExecutable(HeroRecord hero)
        {
            return base.IsExecutable(hero) && hero.CurrentEncounterRecord;
        }

        public override void Execute(HeroRecord hero, SkillRecord skillRecord)
        {
            base.Execute(hero, skillRecord);
            // Checked again because Execute does not rely on IsExecutable having been called
            // first.
            if (hero.CurrentEncounterRecord) 
            {
                hero.CurrentEncounterRecord.RefreshSupplyAndDemand();
            }
        }
    }
}
