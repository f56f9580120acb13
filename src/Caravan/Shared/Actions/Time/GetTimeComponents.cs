/*
 * Splits a time value into days, hours and minutes through CaravanTime, and writes each into its
 * own int parameter reference once per state enter.
 */
using Caravan.Attributes;
using Caravan.GameTime;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("Caravan Time/Get Time Components")]
    public class GetTimeComponents : TimeAction
    {
        [SerializeField, Time(AllowedType = ParameterAttribute.Type.All)]
        private FloatParameter time;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private IntParameter days;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private IntParameter hours;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private IntParameter minutes;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            CaravanTime timespan = new CaravanTime(this.time);

            // All three outputs are read from the same CaravanTime, so they describe the same
            // input value.
            this.days.Value = timespan.Days;
            this.hours.Value = timespan.Hours;
            this.minutes.Value = timespan.Minutes;
        }
    }
}
