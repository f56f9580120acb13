using System;
using Caravan.Events.Game;
using Caravan.Profile;
using Caravan.UI.Dialogs;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Utilities
{
    /// <summary>
    /// Game-wide actions of the menus: leaving the game, going back to the main menu and reloading the last
    /// saved state of the current profile.
    /// </summary>
    public static class GameUtilities
    {
        /// <summary>
        /// Quits the application, after the player confirmed it if askForConfirmation is set.
        /// </summary>
        public static void QuitGame(bool askForConfirmation)
        {
            if (askForConfirmation)
            {
                MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.QuitGame", "MessageBox.Text.QuitGame", false, false, null, null,
                    new ButtonCallback("MessageBox.Button.Label.Yes", () => QuitGame(false)),
                    new ButtonCallback("MessageBox.Button.Label.No"));
                return;
            }

            Application.Quit();
        }

        /// <summary>
        /// Ends the running game and shows the main menu, after the player confirmed it if askForConfirmation is
        /// set. onCompleted learns whether the game was left.
        /// </summary>
        public static void ExitToMainMenu(bool askForConfirmation, Action<bool> onCompleted = null)
        {
            if (askForConfirmation)
            {
                MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.ExitToMainMenu", "MessageBox.Text.ExitToMainMenu", false, false, null, null,
                    new ButtonCallback("MessageBox.Button.Label.Yes", () => ExitToMainMenu(false, onCompleted)),
                    new ButtonCallback("MessageBox.Button.Label.No", () =>
                    {
                        if (onCompleted != null)
                        {
                            onCompleted(false);
                        }
                    }));
                return;
            }

            MonoBehaviourSingleton<UILoadingScreen>.Instance.Show(delegate()
            {
                // Leave the game: the HUD goes away with the player
                MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenuImmediately("HUD");

                if (LocalPlayer.Instance.IsInitialized)
                {
                    LocalPlayer.Instance.Shutdown();
                }

                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MainMenu", null, MenuDeactivationType.Deactivate);

                MonoBehaviourSingleton<UILoadingScreen>.Instance.Hide(null);

                if (onCompleted != null)
                {
                    onCompleted(true);
                }
            });
        }

        /// <summary>
        /// Throws away the progress since the last save and loads the current profile again from disk.
        /// </summary>
        public static void LoadLastCheckpoint()
        {
            PlayerProfile profile = ProfileManager.CurrentProfile;

            MonoBehaviourSingleton<UILoadingScreen>.Instance.Show(delegate()
            {
                // The HUD listens to the player's records, so it is switched off while they are replaced
                MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenuImmediately("HUD");

                if (ProfileManager.LoadProfile(profile, true))
                {
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("HUD", null, MenuDeactivationType.Deactivate);

                    Singleton<EventSystem>.Instance.SendEvent<GameLoadedEvent>(null);
                }

                MonoBehaviourSingleton<UILoadingScreen>.Instance.Hide(null);
            });
        }
    }
}
