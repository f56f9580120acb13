/*
 * On state enter, hides the dialog box through its singleton instance, with no condition or target
 * to configure.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using Caravan.UI.Dialogs;
using elbeRo;
using elbeRo.Statemachine.Actions.UI;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Hide DialogBox")]
    public class HideDialogBox : AbstractUIAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            UIDialogBox.Instance.Hide();
        }
    }
}
