/*
 * On state enter, subtracts timeB from timeA and writes the difference to the result parameter.
 * The order matters: for example, 5 minus 8 gives -3, so a timeA earlier than timeB yields a
 * negative span.
 */
using Caravan.Attributes;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("Caravan Time/Get Timespan")]
    public class GetTimeSpan : TimeAction
    {
        [SerializeField, Time(AllowedType = ParameterAttribute.Type.All)]
        private FloatParameter timeA;

        [SerializeField, Time(AllowedType = ParameterAttribute.Type.All)]
        private FloatParameter timeB;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private FloatParameter result;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            this.result.Value = this.timeA.Value - this.timeB.Value;
        }
    }
}
