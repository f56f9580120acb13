/*
 * On state enter, hides the resolved UI element, and skips the call when neither the element
 * parameter nor the id lookup gives one.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using Caravan.UI;
using elbeRo;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Hide Element")]
    public class HideElement : ElementAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.Element)
            {
                this.Element.Hide();
            }
        }
    }
}
