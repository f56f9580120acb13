using elbeRo;

using UnityEngine;

namespace Caravan.UI.Dialogs
{
    /// <summary>
    /// Simple class that shows the a background skill item. Its alpha is set depending if its active or not. If its inactive, its going to show the skill number
    /// </summary>
    [AddComponentMenu("Caravan/UI/Dialogs/Hero Info: Skill Background Item")]
    public class UISkillBackgroundItem : CachedMonoBehaviour
    {
        #region UI Components

        [VerifyNotNull]
        [SerializeField]
        UILabel label;
        #endregion

        /// <summary>
        /// the skill number of this inactive item (= required rank in order to unlock it)
        /// </summary>
        int unlockRank = 0;

        /// <summary>
        /// Unlocked items become fully transparent (alpha 0), so only locked slots show their rank.
        /// </summary>
        public void UpdateData(bool isUnlocked, int unlockRank)
        {
            this.unlockRank = unlockRank;
            label.text = "[b]" + unlockRank.ToString() + "[-]";
            GetComponent<UIWidget>().alpha = isUnlocked ? 0f : 1f;
        }

        void OnTooltip(bool show)
        {
            // A rank of zero or below shows no tooltip, which includes the -1 set when the item
            // returns to the pool.
            if (unlockRank > 0)
            {
                string tooltip = Localizer.Get("Tooltip.Generic.HeroInfoSkillUnlock").Substitute("RANK", unlockRank);
                UI.Tooltip.UIGenericTooltip.Show(show ? tooltip : null);
            }
        }

        void OnReturnedToPool()
        {
            // -1 suppresses the tooltip until UpdateData assigns a real rank.
            unlockRank = -1;
        }
    }
}
