/*
 * On state enter, asks the menu manager singleton to activate the menu named by the inherited
 * menuName field.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Statemachine.Actions.UI;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Activate Menu")]
    public class ActivateMenu : AbstractMenuAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            MenuManager.Instance.ActivateMenu(this.menuName);
        }
    }
}
