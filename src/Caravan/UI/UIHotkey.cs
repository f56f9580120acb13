using UnityEngine;

namespace Caravan.UI
{
    /// <summary>
    /// Clicks its button when the hotkey is pressed. All hotkeys are switched off while a dialog
    /// (or a state machine action) disables them.
    /// </summary>
    [AddComponentMenu("Caravan/UI/Hotkey")]
    public class UIHotkey : CachedMonoBehaviour
    {
        private static int disableCount;

        [SerializeField]
        private KeyCode key = KeyCode.None;

        /// <summary>
        /// Disables (true) or enables again (false) all hotkeys. Calls nest: hotkeys work again when every
        /// disable has been matched by an enable.
        /// </summary>
        public static void DisableHotkeys(bool disable)
        {
            disableCount = Mathf.Max(0, disableCount + (disable ? 1 : -1));
        }

        protected virtual void Update()
        {
            if (disableCount == 0 && key != KeyCode.None && Input.GetKeyDown(key))
            {
                UICamera.Notify(cachedGameObject, "OnClick", null);
            }
        }
    }
}
