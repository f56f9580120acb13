/*
 * Shows one of two child objects for a tab button: isActive when activated, inactive otherwise.
 */
using elbeRo;

namespace Caravan.UI.Dialogs.Guild {
    using UnityEngine;

    [AddComponentMenu("Caravan/UI/Dialogs/Guild: Button")]
    public class UIGuildWindowTabButton : CachedMonoBehaviour {
        [SerializeField, VerifyNotNull]
        private GameObject isActive;

        [SerializeField, VerifyNotNull]
        private GameObject inactive;

        public void Activate(bool activate) {
            NGUITools.SetActive(isActive, activate);
            NGUITools.SetActive(inactive, !activate);
        }
    }
}
