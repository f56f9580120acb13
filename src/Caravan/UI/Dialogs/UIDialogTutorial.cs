using UnityEngine;

namespace Caravan.UI.Dialogs
{
    /// <summary>
    /// A tutorial panel shown over a dialog. While one is visible, Escape does not close the dialogs below it; the
    /// panel is closed with its close button.
    /// </summary>
    [AddComponentMenu("Caravan/UI/Dialogs/Dialog Tutorial")]
    public class UIDialogTutorial : CachedMonoBehaviour
    {
        [SerializeField]
        private GameObject closeButton;

        private static int visibleCount;

        /// <summary>
        /// Whether a tutorial panel is visible.
        /// </summary>
        public static bool IsVisible
        {
            get { return visibleCount > 0; }
        }

        protected override void Awake()
        {
            base.Awake();

            if (closeButton)
            {
                UIEventListener.Get(closeButton).onClick = HandleCloseButtonClickEvent;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            visibleCount++;
        }

        private void OnDisable()
        {
            visibleCount--;
        }

        private void HandleCloseButtonClickEvent(GameObject button)
        {
            NGUITools.SetActive(cachedGameObject, false);
        }
    }
}
