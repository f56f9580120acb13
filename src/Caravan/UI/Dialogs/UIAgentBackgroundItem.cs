/*
 * Shows a slot that is either locked or unlocked. While the slot is locked, its unlock rank is
 * printed in bold NGUI markup and offered in a tooltip. OnTooltip reads the rank and state stored
 * by UpdateData, so UpdateData must run first.
 */
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs {
    using Caravan.UI.Tooltip;

    [AddComponentMenu("Caravan/UI/Dialogs/Hero Info: Agent Background Item")]
    public class UIAgentBackgroundItem : CachedMonoBehaviour {
        [SerializeField]
        private SerializedSprite lockedImage;

        [SerializeField]
        private SerializedSprite unlockedImage;

        [SerializeField, VerifyNotNull]
        private UISprite widget;

        [SerializeField, VerifyNotNull]
        private UILabel label;

        private int  unlockRank;
        private bool isUnlocked;

        public void UpdateData(bool isUnlocked, int unlockRank) {
            this.unlockRank = unlockRank;
            this.isUnlocked = isUnlocked;
            label.text      = "[b]" + unlockRank.ToString() + "[-]";
            widget.ApplySerializedSprite(isUnlocked ? unlockedImage : lockedImage);
            label.cachedGameObject.SetActive(!isUnlocked);
        }

        /// <summary>
        /// A tooltip appears only for a locked slot with an unlock rank above 0. In any other case,
        /// nothing is shown or hidden.
        /// </summary>
        void OnTooltip(bool show) {
            if (unlockRank > 0 && !isUnlocked) {
                var text = Localizer.Get("Tooltip.Generic.HeroInfoSlotUnlock");
                text = text.Substitute("RANK", unlockRank);
                UIGenericTooltip.Show(show ? text : null);
            }
        }
    }
}
