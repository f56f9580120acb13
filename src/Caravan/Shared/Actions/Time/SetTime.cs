/*
 * On state enter, sets the game time manager's clock to the configured time value, replacing the
 * current game time.
 */
using Caravan.Attributes;
using Caravan.GameTime;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("Caravan Time/Set Time")]
    public class SetTime : TimeAction
    {
        [SerializeField, Time(AllowedType = ParameterAttribute.Type.All)]
        private FloatParameter time;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            GameTimeManager.Instance.SetGameTime(this.time.Value);
        }
    }
}
