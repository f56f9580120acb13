using elbeRo;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Framework
{
    /// <summary>G5: settings kept through PlayerPrefsManager, plain and encrypted.</summary>
    public class PlayerPrefsManagerTests : EngineTest
    {
        [Fact]
        public void PlainValuesAreSavedToTheDataFolderAndAnnounced()
        {
            var changed = new List<string>();
            EventSystem.Instance.AddListener<PlayerPrefsEvent>(e => changed.Add(e.Key));

            PlayerPrefsManager.SetInt("Options.Volume", 7);
            PlayerPrefsManager.SetBool("ShowFPS", true);
            PlayerPrefsManager.SetString("Options.Language", "German");
            PlayerPrefsManager.Save();
            Engine.Reset();
            Engine.DataPath = dataPath;

            Assert.Equal(7, PlayerPrefsManager.GetInt("Options.Volume", 0));
            Assert.True(PlayerPrefsManager.GetBool("ShowFPS"));
            Assert.Equal("German", PlayerPrefsManager.GetString("Options.Language"));
            Assert.Equal(3, PlayerPrefsManager.GetInt("Missing", 3));
            Assert.Equal(new[] { "Options.Volume", "ShowFPS", "Options.Language" }, changed);
        }

        [Fact]
        public void EncryptedValuesAreStoredUnderTheHashedKeyAndNeedTheSecret()
        {
            PlayerPrefsManager.SetString("Profile.Name", "Sahir", "secret");
            PlayerPrefsManager.SetInt("Profile.Credits", 250, "secret");

            Assert.False(PlayerPrefs.HasKey("Profile.Name"));
            Assert.True(PlayerPrefsManager.HasKey("Profile.Name", true));
            Assert.NotEqual("Sahir", PlayerPrefs.GetString("Profile.Name".ToMD5()));
            Assert.Equal("Sahir", PlayerPrefsManager.GetString("Profile.Name", "secret"));
            Assert.Equal(250, PlayerPrefsManager.GetInt("Profile.Credits", 0, "secret"));
            Assert.Null(PlayerPrefsManager.GetString("Profile.Name", "other"));
        }

        [Fact]
        public void ObjectsRoundTripThroughTheSerializer()
        {
            var value = new List<string> { "Morning", "Night" };
            PlayerPrefsManager.SetObject("UI.State", value, "secret");

            Assert.Equal(value, PlayerPrefsManager.GetObject<List<string>>("UI.State", "secret"));
            Assert.Null(PlayerPrefsManager.GetObject<List<string>>("UI.Other"));
        }
    }
}
