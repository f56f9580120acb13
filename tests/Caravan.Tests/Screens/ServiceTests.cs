using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caravan.Audio;
using Caravan.Events.Audio;
using Caravan.Graphics;
using Caravan.Rendering;
using Caravan.Shared.Actions.Steamworks;
using Caravan.Steamworks;
using Steamworks;
using UnityEngine;
using Xunit;
using Zallelia.Dbtool.Client;

namespace Caravan.Tests.Screens
{
    /// <summary>
    /// Jobs G3, G4, G7, G8 and G9: the camera and the sky, music, Steam achievements, banners and the log files, in the
    /// host's scene.
    /// </summary>
    public class ServiceTests : ScreenTest
    {
        [Fact]
        public void G3_TheCameraFollowsFocusesAndShakesAndTheScenerySkyAndSunFollow()
        {
            Run("new 0 Ali 0");
            Frames(240);
            CameraController camera = Camera.main.GetComponent<CameraController>();
            Transform avatar = LocalPlayer.Instance.Record.CaravanRecord.GetAvatar().Agent.cachedTransform;
            Assert.InRange(camera.transform.position.x - avatar.position.x, -3f, 3f);

            // A far layer of the scenery drifts with the camera by its parallax speed
            ParallaxLayer far = ScriptableObject.CreateInstance<ParallaxLayer>();
            JsonUtility.FromJsonOverwrite("{\"parallaxSpeed\":0.5}", far);
            GameObject scenery = new GameObject("Scenery");
            scenery.SetActive(false);
            scenery.AddComponent<ParallaxLayerGroup>().ParallaxLayer = far;
            scenery.SetActive(true);
            Frames(1);
            float cameraStart = camera.transform.position.x;

            // As the Focus actions do, with the restriction to the caravan's bounds lifted
            Transform target = new GameObject("Target").transform;
            target.position = avatar.position + Vector3.right * 40f;
            camera.Flag &= ~CameraStateFlag.Restrict;
            camera.FocusObject(target, false);
            Frames(240);
            Assert.InRange(camera.transform.position.x - target.position.x, -1f, 1f);
            Assert.Equal((camera.transform.position.x - cameraStart) * 0.5f, scenery.GetComponent<ParallaxLayerGroup>().OffsetTransform.localPosition.x, 3);

            Vector3 before = camera.transform.position;
            camera.Shake(new Vector3(2f, 2f, 0f), 1f);
            Frames(10);
            Assert.NotEqual(before, camera.transform.position);

            Material sky = Camera.main.GetComponentInChildren<MeshRenderer>().material;
            Color morning = sky.GetColor("_Tint");
            Run("rest 4");
            Frames(600, 0.05f);
            Assert.NotEqual(morning, sky.GetColor("_Tint"));
            Assert.Equal(sky.GetColor("_Tint"), ParallaxLayerManager.Instance.ParallaxLightColor);
            float timeOfDay = GameTime.GameTimeManager.Instance.Time.GetTimeOfDay().TotalMinutes / 1440f;
            Assert.Equal(timeOfDay, SunAndMoon.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        }

        [Fact]
        public void G4_AMusicEventPlaysThatMusicTypeThroughTheAudioManager()
        {
            EventSystem.Instance.SendEvent<MusicEvent>(e => e.Type = MusicManager.MusicType.Travel);
            Frames(2);
            Assert.Equal(new[] { "Travel" }, PlayingMusic());

            EventSystem.Instance.SendEvent<MusicEvent>(e => e.Type = MusicManager.MusicType.Combat);
            Frames(120);
            Assert.Equal(new[] { "Combat" }, PlayingMusic());
        }

        private static string[] PlayingMusic()
        {
            return AudioManager.Instance.Playing.Where(p => p.IsPlaying).Select(p => p.CurrentAudioObject.name).ToArray();
        }

        [Fact]
        public void G7_AchievementsAreUnlockedByTheActionAndByTheInventoryCheck()
        {
            SteamUserStats.ClearAchievement("HumbleBeginnings");
            SteamUserStats.ClearAchievement("FilledToTheBrim");
            bool achieved;

            UnlockAchievement action = ScriptableObject.CreateInstance<UnlockAchievement>();
            JsonUtility.FromJsonOverwrite("{\"achievement\":\"HumbleBeginnings\"}", action);
            action.OnStateEnter();
            SteamUserStats.GetAchievement("HumbleBeginnings", out achieved);
            Assert.True(achieved);

            Run("new 0 Ali 0");
            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            string[] goods = { "Economy/Items/Dates", "Economy/Items/Incense", "Economy/Items/Silk", "Economy/Items/Copper" };
            for (int i = 0; caravan.Inventory.GetItemCount(false) < caravan.GetMaxInventorySlots(); i++)
            {
                SteamUserStats.GetAchievement("FilledToTheBrim", out achieved);
                Assert.False(achieved);
                caravan.Inventory.AddItem(Resources.Load<Caravan.ItemSystem.Item>(goods[i % goods.Length]).CreateItemRecord());
            }
            SteamUserStats.GetAchievement("FilledToTheBrim", out achieved);
            Assert.True(achieved);
        }

        [Fact]
        public void G8_WithoutBannersTheBannerSystemShowsNoneAndLogsNoError()
        {
            var errors = new List<string>();
            Application.LogCallback onLog = (message, stack, type) => { if (type != LogType.Log && type != LogType.Warning) errors.Add(message); };
            Application.logMessageReceived += onLog;
            try
            {
                GameObject panel = new GameObject("Banners");
                panel.SetActive(false);
                GameObject slot = new GameObject("Slot");
                slot.transform.SetParent(panel.transform, false);
                slot.AddComponent<UI2DSprite>();
                Caravan.UI.NGUIBannerSlot bannerSlot = slot.AddComponent<Caravan.UI.NGUIBannerSlot>();
                BannerSystem banners = panel.AddComponent<BannerSystem>();
                JsonUtility.FromJsonOverwrite("{\"updateInterval\":1,\"retryInterval\":1,\"fadeTime\":0.5,\"platformConfigs\":[{\"platform\":\"DesktopWeb\",\"gameId\":\"caravan\"}]}", banners);
                banners.bannerSlots = new BannerSlot[] { bannerSlot };
                panel.SetActive(true);
                Frames(120);

                Assert.True(banners.enabled);
                Assert.Null(bannerSlot.banner);
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }

        [Fact]
        public void G9_TheLogAndTheTravelLogAreWrittenInTheDataFolder()
        {
            Run("new 0 Ali 0");
            Debug.LogWarning("The well is dry.");

            Assert.Equal(Path.Combine(dataPath, "caravan.log"), Path.GetFullPath(LogFile.CurrentLog));
            Assert.Equal(Path.Combine(dataPath, "caravan_travel.log"), Path.GetFullPath(TravelLog.CurrentLog));
            Assert.Contains("The well is dry.", File.ReadAllText(LogFile.CurrentLog));
            Run("trade 1");
            Assert.Contains("Trade Started", File.ReadAllText(TravelLog.CurrentLog));
        }
    }
}
