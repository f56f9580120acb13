/*
 * Switches hotkeys on or off on state enter. DisableHotkeys takes the opposite flag, so enable set
 * to true passes false and enable set to false passes true.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using Caravan.UI;
using elbeRo;
using elbeRo.Statemachine.Actions.UI;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Show HUD")]
    public class EnableHotkeys : AbstractUIAction
    {
        [SerializeField]
        private bool enable;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            UIHotkey.DisableHotkeys(!enable);
        }
    }
}
