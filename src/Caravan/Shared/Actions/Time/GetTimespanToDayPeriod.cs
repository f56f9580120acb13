/*
 * On state enter, measures the span from the current time of day to the start time of the chosen
 * day period (Morning by default) and writes it into the result parameter.
 */
using Caravan.GameTime;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("Caravan Time/Gets the Timespan to Day Period")]
    public class GetTimespanToDayPeriod : TimeAction
    {
        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private FloatParameter result;

        [SerializeField]
        private DayPeriod dayPeriod = DayPeriod.Morning;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            CaravanTime currentTime = GameTimeManager.Instance.Time.GetTimeOfDay();
            CaravanTime targetTime = GameTimeManager.GetTimeOfDay(this.dayPeriod);

            // This branch is taken when the period's time of day lies before the current time of
            // day; it adds 24 hours to the target before the subtraction.
            if (targetTime < currentTime)
            {
                targetTime.AddHours(24);
            }

            result.Value = targetTime - currentTime;
        }
    }
}
