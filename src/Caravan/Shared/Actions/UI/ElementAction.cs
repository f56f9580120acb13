/*
 * Base for UI element actions. Element returns the UIElementId held in the element parameter when
 * there is one, and otherwise falls back to the element looked up by id on state enter.
 */
using Caravan.UI;
using elbeRo.Statemachine;
using elbeRo.Statemachine.Actions.UI;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("")]
    public class ElementAction : AbstractUIAction
    {
        [SerializeField, HideInInspector]
        private string id;

        [SerializeField, HideInInspector, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference, ClassType = typeof(UIElementId))]
        private ObjectParameter element;

        private UIElementId internalElement;

        protected UIElementId Element
        {
            get
            {
                UIElementId parameterElement = this.element.Value as UIElementId;
                return parameterElement ? parameterElement : this.internalElement;
            }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // Subclasses read Element only after calling base.OnStateEnter, so this lookup must
            // run first for the id fallback to be filled.
            this.internalElement = UIElementId.FindElement(this.id);
        }
    }
}
