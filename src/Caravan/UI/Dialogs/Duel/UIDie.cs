/*
 * Presents one die of a duel as a draggable item. UpdateData binds a Die and its duel and styles
 * the face by the die's colour, and the fade and move methods animate the die with Go tweens.
 * Double-clicks and hovers are re-raised as events, and tooltips choose combat or barter wording
 * from the bound duel. When the object returns to the pool, its tweens, state and event
 * subscribers are reset for the next use.
 */
using Caravan.Duel;
using Caravan.UI.Tooltip;
using elbeRo.UI.Localization;
using System;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    [AddComponentMenu("Caravan/UI/Dialogs/UI: Die")]
    public class UIDie : UICaravanDragDropItem
    {
        [SerializeField] private UILabel countLabel;
        [SerializeField] private UISprite backgroundSprite;
        [SerializeField] private UIRect sparkle;
        [SerializeField] private AudioObject sparkleSfx;
        [SerializeField] private SerializedSprite defaultBackgroundSprite;
        [SerializeField] private SerializedSprite jokerBackgroundSprite;

        [Header("Colors")]
        [SerializeField] private Color offenseColor = Color.red;
        [SerializeField] private Color defenseColor = Color.green;
        [SerializeField] private Color guileColor = Color.blue;
        [SerializeField] private Color jokerColor = Color.white;

        /// <summary>
        /// Last value written through Alpha; the fade tweens animate this property by name.
        /// </summary>
        private float alpha = 1f;
        /// <summary>
        /// Filled on the first Alpha write and includes inactive children; widgets added after that
        /// are not faded.
        /// </summary>
        private UIWidget[] widgets;
        public event Action<UIDie, bool> OnDieDoubleClicked;
        public event Action<UIDie, bool> OnDieHover;
        private GoTween moveTween;

        private AbstractDuel duel;

        /// <summary>
        /// Both fade configs use time-scale independent updates, so fades still play while
        /// Time.timeScale is zero.
        /// </summary>
        private GoTweenConfig fadeOutTweenConfig = new GoTweenConfig().floatProp("Alpha", 0f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        private GoTweenConfig fadeInTweenConfig = new GoTweenConfig().floatProp("Alpha", 1f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

        public Die Die { get; private set; }

        public bool IsEnabled
        {
            get { return mCollider.enabled; }
            set { mCollider.enabled = value; }
        }

        public float Alpha
        {
            get { return alpha; }
            set
            {
                alpha = value;
                if (widgets == null)
                {
                    widgets = GetComponentsInChildren<UIWidget>(true);
                }
                for (int i = 0, imax = widgets.Length; i < imax; ++i)
                {
                    widgets[i].alpha = value;
                }
            }
        }

        public void UpdateData(AbstractDuel duel, Die die)
        {
            // Hides any sparkle still showing from an earlier MoveTo before the new die is bound.
            sparkle.cachedGameObject.SetActive(false);

            Die = die;
            this.duel = duel;
            countLabel.text = die.Value.ToString();

            // Jokers get their own background; the other three colours share the default
            // background and differ only in label colour. A colour with no case keeps the previous
            // styling.
            switch (die.Color)
            {
                case DieColor.DefensiveOrRational:
                    backgroundSprite.ApplySerializedSprite(defaultBackgroundSprite);
                    countLabel.color = defenseColor;
                    break;

                case DieColor.GuileOrEmotional:
                    backgroundSprite.ApplySerializedSprite(defaultBackgroundSprite);
                    countLabel.color = guileColor;
                    break;

                case DieColor.OffensiveOrAggressive:
                    backgroundSprite.ApplySerializedSprite(defaultBackgroundSprite);
                    countLabel.color = offenseColor;
                    break;

                case DieColor.Joker:
                    backgroundSprite.ApplySerializedSprite(jokerBackgroundSprite);
                    countLabel.color = jokerColor;
                    break;
            }
        }

        public void FadeOut(Action<UIDie> onCompleted)
        {
            // Killing every tween on this die first keeps a fade-in and a fade-out from both
            // driving Alpha at the same time.
            Go.killAllTweensWithTarget(this);
            Go.to(this, 0.25f, fadeOutTweenConfig.onComplete(delegate (AbstractGoTween t) { if (onCompleted != null) onCompleted(this); }));
        }

        public void FadeIn(Action<UIDie> onCompleted)
        {
            Go.killAllTweensWithTarget(this);
            Go.to(this, 0.5f, fadeInTweenConfig.onComplete(delegate (AbstractGoTween t) { if (onCompleted != null) onCompleted(this); }));
        }

        public void MoveTo(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale, bool doSparkle, Action<UIDie> onCompleted)
        {
            // The die is reparented at once; the tween then moves it to the target world position.
            transform.parent = parent;

            // A move already in progress is destroyed so two tweens never drive the transform
            // together.
            if (moveTween != null)
            {
                moveTween.destroy();
            }

            if (doSparkle)
            {
                // Play sparkle effect
                sparkle.cachedGameObject.SetActive(true);
                sparkle.alpha = 1f;
                // The sparkle turns 90 degrees and fades out over one second, and only when that
                // fade completes does the die start moving.
                Go.to(sparkle.cachedTransform, 1f, new GoTweenConfig().localRotation(Vector3.forward * 90, true));
                Go.to(sparkle, 1f, new GoTweenConfig().floatProp("alpha", 0f)).setOnCompleteHandler(sparkleTween =>
                {
                    sparkle.cachedGameObject.SetActive(false);
                    // The duration is measured when the sparkle ends, at 2 seconds per world unit:
                    // a target 0.4 units away takes 0.8 seconds.
                    float duration = 2f * Vector3.Distance(transform.position, position);
                    moveTween = Go.to(transform, duration, new GoTweenConfig().position(position).rotation(rotation).scale(scale).setEaseType(GoEaseType.QuadOut).onComplete(t =>
                     {
                         if (dropSfx)
                         {
                             AudioManager.Play(dropSfx);
                         }

                         if (onCompleted != null)
                         {
                             onCompleted(this);
                         }
                     }));
                });

                if (sparkleSfx)
                {
                    AudioManager.Play(sparkleSfx);
                }
            }
            else
            {
                // Same movement as the sparkle branch but starting at once; a distance of 1.5
                // units gives a 3 second move.
                float duration = 2f * Vector3.Distance(transform.position, position);
                moveTween = Go.to(transform, duration, new GoTweenConfig().position(position).rotation(rotation).scale(scale).setEaseType(GoEaseType.QuadOut).onComplete(t =>
                {
                    if (dropSfx)
                    {
                        AudioManager.Play(dropSfx);
                    }

                    if (onCompleted != null)
                    {
                        onCompleted(this);
                    }
                }));
            }
        }

        protected override void HandleDoubleClick()
        {
            base.HandleDoubleClick();

            if (OnDieDoubleClicked != null)
            {
                OnDieDoubleClicked(this, true);
            }
        }

        /// <summary>
        /// Receives the hover message and passes it on together with the die, so listeners know
        /// which die is hovered.
        /// </summary>
        private void OnHover(bool isOver)
        {
            if (OnDieHover != null)
            {
                OnDieHover(this, isOver);
            }
        }

        private void OnTooltip(bool show)
        {
            if (show)
            {
                // Offense, defense and guile switch between combat and barter wording depending on
                // whether the bound duel is a Combat; the joker uses one key for both.
                switch (Die.Color)
                {
                    case DieColor.OffensiveOrAggressive:
                        UIGenericTooltip.Show(Localizer.Get(duel is Combat ? "Tooltip.Text.DieOffensive" : "Tooltip.Text.DieAggressive"));
                        break;

                    case DieColor.DefensiveOrRational:
                        UIGenericTooltip.Show(Localizer.Get(duel is Combat ? "Tooltip.Text.DieDefensive" : "Tooltip.Text.DieRational"));
                        break;

                    case DieColor.GuileOrEmotional:
                        UIGenericTooltip.Show(Localizer.Get(duel is Combat ? "Tooltip.Text.DieGuile" : "Tooltip.Text.DieEmotional"));
                        break;

                    case DieColor.Joker:
                        UIGenericTooltip.Show(Localizer.Get("Tooltip.Text.DieJoker"));
                        break;

                }
            }
            else
            {
                UIGenericTooltip.Show(null);
            }
        }

        protected override void OnDragDropRelease(GameObject surface)
        {
            // Releasing over nothing, or over an object without a UIDieDropZone, leaves
            // resetPositionOnDrop unchanged for the base handler.
            UIDieDropZone dropZone = surface ? surface.GetComponent<UIDieDropZone>() : null;

            if (dropZone && dropZone.CanDropItem(this))
            {
                // Only an accepting zone clears this flag before the base release runs;
                // OnReturnedToPool sets it back to true.
                resetPositionOnDrop = false;
            }

            base.OnDragDropRelease(surface);
        }

        protected override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            // Pooled dice are reused, so their tweens, alpha and bound die are reset here. The
            // events are cleared so old listeners stop receiving hover and double-click calls from
            // the reused die.
            Go.killAllTweensWithTarget(this);

            IsEnabled = true;
            Alpha = 1f;

            Die = null;
            OnDieDoubleClicked = null;
            OnDieHover = null;

            interactable = true;
            resetPositionOnDrop = true;
        }
    }
}
