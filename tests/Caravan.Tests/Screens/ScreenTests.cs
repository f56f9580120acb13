using Caravan.Agent;
using Caravan.ItemSystem;
using Caravan.Profile;
using Caravan.UI;
using Caravan.UI.Dialogs;
using Caravan.UI.ProfileSelection;
using elbeRo.UI.Menu;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Caravan.Tests.Screens
{
    /// <summary>
    /// Jobs G1-G2: the screens of the host's scene, built from plain GameObjects with the widgets they bind; a click
    /// goes through the screen's handler into the game logic.
    /// </summary>
    public class ScreenTests : ScreenTest
    {
        private static MenuManager Menus
        {
            get { return MonoBehaviourSingleton<MenuManager>.Instance; }
        }

        [Fact]
        public void G1_TheMainMenuContinuesAndTheProfileSelectionCreatesAGameThenTheHudIsShown()
        {
            Frames(2);
            Assert.Equal("MainMenu", Menus.CurrentMenu.name);
            Assert.False(Find("MenuManager/MainMenu/Buttons/Continue").activeSelf);

            // New: the profile selection in character creation mode, a new game in slot 1
            Click(Find("MenuManager/MainMenu/Buttons/New"));
            Frames(2);
            Assert.Same(UIProfileSelection.Instance, Menus.CurrentMenu);
            Assert.True(Find("MenuManager/ProfileSelection/CharacterCreation").activeSelf);
            Find("MenuManager/ProfileSelection/CharacterCreation/Name").GetComponent<UIInput>().value = "Zaid";
            UIProfileItem slot1 = Find("MenuManager/ProfileSelection/Profiles").GetComponentsInChildren<UIProfileItem>()[1];
            Click(slot1.transform.Find("Create").gameObject);
            Frames(2);
            Assert.Equal("Zaid", ProfileManager.GetProfileAt(1).Record.Name);
            Assert.Same(UIHUD.Instance, Menus.CurrentMenu);
            Assert.True(UIHUD.Instance.gameObject.activeSelf);

            // Back in the main menu, Continue loads the latest game
            Run("menu");
            Frames(2);
            Assert.False(LocalPlayer.Instance.IsInitialized);
            Assert.True(Find("MenuManager/MainMenu/Buttons/Continue").activeSelf);
            Click(Find("MenuManager/MainMenu/Buttons/Continue"));
            Frames(2);
            Assert.True(LocalPlayer.Instance.IsInitialized);
            Assert.Equal("Zaid", LocalPlayer.Instance.Record.Name);
            Assert.Same(UIHUD.Instance, Menus.CurrentMenu);
            Assert.True(MonoBehaviourSingleton<UILoadingScreen>.Instance.IsHiding);
        }

        [Fact]
        public void G2_TheHudsSpeedButtonSetsTheCaravanSpeedAndItsReadoutsFollow()
        {
            Run("new 0 Ali 0");
            Frames(2);
            UILabel speed = UIHUD.Instance.transform.Find("Speed").GetComponent<UILabel>();
            UILabel water = UIHUD.Instance.transform.Find("WaterPerDay").GetComponent<UILabel>();
            Assert.Equal("4.0", speed.text);
            Assert.Single(UIHUD.Instance.GetComponentsInChildren<UIHeroItem>());

            Click(UIHUD.Instance.transform.Find("Speed3").gameObject);
            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            Assert.Equal(CaravanSpeed.High, caravan.CaravanSpeed);
            Assert.Equal(caravan.GetAverageSpeed(CaravanSpeed.High).ToString("0.0#"), speed.text);
            Assert.Equal(caravan.GetWaterConsumption(1f, 0f).ToString("0.0#"), water.text);
            Assert.True(UIHUD.Instance.transform.Find("Speed3/Selected").gameObject.activeSelf);
            Assert.False(UIHUD.Instance.transform.Find("Speed1/Selected").gameObject.activeSelf);
        }

        [Fact]
        public void AConsumableDroppedOnAHeroMedalIsConsumedAlsoAfterTheGameIsLoadedAgain()
        {
            Run("new 0 Ali 0");
            Run("save");
            for (int load = 0; load < 2; load++)
            {
                HeroRecord hero = LocalPlayer.Instance.Record.CaravanRecord.GetAvatar();
                ItemRecord draught = Resources.Load<Item>("Heroes/Items/HealingDraught").CreateItemRecord();
                LocalPlayer.Instance.Record.CaravanRecord.Inventory.AddItem(draught);
                UIInventoryItem dragged = Object.Instantiate(Resources.Load<GameObject>("Screens/InventoryItem")).GetComponent<UIInventoryItem>();
                dragged.UpdateData(draught);

                UIHeroItem medal = UIHUD.Instance.GetMedal(hero);
                medal.GetComponent<UICaravanDragDropContainer>().OnItemDropped(dragged);
                Assert.True(hero.GetAffectingBuffs().Count > 0, "load " + load);

                // The HUD is switched off while the game is loaded again; its medals come back from the pool
                Run("checkpoint");
            }
        }
    }
}
