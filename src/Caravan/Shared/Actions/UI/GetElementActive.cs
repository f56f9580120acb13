/*
 * Writes whether a UI element's GameObject is active by its own flag (activeSelf, which ignores
 * parent objects) into a bool parameter. It does so on state enter and, with everyFrame, on each
 * update.
 */
using Caravan.UI;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Get Element Active")]
    public class GetElementActive : ElementAction
    {
        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private BoolParameter result;

        [SerializeField]
        private bool everyFrame = false;

        private GameObject cachedElement;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.Element)
            {
                // Caching the GameObject saves each update from resolving Element again; updates
                // run only after an element was found here.
                this.cachedElement = this.Element.cachedGameObject;
                this.result.Value = this.cachedElement.activeSelf;
            }
        }

        public override void OnStateUpdated()
        {
            base.OnStateUpdated();

            if (this.everyFrame && this.cachedElement)
            {
                this.result.Value = this.cachedElement.activeSelf;
            }
        }
    }
}
