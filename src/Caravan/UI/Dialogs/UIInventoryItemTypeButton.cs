/*
 * Switches a button between two looks: Activate(true) shows the isActive object and hides
 * inactive, and Activate(false) does the opposite.
 */
using elbeRo;

using UnityEngine;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/Inventory: ItemType Button")]
    public class UIInventoryItemTypeButton : CachedMonoBehaviour
    {
        [VerifyNotNull]
        [SerializeField]
        GameObject isActive;

        [VerifyNotNull]
        [SerializeField]
        GameObject inactive;

        public void Activate(bool activate)
        {
            NGUITools.SetActive(isActive, activate);
            NGUITools.SetActive(inactive, !activate);
        }
    }
}
