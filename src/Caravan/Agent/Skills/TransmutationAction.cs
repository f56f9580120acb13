/*
 * Skill action that removes one randomly chosen trading good matching the type mask from the
 * caravan inventory and grants water in return. IsExecutable requires at least one matching
 * trading good.
 */
using System;
using Caravan.Buffs;
using Caravan.GameTime;
using Caravan.ItemSystem;
using UnityEngine;

namespace Caravan.Agent.Skills
{
    /// <summary>
    /// A skill which transmutes a random trading good from the player inventory into water.
    /// </summary>
    [AddComponentMenu("Transmutation")]
    public class TransmutationAction : SkillAction
    {
        [SerializeField] [EnumFlagMask]
        private TradingGoodType type = (TradingGoodType)(-1);
        [SerializeField]
        private int amountOfWaterReward = 5;

        public override bool IsExecutable(HeroRecord hero) {
            return base.IsExecutable(hero) && hero.CaravanRecord.Inventory.GetFilteredItems(ItemType.TradingGood, (int)type).Count > 0;
        }

        public override void Execute (HeroRecord hero, SkillRecord skillRecord) {
            base.Execute(hero, skillRecord);
            var tradingGoods = hero.CaravanRecord.Inventory.GetFilteredItems(ItemType.TradingGood, (int)type);
            if(tradingGoods != null && tradingGoods.Count > 0) {
                // The integer overload of Random.Range excludes its upper bound, so the index
                // always lies between 0 and Count - 1.
                var itemToRemove = tradingGoods[UnityEngine.Random.Range(0, tradingGoods.Count)];
                if(hero.CaravanRecord.Inventory.RemoveItem(itemToRemove, false)) {                           
                    // Water is added only if the removal succeeded. Example: if GetNumberOfAgents
                    // returns 3, the default reward of 5 adds 15 water.
                    int numberOfAgents = hero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
                    hero.CaravanRecord.AddWater(amountOfWaterReward * numberOfAgents);

                }
            }
        }
    }
}
