/*
 * On state enter, writes the resolved UI element into the object parameter, taking the element
 * parameter first and otherwise whatever the id lookup returned.
 */
using Caravan.UI;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Get an UI Element by Id")]
    public class GetUIElementById : ElementAction
    {
        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private ObjectParameter result;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            this.result.Value = this.Element;
        }
    }
}
