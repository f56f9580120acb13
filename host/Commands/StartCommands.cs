using System;
using System.Collections.Generic;
using System.Globalization;
using Caravan.Agent;
using Caravan.Events.Game;
using Caravan.Extensions;
using Caravan.GameTime;
using Caravan.ItemSystem;
using Caravan.Profile;
using Caravan.Utilities;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// Start and profiles (jobs A1-A6): the main menu, the profile selection, the pause menu and the options.
    /// The menus are scene content that the host does not build: where a handler does its work behind the loading
    /// screen (UILoadingScreen.Show(delegate)), the command runs what that delegate runs, without the menus.
    /// </summary>
    public static class StartCommands
    {
        public static void Register()
        {
            Host.Register("new", "new <slot 0-2> <name> <avatar name or number> - starts a new game in the slot", New);
            Host.Register("continue", "continue - loads the latest profile (main menu: Continue)", Continue);
            Host.Register("load", "load <slot> - loads the game of the slot (profile selection: Play)", Load);
            Host.Register("save", "save - saves the running game into its slot", Save);
            Host.Register("delete", "delete <slot> - deletes the game of the slot (profile selection: Delete)", Delete);
            Host.Register("profiles", "profiles - lists the save slots and the avatars", Profiles);
            Host.Register("status", "status - credits, game time, caravan, heroes and inventory of the running game", Status);
            Host.Register("checkpoint", "checkpoint - loads the last save again (pause menu: Load last checkpoint)", Checkpoint);
            Host.Register("menu", "menu - leaves the game for the main menu (pause menu: Back to main menu)", Menu);
            Host.Register("language", "language [name] - shows or sets the language (options)", Language);
            Host.Register("wait", "wait <seconds> - lets that much time pass (steps the frame loop at once)", Wait);
            Host.Register("quit", "quit - ends the game", Quit);
        }

        // UIProfileSelection.HandleCreateClicked: ProfileManager.StartNewGame(index, name, GameSettings.Avatars[selected])
        private static void New(string[] args)
        {
            int slot = int.Parse(args[0], CultureInfo.InvariantCulture);
            // UIProfileItem offers "create" on empty slots only
            if (ProfileManager.GetProfileAt(slot) != null)
            {
                Host.Print("Slot " + slot + " holds a game; delete it first.");
                return;
            }
            string name = args.Length > 1 ? args[1] : string.Empty;
            AgentSettings avatar = FindAvatar(args.Length > 2 ? args[2] : "0");
            if (avatar == null)
            {
                Host.Print("No avatar '" + args[2] + "'. Type 'profiles' for the avatars.");
                return;
            }

            ProfileError error = ProfileManager.StartNewGame(slot, name, avatar);
            if (error != ProfileError.None)
            {
                Host.Print("Cannot start: " + error);
                return;
            }
            ShowHud();
            Host.Print("New game in slot " + slot + ".");
            PrintStatus();
        }

        // UIMainMenu.HandleContinueButtonClickEvent: GetLatestProfile, then LoadProfile(profile, true)
        private static void Continue(string[] args)
        {
            PlayerProfile profile = ProfileManager.GetLatestProfile();
            if (profile == null)
            {
                Host.Print("No saved game to continue.");
                return;
            }
            HideHud();
            if (ProfileManager.LoadProfile(profile, true))
            {
                ShowHud();
                Host.Print("Continued the game of slot " + profile.Index + ".");
                PrintStatus();
            }
        }

        // UIProfileSelection.HandlePlayClicked: ProfileManager.LoadProfile(index)
        private static void Load(string[] args)
        {
            int slot = int.Parse(args[0], CultureInfo.InvariantCulture);
            // The profile list offers Play only on a slot that holds a game
            if (ProfileManager.GetProfileAt(slot) == null)
            {
                Host.Print("Slot " + slot + " is empty.");
                return;
            }
            HideHud();
            if (ProfileManager.LoadProfile(slot))
            {
                ShowHud();
                Host.Print("Loaded the game of slot " + slot + ".");
                PrintStatus();
            }
            else
            {
                Host.Print("Slot " + slot + " is empty.");
            }
        }

        // No screen offers saving; the game saves its profile as StartNewGame does: ProfileManager.Save(record)
        private static void Save(string[] args)
        {
            if (!LocalPlayer.Instance.IsInitialized)
            {
                Host.Print("No game is running.");
                return;
            }
            if (ProfileManager.Save(LocalPlayer.Instance.Record))
            {
                Host.Print("Saved into slot " + ProfileManager.CurrentProfile.Index + ".");
            }
        }

        // UIProfileSelection.HandleDeleteClicked, "Yes": ProfileManager.DeleteProfile(index)
        private static void Delete(string[] args)
        {
            int slot = int.Parse(args[0], CultureInfo.InvariantCulture);
            ProfileManager.DeleteProfile(slot);
            Host.Print("Slot " + slot + " deleted.");
        }

        // UIProfileSelection.UpdateProfiles: one item per slot, ProfileManager.GetProfileAt(index)
        private static void Profiles(string[] args)
        {
            for (int index = 0; index < ProfileManager.NumProfiles; index++)
            {
                PlayerProfile profile = ProfileManager.GetProfileAt(index);
                Host.Print("  slot " + index + ": " + (profile == null ? "empty"
                    : profile.Record.Name + ", " + profile.Record.Credits.ToCredits() + ", " + FormatTime(profile.Record.GameTime) + ", last played " + profile.TimeStamp.ToString("g", CultureInfo.InvariantCulture)));
            }
            AgentSettings[] avatars = GameSettings.Avatars;
            for (int i = 0; i < avatars.Length; i++)
            {
                Host.Print("  avatar " + i + ": " + avatars[i].AgentName + " (" + avatars[i].Gender + ")");
            }
        }

        private static void Status(string[] args)
        {
            PrintStatus();
        }

        // UIPauseDialog.HandleLoadLastCheckpointButtonClickEvent -> GameUtilities.LoadLastCheckpoint, whose delegate
        // behind the loading screen runs LoadProfile(CurrentProfile, true) and sends the GameLoadedEvent
        private static void Checkpoint(string[] args)
        {
            PlayerProfile profile = ProfileManager.CurrentProfile;
            HideHud();
            if (ProfileManager.LoadProfile(profile, true))
            {
                ShowHud();
                Singleton<EventSystem>.Instance.SendEvent<GameLoadedEvent>(null);
                Host.Print("Last checkpoint loaded.");
                PrintStatus();
            }
            else
            {
                Host.Print("No game to load.");
            }
        }

        // UIPauseDialog.HandleBackToMainMenuButtonClickEvent -> GameUtilities.ExitToMainMenu, "Yes": behind the
        // loading screen the player is shut down
        private static void Menu(string[] args)
        {
            HideHud();
            if (LocalPlayer.Instance.IsInitialized)
            {
                LocalPlayer.Instance.Shutdown();
            }
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MainMenu", null, MenuDeactivationType.Deactivate);
            // UIMainMenu.OnEnable: Continue and Load are offered when there is a latest profile
            Host.Print("Main menu: " + (ProfileManager.GetLatestProfile() != null ? "continue, load, new, quit" : "new, quit"));
        }

        // UIOptionsDialog.HandleLanguagePopupChangedEvent: Localizer.Instance.CurrentLanguage = language;
        // LanguageSettings keeps it in PlayerPrefs "Options.Language"
        private static void Language(string[] args)
        {
            if (args.Length > 0)
            {
                Localizer.Instance.CurrentLanguage = args[0];
            }
            Host.Print("Language: " + Localizer.Instance.CurrentLanguage);
        }

        private static void Wait(string[] args)
        {
            float seconds = float.Parse(args[0], CultureInfo.InvariantCulture);
            Engine.Run(seconds);
        }

        // UIMainMenu / UIPauseDialog exit, "Yes": GameUtilities.QuitGame(false)
        private static void Quit(string[] args)
        {
            GameUtilities.QuitGame(false);
            Host.Print("Bye.");
        }

        // UIMainMenu / UIProfileSelection, once the game is loaded: the HUD replaces the menus
        private static void ShowHud()
        {
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("HUD", null, MenuDeactivationType.Deactivate);
        }

        // GameUtilities.LoadLastCheckpoint / ExitToMainMenu: the HUD listens to the player's records, so it is switched
        // off while they are replaced
        private static void HideHud()
        {
            MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenuImmediately("HUD");
        }

        private static AgentSettings FindAvatar(string nameOrNumber)
        {
            AgentSettings[] avatars = GameSettings.Avatars;
            int index;
            if (int.TryParse(nameOrNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                return index >= 0 && index < avatars.Length ? avatars[index] : null;
            }
            return Array.Find(avatars, a => string.Equals(a.AgentName, nameOrNumber, StringComparison.OrdinalIgnoreCase));
        }

        private static string FormatTime(CaravanTime time)
        {
            return string.Format(CultureInfo.InvariantCulture, "day {0} {1:00}:{2:00}", time.Days + 1, time.Hours, time.Minutes);
        }

        /// <summary>
        /// Prints the running game: credits, game time, caravan, heroes and inventory.
        /// </summary>
        public static void PrintStatus()
        {
            if (!LocalPlayer.Instance.IsInitialized)
            {
                Host.Print("No game is running.");
                return;
            }

            PlayerRecord record = LocalPlayer.Instance.Record;
            CaravanTime time = GameTimeManager.Instance ? GameTimeManager.Instance.Time : record.GameTime;
            CaravanRecord caravan = record.CaravanRecord;
            Host.Print(record.Name + ": " + record.Credits.ToCredits() + ", " + FormatTime(time));
            Host.Print("  caravan: " + caravan.MovementState
                + (caravan.CurrentEncounterRecord ? " at " + caravan.CurrentEncounterRecord.EncounterSettings.name : string.Empty));
            foreach (HeroRecord hero in caravan.GetHeroes((HeroProfessionType)(-1)))
            {
                Host.Print("  hero: " + hero.AgentName + " (" + hero.ProfessionType + ", rank " + hero.Rank + ", xp " + hero.Experience
                    + ", health " + hero.Health + "/" + hero.MaxHealth + ")");
            }
            List<ItemRecord> items = new List<ItemRecord>();
            caravan.Inventory.GetItems(ref items);
            Host.Print("  inventory: " + (items.Count == 0 ? "empty" : string.Join(", ", items.ConvertAll(i => i.Item.name + " x" + i.Count))));
        }
    }
}
