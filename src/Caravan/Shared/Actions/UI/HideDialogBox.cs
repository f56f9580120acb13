using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using Caravan.UI.Dialogs;
using elbeRo;
using elbeRo.Serialization.Attributes;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Hide DialogBox")]
    public class HideDialogBox : UIAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            UIDialogBox.Instance.Hide();
        }
    }
}
