/*
 * Compares a route's visit count from the world record with a threshold. It fails when the context
 * is null or when no route record exists for the chosen id.
 */
using Caravan.Encounter.Conditions;
using Caravan.Route;
using elbeRo.Database;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
    [AddComponentMenu("Route/Number of Visits")]
    public class NumberOfRouteVisits : MapElementCondition
    {
        [SerializeField]
        private RouteSettings route;

        [SerializeField]
        private int numberOfVisits = 1;

        [SerializeField]
        private bool self = true;

        [SerializeField]
        private Comparer comparer = Comparer.Less;

        public override bool Validate(ConditionContext context = null)
        {
            if (context != null)
            {
                RouteRecord record;
                // When self is true, the parent element's id is used; otherwise the assigned
                // route's id, or IdAsset.InvalidId if no route is assigned.
                string id = self ? Parent.Id : route ? route.Id : IdAsset.InvalidId;

                if (LocalPlayer.Instance.Record.WorldRecord.Routes.TryGetByAssetId(id, out record))
                {
                    return StatemachineUtils.CompareInt(record.NumVisits, numberOfVisits, comparer);
                }
            }

            return false;
        }
    }
}
