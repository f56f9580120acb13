/*
 * Keeps a serialized list of condition assets for a map element and reports whether they all pass,
 * with lookups of conditions by type. OnEnable creates the list when it is missing, so Validate
 * and the lookups can iterate it afterwards. Every loop skips list entries that fail the truth
 * test on the condition.
 */
using System;
using System.Collections.Generic;
using elbeRo;
using UnityEngine;
using Caravan.Encounter.Conditions;

namespace Caravan.WorldMap
{
    public class MapElementBase : IdAsset
    {
        [SerializeField]
        [HideInInspector]
        private List<MapElementCondition> conditions;

        [SerializeField] 
        private bool startActive = true;

        protected virtual void OnEnable()
        {
            if (conditions == null)
            {
                conditions = new List<MapElementCondition>();
            }
        }

        /// <summary>
        /// Returns true when every non-empty condition validates against the context, including
        /// when the list is empty, and stops at the first one that fails.
        /// </summary>
        public bool Validate(ConditionContext context = null)
        {
            for (int index = 0, count = conditions.Count; index < count; index++)
            {
                MapElementCondition condition = conditions[index];
                if (condition && !condition.Validate(context))
                {
                    return false;
                }
            }
            
            return true;
        }

        public MapElementCondition GetCondition(Type type)
        {
            for (int index = 0, count = conditions.Count; index < count; index++)
            {
                MapElementCondition condition = conditions[index];
                // IsAssignableFrom accepts the type itself and any subclass, so the first matching
                // condition in list order is returned.
                if (condition && type.IsAssignableFrom(condition.GetType()))
                {
                    return condition;
                }
            }

            return null;
        }
        
        public List<MapElementCondition> GetConditions(Type type)
        {
            // This local list shadows the field, which is why the loop reads the field through
            // this.conditions.
            List<MapElementCondition> conditions = new List<MapElementCondition>();
            for (int index = 0, count = this.conditions.Count; index < count; index++)
            {
                MapElementCondition condition = this.conditions[index];
                if (condition && type.IsAssignableFrom(condition.GetType()))
                {
                    conditions.Add(condition);
                }
            }

            return conditions;
        }

        public bool StartActive
        {
            get
            {
                return startActive;
            }
        }
    }
}
