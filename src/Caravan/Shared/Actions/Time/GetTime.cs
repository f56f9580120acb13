/*
 * Writes the game time manager's current time into the result parameter on state enter. With
 * everyFrame set, it writes it again on each update, so the parameter follows the clock while the
 * state is active.
 */
using Caravan.GameTime;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("Caravan Time/Get Time")]
    public class GetTime : TimeAction
    {
        [SerializeField]
        private bool everyFrame = false;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private FloatParameter result;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            this.result.Value = GameTimeManager.Instance.Time;
        }

        public override void OnStateUpdated()
        {
            base.OnStateUpdated();

            if (this.everyFrame)
            {
                this.result.Value = GameTimeManager.Instance.Time;
            }
        }
    }
}
