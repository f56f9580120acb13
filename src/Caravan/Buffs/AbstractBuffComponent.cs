using System;
using System.Collections.Generic;
using System.Globalization;
using Caravan.Agent;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// This class adds information about the buff. This class gets inherited by every single buff component type. <br/>
    /// The information will be displayed in the "Details" tab when the buff is selected in the bottom left corner.
    /// </summary>
    [AddComponentMenu("")]
    public abstract class AbstractBuffComponent : ScriptableObject
    {
        /// <summary>
        /// Serialized but hidden from the inspector. Code can read it only through Guid.
        /// </summary>
        [SerializeField, HideInInspector]
        string subAssetGuid;
        public string Guid { get { return subAssetGuid; } }

        /// <summary>
        /// Empty hook. Overrides call base.OnEnable() first and then ensure their serialized lists
        /// are not null.
        /// </summary>
        protected virtual void OnEnable()
        {
        }

        /// <summary>
        /// This function creates a appropriate buffController class - which applies the buff in game.
        /// </summary>
        /// <param name="buffRecord">The record of the main buff (which is not a children)</param>
        /// <param name="record">The record of the buff subcomponent</param>
        /// <returns>Buff controller which is called in main buff when: Agent/source moving, does a fight or enters a new tile.</returns>
        public abstract IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record);

        /// <summary>
        /// This function creates the record of the buff subcomponent.
        /// </summary>
        /// <returns>Creates subcomponent record - Which contains variables representing additional information that only exists inside this subcomponent.
        /// Most subcomponents do not need this functionality - which means they return a plain <see cref="BuffComponentRecord"/></returns>
        public abstract BuffComponentRecord CreateRecord();

        /// <summary>
        /// This function get's called everytime if the buff is shown in bottom left corner or
        /// on top of card, as a tool tip - which tells the coresponding values.
        /// </summary>
        /// <param name="list">A list with all the buff informations which will be shown gathered from all buff components.</param>
        /// <param name="hero">The hero the buff is placed on (a child class of Agent).</param>
        /// <param name="componentRecord">The record of the buff subcomponent – most subcomponents do not need this functionality and can ignore this parameter.</param>
        public abstract void GetBuffValueDisplays(ref List<BuffValueDisplay> list, HeroRecord hero, BuffComponentRecord componentRecord);

        /// <summary>
        /// Formats a buff value for the details tab or tooltip. A null targetHero counts as one
        /// agent. Any FunctionType other than the three handled here returns null.
        /// </summary>
        public static string GetValueString(float value, HeroRecord targetHero, FunctionType functionType, bool multiplyByAux)
        {
            if (functionType == FunctionType.Additive)
            {
                float val = value;
                if (multiplyByAux)
                {
                    // Additive values scale linearly with the agent count. For example, 5 with a
                    // count of 3 gives "+15".
                    int numberOfAgents = targetHero ? targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary) : 1;
                    val *= numberOfAgents;
                }

                // Zero also gets "+". Negative values already carry a minus from ToString(), which
                // uses the current culture rather than the localized one.
                string prefix = val >= 0 ? "+" : string.Empty;
                return prefix + val.ToString();
            }

            if (functionType == FunctionType.Multiplicative)
            {
                float per = value;
                if (multiplyByAux)
                {
                    int numberOfAgents = targetHero ? targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary) : 1;
                    // Multiplicative factors compound per agent. For example, 1.1 with 3 agents
                    // gives 1.1^3 = 1.331, shown as +33%.
                    per = Mathf.Pow(per, numberOfAgents);
                }

                // The culture name comes from the localization table. CreateSpecificCulture throws
                // if that entry is not a valid culture name.
                CultureInfo culture = CultureInfo.CreateSpecificCulture(Localizer.Get("CultureInfo"));
                // The factor is shown as its distance from 1. Any factor not above 1 takes the
                // minus branch, so 0.8 becomes "-20%".
                if(per > 1)
                    return "+" +(per - 1).ToString("P0", culture);
                return "-" + (1 - per).ToString("P0", culture);
            }

            if (functionType == FunctionType.Cumulative)
            {
                float per = value;
                if (multiplyByAux)
                {
                    int numberOfAgents = targetHero ? targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary) : 1;
                    // Cumulative values are fractions that add up per agent. For example, 0.05
                    // with 3 agents gives 0.15, shown as +15%.
                    per *= numberOfAgents;
                }
                
                CultureInfo culture = CultureInfo.CreateSpecificCulture(Localizer.Get("CultureInfo"));
                if(per >= 0)
                    return "+" + per.ToString("P0", culture);
                // Abs keeps the P0 format from adding a second minus sign.
                return "-" + Mathf.Abs(per).ToString("P0", culture);
            }

            // Callers place this result directly into BuffValueDisplay.value.
            return null;
        }
    }
}
