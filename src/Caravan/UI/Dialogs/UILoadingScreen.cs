/*
 * Loading screen as a modal dialog: Show takes only a completion callback, and UpdateData has
 * nothing to fill.
 */
namespace Caravan.UI.Dialogs {
    using elbeRo.UI;
    using UnityEngine;

    [AddComponentMenu("Caravan/UI/Dialogs/Loading Screen")]
    public class UILoadingScreen : AbstractModalDialog<UILoadingScreen> {
        public void Show(System.Action onCompleted) {
            this.ShowInternal(null, onCompleted);
        }

        public override void UpdateData() {
        }
    }
}
