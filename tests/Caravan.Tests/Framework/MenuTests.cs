using System.Collections.Generic;
using elbeRo.UI;
using elbeRo.UI.Menu;
using elbeRo.UI.Transition;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Framework
{
    /// <summary>A modal dialog as the game's dialogs derive it.</summary>
    public class TestDialog : AbstractModalDialog<TestDialog>
    {
        public int Updates;

        public override void UpdateData()
        {
            Updates++;
        }

        public bool Show(System.Action onHide = null)
        {
            return ShowInternal(onHide);
        }
    }

    /// <summary>G1: menus switch through their transitions; modal dialogs show and hide; button tweens play.</summary>
    public class MenuTests : EngineTest
    {
        private readonly MenuManager manager;
        private readonly Menu main;
        private readonly Menu options;
        private readonly List<(Menu menu, Menu previous)> switches = new List<(Menu, Menu)>();
        private readonly System.Action<MenuSwitchEvent> onSwitch;

        public MenuTests()
        {
            var root = new GameObject("MenuManager");
            root.SetActive(false);
            main = AddMenu(root, "MainMenu");
            options = AddMenu(root, "Options");
            manager = root.AddComponent<MenuManager>();
            JsonUtility.FromJsonOverwrite("{\"startMenu\":\"MainMenu\"}", manager);
            onSwitch = e => switches.Add((e.Menu, e.PreviousMenu));
            EventSystem.Instance.AddListener(onSwitch);
            root.SetActive(true);
            Frames(2);
        }

        public override void Dispose()
        {
            EventSystem.Instance.RemoveListener(onSwitch);
            base.Dispose();
        }

        private static Menu AddMenu(GameObject root, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform, false);
            var panel = new GameObject("Panel");
            panel.transform.SetParent(go.transform, false);
            var transition = panel.AddComponent<ScaleTransition>();
            JsonUtility.FromJsonOverwrite("{\"time\":0.5,\"scale\":{\"x\":-1,\"y\":-1,\"z\":-1}}", transition);
            return go.AddComponent<Menu>();
        }

        [Fact]
        public void StartMenuIsActivatedAndSwitchingTweensTheOldOneOut()
        {
            Assert.Same(main, manager.CurrentMenu);
            Assert.True(main.gameObject.activeSelf);
            Assert.False(options.gameObject.activeSelf);

            bool done = false;
            manager.ActivateMenu("Options", () => done = true);
            Assert.Equal((options, main), switches[switches.Count - 1]);
            Frames(10);
            Assert.False(done);
            Assert.True(main.gameObject.activeSelf);

            Frames(120);
            Assert.True(done);
            Assert.Same(options, manager.CurrentMenu);
            Assert.Equal(MenuState.Active, options.State);
            Assert.Equal(MenuState.Deactivated, main.State);
            Assert.False(main.gameObject.activeSelf);
            Assert.Equal(Vector3.one, options.transform.GetChild(0).localScale);

            manager.NavigateBack();
            Frames(120);
            Assert.Same(main, manager.CurrentMenu);
            Assert.False(options.gameObject.activeSelf);
        }

        [Fact]
        public void ModalDialogShowsOnceAndHidesAgain()
        {
            var dialog = new GameObject("Dialog").AddComponent<TestDialog>();
            dialog.gameObject.SetActive(false);

            var closed = new List<string>();
            Assert.True(dialog.Show(() => closed.Add("first")));
            Assert.False(dialog.Show(() => closed.Add("second")));
            Frames(60);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal(1, dialog.Updates);

            bool hidden = false;
            Assert.True(dialog.Hide(() => hidden = true));
            Frames(60);
            Assert.True(hidden);
            // the rejected second call leaves the first caller's onHide in place
            Assert.Equal(new[] { "first" }, closed);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.False(dialog.Hide());
        }

        [Fact]
        public void ButtonTweenPlaysAgainWhenItsButtonIsTakenFromThePool()
        {
            var prefab = new GameObject("Button");
            prefab.AddComponent<UIButtonPressTweenScale>();
            GameObject button = GameObjectPool.Instantiate(prefab);
            Frames(1);
            GameObjectPool.ReturnToPool(button);
            Assert.Same(button, GameObjectPool.Instantiate(prefab));

            UICamera.Notify(button, "OnPress", true);
            Frames(90);
            Assert.Equal(0.98f, button.transform.localScale.x, 3);
        }
    }
}
