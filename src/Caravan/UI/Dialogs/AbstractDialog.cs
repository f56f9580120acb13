/*
 * Adds the shared behaviour of the game's modal dialogs on top of AbstractModalDialog: the object
 * starts inactive, Escape or the Cancel button triggers the default action, and clicks on an
 * optional close button or blocker do the same. A successful show can pause game time and disable
 * hotkeys, and a successful hide undoes both, so the two calls must stay paired. A player shutdown
 * event hides any dialog that is not already hiding; that listener lives from initialization to
 * shutdown.
 */
using UnityEngine;
using System;
using elbeRo.UI;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("")]
    public abstract class AbstractDialog<T> : AbstractModalDialog<T> where T : MonoBehaviour, ISingleton, IModalDialog
    {
        [SerializeField]
        [Tooltip("The background, if a widget component is attached, if a box collider is attached it will close the dialog when being  clicked")]
        private GameObject blocker;

        [SerializeField]
        protected GameObject closeButton;
        [SerializeField]
        private bool disableHotkeys;
        [SerializeField]
        private bool pauseGameTime = true;

        private Vector3 initialPosition;

        public bool PauseGameTime
        {
            get { return pauseGameTime; }
        }
        public bool DisableHotkeys
        {
            get { return disableHotkeys; }
        }

        /// <summary>
        /// Deactivates the dialog right after the base wake-up so it stays hidden until a show
        /// call.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            NGUITools.SetActive(cachedGameObject, false);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            Singleton<EventSystem>.Instance.AddListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
        }

        protected override void OnShutdown()
        {
            Singleton<EventSystem>.Instance.RemoveListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);

            base.OnShutdown();
        }

        /// <summary>
        /// Replaces the base Update. The default action fires on key release, not on press, and is
        /// skipped while the tutorial dialog is visible or when UseBackButton is off.
        /// </summary>
        protected override void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Cancel"))
            {
                if (UseBackButton && !UIDialogTutorial.IsVisible)
                {
                    PerformDefaultAction();
                }
            }
        }

        /// <summary>
        /// Wiring and side effects happen only when the base show succeeds, so a refused show
        /// leaves game time and hotkeys untouched. The click handlers are assigned with '=', which
        /// replaces any handler already set on those objects.
        /// </summary>
        protected override bool ShowInternal(Action onHide = null, Action onCompleted = null)
        {
            var ret = base.ShowInternal(onHide, onCompleted);
            if (ret == true)
            {
                if (closeButton)
                {
                    UIEventListener.Get(closeButton).onClick = HandleCloseButtonClickedEvent;
                }

                if (blocker)
                {
                    UIEventListener.Get(blocker).onClick = HandleBlockerClickedEvent;
                }

                if (PauseGameTime)
                {
                    MonoBehaviourSingleton<GameTime.GameTimeManager>.Instance.PauseGameTime(true);
                }

                if (disableHotkeys)
                {
                    UIHotkey.DisableHotkeys(true);
                }
            }
            return ret;
        }

        /// <summary>
        /// Mirrors ShowInternal: game time is resumed and hotkeys are re-enabled only when the base
        /// hide returns true, which keeps them balanced with a successful show.
        /// </summary>
        public override bool Hide(Action onComplete = null)
        {
            var ret = base.Hide(onComplete);
            if (ret == true)
            {
                if (PauseGameTime)
                {
                    MonoBehaviourSingleton<GameTime.GameTimeManager>.Instance.PauseGameTime(false);
                }

                if (disableHotkeys)
                {
                    UIHotkey.DisableHotkeys(false);
                }
            }
            return ret;
        }

        /// <summary>
        /// Unsubscribes before acting so that a second click cannot repeat the default action; the
        /// next ShowInternal subscribes again.
        /// </summary>
        protected virtual void HandleBlockerClickedEvent(GameObject go)
        {
            UIEventListener.Get(blocker).onClick -= HandleBlockerClickedEvent;
            PerformDefaultAction();
        }

        /// <summary>
        /// Same one-shot pattern as the blocker handler, for the close button.
        /// </summary>
        protected virtual void HandleCloseButtonClickedEvent(GameObject go)
        {
            UIEventListener.Get(closeButton).onClick -= HandleCloseButtonClickedEvent;
            PerformDefaultAction();
        }

        /// <summary>
        /// Skipped while a hide is already running, so a shutdown during the hide animation does
        /// not start a second hide.
        /// </summary>
        protected virtual void HandlePlayerShutdownEvent(PlayerShutdownEvent @event)
        {
            if (!isHiding)
            {
                Hide();
            }
        }
    }
}
