/*
 * Turns a time value into a CaravanTime and writes its total minute count to an int parameter on
 * state enter. The (int) cast drops any fractional part, so 90.9 minutes become 90.
 */
using Caravan.Attributes;
using Caravan.GameTime;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("Caravan Time/Get Total Minutes")]
    public class GetTotalMinutes : TimeAction
    {
        [SerializeField, Time(AllowedType = ParameterAttribute.Type.All)]
        private FloatParameter time;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private IntParameter result;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            CaravanTime timespan = new CaravanTime(this.time);

            this.result.Value = (int)timespan.TotalMinutes;
        }
    }
}
