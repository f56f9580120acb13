using Caravan.Duel;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    public class UIDieDropZone : UICaravanDragDropContainer
    {
        [SerializeField] private DieColor allowedColor;

        /// <summary>
        /// Accepts only UIDie items whose die matches allowedColor or is a Joker. Even then, the
        /// base container check still has to pass.
        /// </summary>
        public override bool CanDropItem(UICaravanDragDropItem item)
        {
            UIDie die = item.GetComponent<UIDie>();

            // Accept only the items that are UIDie instances
            if (die)
            {
                // Jokers are allowed as well
                if (die.Die.Color == allowedColor || die.Die.Color == DieColor.Joker)
                {
                    return base.CanDropItem(item);
                }
            }

            return false;
        }
    }
}
