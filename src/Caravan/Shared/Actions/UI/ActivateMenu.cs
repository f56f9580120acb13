using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Serialization.Attributes;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Activate Menu")]
    public class ActivateMenu : MenuAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            MenuManager.Instance.ActivateMenu(this.menuName);
        }
    }
}
