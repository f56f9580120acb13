using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.UI.Menu
{
    /// <summary>
    ///     Singleton that controls all the Menus.
    ///     Use it to Activate and Deactivate Menus
    /// </summary>
    [AddComponentMenu("ELBERO/UI/MenuManager")]
    public class MenuManager : MonoBehaviourSingleton<MenuManager>
    {
        ///
        /// Structure for storing variables related to queued activating Menus
        ///
        public class MenuActivationDelegate
        {
            /// <summary>
            ///     Initializes a new instance of the <see cref="MenuManager.MenuActivationDelegate"/> class.
            /// </summary>
            /// <param name="menu">Menu to activate.</param>
            /// <param name="onCompleted">Action to complete after the Menu is activated.</param>
            /// <param name="deactivateCurrent">How to deactivate the currently active Menu.</param>
            public MenuActivationDelegate(Menu menu, System.Action onCompleted, MenuDeactivationType deactivateCurrent)
            {
                Menu = menu;
                OnCompleted = onCompleted;
                DeactivateCurrent = deactivateCurrent;
            }

            /// <summary>
            ///     Gets the menu to activate.
            /// </summary>
            public Menu Menu { get; private set; }

            /// <summary>
            ///     Gets the action to complete after the Menu is activated.
            /// </summary>
            public System.Action OnCompleted { get; private set; }

            /// <summary>
            ///     Gets type of deactivation on the currently active menu.
            /// </summary>
            public MenuDeactivationType DeactivateCurrent { get; private set; }
        }

        [HideInInspector]
        [SerializeField]
        private string startMenu;

        [HideInInspector]
        [SerializeField]
        private string editorStartMenu;

        [HideInInspector]
        [SerializeField]
        private bool useEditorStartMenu;

        /// <summary>
        ///     All modal dialog windows in the scene.
        /// </summary>
        [ReorderableList]
        [SerializeField]
        private GameObject[] modalDialogs;

        private AudioObjectComponent currentMusic;

        /// <summary>
        ///     The current activated Menu.
        /// </summary>
        [HideInInspector]
        public Menu CurrentMenu { get; private set; }

        /// <summary>
        ///     Whether there is currently an pending tween/transtiion on the menu.
        /// </summary>
        public bool IsPendingTransition { get; private set; }

        /// <summary>
        ///     All the known Menus.
        /// </summary>
        private Dictionary<string, Menu> Menus = new Dictionary<string, Menu>();
        private LinkedList<Menu> navigationHistory = new LinkedList<Menu>();
        private Queue<MenuActivationDelegate> activationQueue = new Queue<MenuActivationDelegate>();

        ///
        /// Whether any dialog is active currently
        ///
        public bool IsAnyDialogActive
        {
            get
            {
                // One active dialog is enough. Dialogs are checked in list order.
                for (int i = 0; i < modalDialogs.Length; i++)
                {
                    if (modalDialogs[i].IsActive())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // Workaround: Bug fix where components with sprites will not be active & visible on start, unless its toggle at least once
            foreach (var dialog in modalDialogs)
            {
                NGUITools.SetActive(dialog, true);
                NGUITools.SetActive(dialog, false);
            }

            // Register the finished scene load listener
            SceneManager.OnFinishedLoadLevel += HandleFinishedLoadLevel;
            // Find all the menus under the Menu Manager
            Menus.Clear();
            // Includes inactive menus. Menu names are keys. A second menu with an existing name is
            // logged, left unregistered and not deactivated.
            var menus = GetComponentsInChildren<Menu>(true);
            foreach (var menu in menus)
            {
                if (Menus.ContainsKey(menu.name))
                {
                    Debug.LogError(string.Format("MenuManager already contains a menu with the name {0}", menu.name), menu);
                    continue;
                }
                // Every registered menu starts inactive. Only startMenu is activated, in OnStart.
                NGUITools.SetActive(menu.gameObject, false);
                Menus.Add(menu.name, menu);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // An unknown startMenu makes GetMenu return null. With no current menu, ActivateMenu
            // then only clears the pending flag.
            ActivateMenu(startMenu);
        }

        /// <summary>
        ///     Activate the menu with menuName immediately.
        /// </summary>
        /// <param name="menuName">Name of the menu to activate.</param>
        /// <param name="onCompleted">Optional function to call after activation is complete.</param>
        /// <param name="deactivateCurrent">Whether to deactivate the currently active menu.</param>
        public void ActivateMenu(string menuName, System.Action onCompleted = null, MenuDeactivationType deactivateCurrent = MenuDeactivationType.Deactivate)
        {
            var menu = GetMenu(menuName);
            ActivateMenu(menu, onCompleted, deactivateCurrent);
        }

        /// <summary>
        ///     Activate the menu with menuName immediately.
        /// </summary>
        /// <param name="menu">Menu to activate.</param>
        /// <param name="onCompleted">Optional function to call after activation is complete.</param>
        /// <param name="deactivateCurrent">Whether to deactivate the currently active menu.</param>
        public void ActivateMenu(Menu menu, System.Action onCompleted = null, MenuDeactivationType deactivateCurrent = MenuDeactivationType.Deactivate)
        {
            // Set before any branch. Each path must clear it, either directly or from a callback.
            IsPendingTransition = true;

            // If there's an menu active already
            if (CurrentMenu)
            {
                // If they're the same, don't do stuff
                if (menu == CurrentMenu)
                {
                    if (onCompleted != null)
                    {
                        onCompleted();
                    }
                    IsPendingTransition = false;
                    return;
                }

                // If the menu is playing a transition, queue the activation to occur later
                if (CurrentMenu.State == MenuState.Pending)
                {
                    var menuDelegate = new MenuActivationDelegate(menu, onCompleted, deactivateCurrent);
                    activationQueue.Enqueue(menuDelegate);
                    return;
                }
            }

            // Sent before CurrentMenu changes, so PreviousMenu is the menu being left. It is sent
            // even when menu is null.
            EventSystem.Instance.SendEvent(ObjectPoolManager.CreateObject<MenuSwitchEvent>(e =>
            {
                e.Menu = menu;
                e.PreviousMenu = CurrentMenu;
            }));

            // if a menu is currently active
            if (CurrentMenu)
            {
                // deactivate the current menu
                if (deactivateCurrent == MenuDeactivationType.Deactivate)
                {
                    // The new menu is activated only from the old menu's Deactivate callback. With
                    // waitTweenOut, it appears after the old menu's tween ends.
                    CurrentMenu.Deactivate(() =>
                    {
                        if (menu)
                        {
                            ActivateMenuInternal(menu, onCompleted);
                        }
                        else
                        {
                            IsPendingTransition = false;
                            if (onCompleted != null)
                            {
                                onCompleted();
                            }
                        }
                    });
                }
                else
                {
                    // Hide removes the previous menu without its transition. Any other
                    // non-Deactivate type leaves it visible behind the new one.
                    var prevMenu = CurrentMenu;

                    if (deactivateCurrent == MenuDeactivationType.Hide)
                    {
                        prevMenu.Hide();
                    }

                    if (menu)
                    {
                        ActivateMenuInternal(menu, onCompleted);
                    }
                    else
                    {
                        IsPendingTransition = false;
                        if (onCompleted != null)
                        {
                            onCompleted();
                        }
                    }
                }
            }
            // if no menu that's currently active, activate the menu immediately.
            else
            {
                if (menu)
                {
                    ActivateMenuInternal(menu, onCompleted);
                }
                else
                {
                    IsPendingTransition = false;
                    if (onCompleted != null)
                    {
                        onCompleted();
                    }
                }
            }
        }

        private void ActivateMenuInternal(Menu menu, System.Action onCompleted = null)
        {
            // Removing before adding keeps each menu at most once in history, at its most recent
            // position.
            navigationHistory.Remove(menu);
            navigationHistory.AddLast(menu);

            // Set before Activate, so ActivateMenu calls made from callbacks already see the new
            // menu as current.
            CurrentMenu = menu;

            // A menu that is already Active is only shown with transitions skipped. Its callback,
            // music and queue are handled at once.
            if (CurrentMenu.State != MenuState.Active)
            {
                CurrentMenu.Activate(() =>
                {
                    if (onCompleted != null)
                    {
                        onCompleted();
                    }

                    if (menu.Music != null)
                    {
                        PlayMusic(menu.Music);
                    }

                    // If there is anything in the queue, dequeue and activate it
                    if (activationQueue.Count > 0)
                    {
                        MenuActivationDelegate menuDelegate = activationQueue.Dequeue();
                        ActivateMenu(menuDelegate.Menu, menuDelegate.OnCompleted, menuDelegate.DeactivateCurrent);
                    }
                });
            }
            else
            {
                CurrentMenu.Show(true);
                if (onCompleted != null)
                {
                    onCompleted();
                }

                if (menu.Music != null)
                {
                    PlayMusic(menu.Music);
                }

                // If there is anything in the queue, dequeue and activate it
                if (activationQueue.Count > 0)
                {
                    MenuActivationDelegate menuDelegate = activationQueue.Dequeue();
                    ActivateMenu(menuDelegate.Menu, menuDelegate.OnCompleted, menuDelegate.DeactivateCurrent);
                }
            }

            // Cleared once Activate has been started, not when its completion callback runs.
            IsPendingTransition = false;
        }

        /// <summary>
        ///     Deactivate the menu with menuName
        /// </summary>
        public void DeactivateMenu(string menuName, System.Action onCompleted = null)
        {
            DeactivateMenu(GetMenu(menuName), onCompleted);
        }

        /// <summary>
        ///     Go back to the previously activated menu.
        /// </summary>
        public void NavigateBack(System.Action onComplete = null)
        {
            // Needs at least two entries: the current menu at the end and one before it.
            if (navigationHistory.Count > 1)
            {
                // Store the previous menu
                var prevMenu = navigationHistory.Last.Previous.Value;

                // Remove the last item
                navigationHistory.RemoveLast();

                // The current entry was removed above. ActivateMenuInternal moves prevMenu to the
                // end of history again.
                ActivateMenu(prevMenu, () =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            }
        }

        /// <summary>
        ///     Return the previous menu in navigation history.
        /// </summary>
        public Menu GetPreviousMenu(Menu menu)
        {
            // Neighbour in history order, where the oldest menu comes first.
            var node = navigationHistory.Find(menu);
            return (node.Previous != null ? node.Previous.Value : null) as Menu;
        }

        /// <summary>
        ///     Return the next menu in navigation history.
        /// </summary>
        public Menu GetNextMenu(Menu menu)
        {
            var node = navigationHistory.Find(menu);
            return (node.Next != null ? node.Next.Value : null) as Menu;
        }

        /// <summary>
        ///     Get the Menu object with the given name.
        /// </summary>
        public Menu GetMenu(string name)
        {
            Menu menu = null;
            // An unknown name gives null. The Menu overloads treat null as no menu.
            if (Menus.TryGetValue(name, out menu))
            {
                return menu;
            }
            return null;
        }

        public void RemoveMenu(Menu menu)
        {
            // Only the name map changes. Navigation history and the activation queue are left as
            // they are.
            if (Menus.ContainsValue(menu))
            {
                Menus.Remove(menu.name);
            }
        }

        /// <summary>
        ///     Activates the Menu with the name immediately.
        /// </summary>
        /// <returns><c>false</c>If the Menu is not found. <c>true</c>Otherwise.</returns>
        public bool ActivateMenuImmediately(string menuName, System.Action onComplete = null)
        {
            return ActivateMenuImmediately(GetMenu(menuName), onComplete);
        }

        /// <summary>
        ///     Activates the Menu with the name immediately.
        /// </summary>
        /// <returns><c>false</c>If the Menu is not found. <c>true</c>Otherwise.</returns>
        public bool ActivateMenuImmediately(Menu menu, System.Action onComplete = null)
        {
            // Returns false for null or already active menus. History is updated as in
            // ActivateMenuInternal, but the current menu is not deactivated and
            // IsPendingTransition and the queue are not touched.
            if (menu && menu.State != MenuState.Active)
            {
                navigationHistory.Remove(menu);
                navigationHistory.AddLast(menu);

                menu.ActivateImmediately(onComplete);
                CurrentMenu = menu;

                if (menu.Music != null)
                {
                    PlayMusic(menu.Music);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Deactivates the Menu with the menuName immediately.
        /// </summary>
        /// <returns>
        ///     <c>false</c> if the Menu is not found. <c>true</c> otherwise
        /// </returns>
        public bool DeactivateMenuImmediately(string menuName, System.Action onCompleted = null)
        {
            return DeactivateMenuImmediately(GetMenu(menuName), onCompleted);
        }

        /// <summary>
        ///     Deactivates the Menu with the menu immediately.
        /// </summary>
        /// <returns>
        ///     <c>false</c> if the Menu is not found. <c>true</c> otherwise
        /// </returns>
        public bool DeactivateMenuImmediately(Menu menu, System.Action onCompleted = null)
        {
            // Returns false for null or already deactivated menus. If the removed menu was
            // current, the last remaining history entry becomes current and is shown without
            // transitions.
            if (menu && menu.State != MenuState.Deactivated)
            {
                navigationHistory.Remove(menu);
                menu.DeactivateImmediately(onCompleted);

                if (menu == CurrentMenu)
                {
                    CurrentMenu = navigationHistory.Count > 0 ? navigationHistory.Last.Value : null;
                    if (CurrentMenu != null)
                    {
                        CurrentMenu.ActivateImmediately(null);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Deactivates menu composed tweens.
        /// </summary>
        /// <returns>
        ///     <c>false</c> if the Menu is not found. <c>true</c> otherwise
        /// </returns>
        public bool DeactivateMenu(Menu menu, System.Action onCompleted = null)
        {
            // Cleared in the Deactivate callback, so with waitTweenOut it stays true until the
            // tween ends.
            IsPendingTransition = true;

            if (menu && menu.State != MenuState.Deactivated)
            {
                menu.Deactivate(() =>
                    {
                        if (onCompleted != null)
                        {
                            onCompleted();
                        }
                        IsPendingTransition = false;
                    });
                // CurrentMenu is cleared right away, not in the callback, so a following
                // ActivateMenu finds no current menu. History is left unchanged.
                if (CurrentMenu == menu)
                {
                    CurrentMenu = null;
                }
                return true;
            }
            // Null or already deactivated menus still run onCompleted and clear the flag.
            if (onCompleted != null)
            {
                onCompleted();
            }

            IsPendingTransition = false;
            return false;
        }

        /// <summary>
        ///     Clear the navigation history for the menu manager.
        /// </summary>
        public void ClearNavigationHistory()
        {
            // After this, history holds only the current menu.
            navigationHistory.Clear();
            navigationHistory.AddFirst(CurrentMenu);
        }

        /// <summary>
        ///     Remove the menu from navigation history.
        /// </summary>
        public void RemoveMenuFromNavigation(Menu menu)
        {
            navigationHistory.Remove(menu);
        }

        /// <summary>
        /// Registered in OnAwake and runs after each scene load.
        /// </summary>
        private void HandleFinishedLoadLevel(string sceneName)
        {
            ClearNavigationHistory();
        }

        private void PlayMusic(AudioObject newMusic)
        {
            // If there is no current music or the current music is not the new music then change them
            if (currentMusic == null || currentMusic.CurrentAudioObject != newMusic)
            {
                currentMusic = AudioManager.CrossFadeMusic(newMusic);
            }
        }

        /// <summary>
        /// Gets the dialog of certain type.
        /// </summary>
        /// <returns>The modal dialog.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T GetModalDialog<T>() where T : MonoBehaviour
        {
            // Returns the T found under the first matching dialog, inactive children included, or
            // null when no dialog has one.
            var dialog = GetModalDialog(typeof(T));
            return dialog != null ? dialog.GetComponentInChildren(typeof(T), true) as T : null;
        }

        /// <summary>
        /// Gets the modal dialog.
        /// </summary>
        /// <returns>The modal dialog.</returns>
        /// <param name="type">Type.</param>
        public GameObject GetModalDialog(System.Type type)
        {
            // Searched in serialized order. The first dialog containing the type wins.
            for (int i = 0; i < modalDialogs.Length; i++)
            {
                var targetDialog = modalDialogs[i].GetComponentInChildren(type, true);

                if (targetDialog != null)
                {
                    return modalDialogs[i];
                }
            }

            return null;
        }
    }
}
