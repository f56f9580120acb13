/*
 * Shows and hides a menu GameObject and runs tweens through TweenIn, TweenOut and GoTo, using the
 * AbstractTransition components among its children. Activate sets State to Active, shows the
 * object, runs OnActivate and then tweens in. Deactivate sets State to Deactivated and tweens out
 * before hiding. The Immediately variants skip the tweens, and a destroyed menu removes itself
 * from MenuManager.
 */
using UnityEngine;
using elbeRo.UI.Transition;

namespace elbeRo.UI.Menu
{
    /// <summary>
    ///     Menu that has Transitions.
    /// </summary>
    [AddComponentMenu("ELBERO/UI/Menu")]
    public class Menu : CachedMonoBehaviour, IWindow, ITransitionContainer
    {
        [SerializeField]
        private AudioObject music;

        [SerializeField]
        private bool waitTweenIn = true;

        [SerializeField]
        private bool waitTweenOut = true;

        /// <summary>
        /// Filled on the first read of Transitions and reused after that; other code should go
        /// through that property.
        /// </summary>
        private AbstractTransition[] transitionsDoNotUseDirectly;

        /// <summary>
        ///     Reference to the backing GameObject so that this Menu may be passed to MenuManager.Activate/Deactivate calls
        /// </summary>
        public Object Object
        {
            get { return gameObject; }
        }

        public AudioObject Music
        {
            get { return music; }
        }

        /// <summary>
        ///     Current state of the Menu.
        /// </summary>
        public MenuState State { get; private set; }

        public virtual AbstractTransition[] Transitions
        {
            get
            {
                if (transitionsDoNotUseDirectly == null)
                {
                    // true includes inactive children; children added later are not picked up,
                    // because the array is kept.
                    transitionsDoNotUseDirectly = GetComponentsInChildren<AbstractTransition>(true);
                }
                return transitionsDoNotUseDirectly;
            }
        }

        protected virtual void OnDestroy()
        {
            // Skipped while IsApplicationShuttingDown is set or when no MenuManager.Instance
            // exists.
            if (!IsApplicationShuttingDown && MenuManager.Instance)
            {
                MenuManager.Instance.RemoveMenu(this);
            }
        }

        protected virtual void OnActivate() { }

        public virtual void Activate(System.Action onComplete = null)
        {
            // State changes before any tween, so callers see Active during the transition.
            State = MenuState.Active;
            Show();
            OnActivate();
            // With waitTweenIn, onComplete is handed to TweenIn; otherwise TweenIn gets null and
            // onComplete runs at once.
            if (waitTweenIn)
            {
                this.TweenIn(onComplete);
            }
            else
            {
                this.TweenIn(null);
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        public virtual void Deactivate(System.Action onComplete = null)
        {
            // A repeated call on a deactivated menu only runs the callback, so no second tween
            // starts.
            if (State == MenuState.Deactivated)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            State = MenuState.Deactivated;
            if (waitTweenOut)
            {
                // The menu is hidden and onComplete runs only inside TweenOut's callback, through
                // DeactivateImmediately.
                this.TweenOut(() => DeactivateImmediately(onComplete));
            }
            else
            {
                // Hide goes to TweenOut while onComplete runs at once, so the caller may continue
                // before the menu is hidden.
                this.TweenOut(Hide);
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        /// <summary>
        ///     Deactivates the menu without playing transitions.
        /// </summary>
        public virtual void DeactivateImmediately(System.Action onCompleted = null)
        {
            State = MenuState.Deactivated;
            Hide();
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        /// <summary>
        ///     Use this when you already know where the menu should appear before activing it.
        /// </summary>
        public virtual void ActivateImmediately(System.Action onCompleted = null)
        {
            State = MenuState.Active;
            Show();
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        public virtual void Hide()
        {
            NGUITools.SetActive(gameObject, false);
        }

        public virtual void Show(bool skipTransitions = false)
        {
            NGUITools.SetActive(gameObject, true);
            if (skipTransitions)
            {
                this.GoTo(0.0f);
            }
        }
    }
}
