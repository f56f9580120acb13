/*
 * Marks one inventory grid cell as usable or not by showing either activeBackground or
 * inactiveBackground; UIInventory calls UpdateData once for each cell it builds.
 */
using UnityEngine;

namespace Caravan.UI
{
    [AddComponentMenu("Caravan/UI/Inventory/Item Background")]
    public class UIInventoryItemBackground : CachedMonoBehaviour
    {
        #region attributes

        [SerializeField]
        GameObject activeBackground;

        [SerializeField]
        GameObject inactiveBackground;

        #endregion

        #region public interface

        public void UpdateData(bool enabled)
        {
            NGUITools.SetActive(activeBackground, enabled);
            NGUITools.SetActive(inactiveBackground, !enabled);
        }

        #endregion
    }
}
