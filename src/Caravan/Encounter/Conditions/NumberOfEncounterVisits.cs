/*
 * Compares how many times an encounter has been visited, read from its record, with a threshold
 * using the chosen comparer.
 */
using Caravan.Encounter.Conditions;
using elbeRo.Database;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
    [AddComponentMenu("Encounter/Number of Visits")]
    public class NumberOfEncounterVisits : MapElementCondition
    {
        [SerializeField]
        private EncounterSettings encounter;

        [SerializeField]
        private int numberOfVisits = 1;

        [SerializeField]
        private bool self = true;

        [SerializeField]
        private Comparer comparer = Comparer.Less;

        public override bool Validate(ConditionContext context = null)
        {
            // The context is used only as a gate: without one the check is false, even though its
            // values are never read.
            if (context != null)
            {
                // When self is true, the parent element's id is used; otherwise the assigned
                // encounter's id, or IdAsset.InvalidId if no encounter is assigned.
                string id = self ? Parent.Id : encounter ? encounter.Id : IdAsset.InvalidId;
                EncounterSettings settings;

                if (Data.TryGetAsset(id, out settings))
                {
                    // The record is obtained through CreateOrLoadRecord and checked before its
                    // visit count is read.
                    EncounterRecord settingsRecord = EncounterUtility.CreateOrLoadRecord(settings);

                    if (settingsRecord)
                    {
                      return StatemachineUtils.CompareInt(settingsRecord.NumVisits, numberOfVisits, comparer);
                    }
                }
            }

            return false;
        }
    }
}
