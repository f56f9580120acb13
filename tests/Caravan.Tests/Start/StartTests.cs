using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.Agent;
using Caravan.Events.Game;
using Caravan.GameTime;
using Caravan.ItemSystem;
using Caravan.Profile;
using elbeRo.Database;
using UnityEngine;
using Xunit;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Start
{
    /// <summary>
    /// Jobs A1-A6: boot, new game, continue and load, save and delete, the pause menu and the options, run through
    /// the host's commands as a player types them.
    /// </summary>
    public class StartTests : EngineTest
    {
        private readonly StringWriter output = new StringWriter();

        public StartTests()
        {
            GameHost.Output = output;
            Boot();
        }

        public override void Dispose()
        {
            GameHost.Output = Console.Out;
            base.Dispose();
        }

        /// <summary>src/Resources of this source tree.</summary>
        private static string ResourcesPath([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "..", "src", "Resources"));
        }

        private void Boot()
        {
            GameHost.Boot(ResourcesPath(), dataPath);
        }

        /// <summary>A restart of the program on the same data folder.</summary>
        private void Restart()
        {
            Engine.Reset();
            Boot();
        }

        private void Run(string line)
        {
            GameHost.Execute(line);
            Frames(1);
        }

        private static PlayerRecord Player
        {
            get { return LocalPlayer.Instance.Record; }
        }

        private string SaveFile(int slot)
        {
            return Path.Combine(dataPath, "PlayerProfile0" + slot + ".sav");
        }

        [Fact]
        public void A1_BootWakesTheManagersAndGameTimeWaitsForAPlayer()
        {
            AgentSettings avatar;
            Assert.True(Data.TryGetAsset("avatar-hakim", out avatar));
            Assert.True(GameTimeManager.Instance);
            Assert.False(LocalPlayer.Instance.IsInitialized);

            CaravanTime before = GameTimeManager.Instance.Time;
            Frames(120);

            Assert.Equal(before.val, GameTimeManager.Instance.Time.val);
        }

        [Fact]
        public void A2_NewGameStartsAtTheStartMarkerWithTheInitialCreditsAndTimeAndSavesTheSlot()
        {
            Run("new 1 Ali Layla");

            Assert.True(LocalPlayer.Instance.IsInitialized);
            Assert.Equal(GameSettings.InitialCredits, Player.Credits);
            Assert.Equal(GameSettings.InitialTime.val, GameTimeManager.Instance.Time.val, 1);
            Assert.Same(GameSettings.StartMarker, Player.CaravanRecord.CurrentEncounterRecord.EncounterSettings);
            HeroRecord avatar = Player.CaravanRecord.GetAvatar();
            Assert.Equal("Ali", avatar.AgentName);
            Assert.Same(GameSettings.Avatars[1], avatar.Settings);
            Assert.True(File.Exists(SaveFile(1)));
        }

        [Fact]
        public void A2_AnEmptyNameGivesNameIsEmptyAndCreatesNothing()
        {
            ProfileError error = ProfileManager.StartNewGame(0, "", GameSettings.Avatars[0]);

            Assert.Equal(ProfileError.NameIsEmpty, error);
            Assert.False(LocalPlayer.Instance.IsInitialized);
            Assert.Null(ProfileManager.GetProfileAt(0));
            Assert.False(File.Exists(SaveFile(0)));
        }

        [Fact]
        public void A3_ContinueAfterARestartBringsBackCreditsTimeCaravanHeroesAndInventory()
        {
            Run("new 0 Ali Hakim");
            Player.AddCredits(250);
            string itemId = Data.GetAssetAt<Item>(0).Id;
            Player.CaravanRecord.Inventory.AddItem(Data.GetAssetAt<Item>(0));
            Frames(600);
            float savedTime = GameTimeManager.Instance.Time.val;
            Run("save");

            Restart();
            Run("continue");

            Assert.True(LocalPlayer.Instance.IsInitialized);
            Assert.Equal(750, Player.Credits);
            Assert.Equal(savedTime, GameTimeManager.Instance.Time.val, 1);
            Assert.Same(GameSettings.StartMarker, Player.CaravanRecord.CurrentEncounterRecord.EncounterSettings);
            Assert.Equal("Ali", Player.CaravanRecord.GetAvatar().AgentName);
            Assert.Same(LocalPlayer.Instance.CaravanController.Record, Player.CaravanRecord);
            List<ItemRecord> items = new List<ItemRecord>();
            Player.CaravanRecord.Inventory.GetItems(ref items);
            Assert.Contains(items, i => i.Item.Id == itemId);
        }

        [Fact]
        public void A3_LoadingWithoutASaveFile()
        {
            // An empty slot: nothing to load
            Assert.False(ProfileManager.LoadProfile(2));

            // A profile that was never saved (UIHUD's fallback when the game scene starts without one) is played as it is
            PlayerProfile profile = new PlayerProfile(0, "Ali", GameSettings.Avatars[0]);
            Assert.True(ProfileManager.LoadProfile(profile, true));
            Assert.Same(profile, ProfileManager.CurrentProfile);
            Assert.Equal("Ali", Player.CaravanRecord.GetAvatar().AgentName);
        }

        [Fact]
        public void A4_SaveRoundTripsThroughTheCustomSerializerAndDeleteEmptiesTheSlot()
        {
            Run("new 0 Ali Hakim");
            Player.AddCredits(40);
            Run("save");

            PlayerProfile saved = CustomSerializer.DeserializeFromString<PlayerProfile>(File.ReadAllText(SaveFile(0)));
            Assert.Equal(540, saved.Record.Credits);
            Assert.Equal("Ali", saved.Record.Name);
            Assert.Equal(Player.CaravanRecord.Guid, saved.Record.CaravanRecord.Guid);

            Run("delete 0");

            Assert.False(File.Exists(SaveFile(0)));
            Assert.Null(ProfileManager.GetProfileAt(0));
            Assert.Null(ProfileManager.GetLatestProfile());
        }

        [Fact]
        public void A5_PauseMenuLoadsTheLastCheckpointExitsToTheMainMenuAndQuits()
        {
            Run("new 0 Ali Hakim");
            Player.AddCredits(100);
            bool loaded = false;
            Singleton<EventSystem>.Instance.AddListener<GameLoadedEvent>(e => loaded = true);

            Run("checkpoint");

            Assert.Equal(500, Player.Credits);
            Assert.True(loaded);

            Run("menu");
            Assert.False(LocalPlayer.Instance.IsInitialized);
            Assert.Contains("continue", output.ToString());

            Run("quit");
            Assert.True(GameHost.QuitRequested);
        }

        [Fact]
        public void A6_TheChosenLanguageIsKeptAcrossARestart()
        {
            Run("language German");
            Assert.Equal("German", PlayerPrefs.GetString("Options.Language"));

            Restart();
            Frames(1);

            Assert.Equal("German", Localizer.Instance.CurrentLanguage);
            Assert.Equal("Tag", Localizer.Get("Day"));
        }
    }
}
