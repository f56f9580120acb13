using elbeRo.UI.Menu;

namespace Caravan.UI
{
    /// <summary>
    /// A menu of the MenuManager that exists once and can be reached through Instance (the menu analogue of AbstractModalDialog).
    /// </summary>
    public abstract class UIMenuSingleton<T> : Menu where T : UIMenuSingleton<T>
    {
        /// <summary>
        /// The menu instance, set when the menu wakes up.
        /// </summary>
        public static T Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            Instance = (T)this;
        }

        protected virtual void OnDisable()
        {
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            base.OnDestroy();
        }
    }
}
