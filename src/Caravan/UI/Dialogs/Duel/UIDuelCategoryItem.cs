/*
 * Shows one attribute category for one combatant (offense, defense or guile, or their barter
 * counterparts), with a running point total, a spinning highlight and optional handling of dropped
 * dice. UpdateData picks the background, icon and text colour from the duel type, the side and the
 * die colour. Update then recomputes the total every frame from the current round and animates the
 * label toward it. Player-side items also preview a hovered matching die by adding its value and
 * scaling up, and clicks and drops are re-raised as this component's own events.
 */
using Caravan.Duel;
using Caravan.UI.Tooltip;
using System;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    public class UIDuelCategoryItem : CachedMonoBehaviour
    {
        [SerializeField, elbeRo.VerifyNotNull] private UISprite backgroundSprite;
        [SerializeField, elbeRo.VerifyNotNull] private UISprite iconSprite;
        [SerializeField, elbeRo.VerifyNotNull] private UILabel pointsLabel;
        [SerializeField, elbeRo.VerifyNotNull] private Collider itemCollider;
        [SerializeField, elbeRo.VerifyNotNull] private UISprite highlightSprite;
        [SerializeField, elbeRo.VerifyNotNull] private UIWidgetContainer diceContainer;

        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite backgroundCombatPlayer;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite backgroundCombatOpponent;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite backgroundBarterPlayer;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite backgroundBarterOpponent;

        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite offensiveIcon;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite defensiveIcon;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite guileIcon;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite aggressiveIcon;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite rationalIcon;
        [SerializeField, elbeRo.VerifyNotNull] private SerializedSprite emotionalIcon;

        [SerializeField] private Color aggressiveTextColor;
        [SerializeField] private Color defensiveTextColor;
        [SerializeField] private Color guileTextColor;

        private UIDieDropZone dropZone;
        private GoTweenConfig tweenConfig;

        public event Action<GameObject> OnClicked;
        public event Action<UIDragDropContainer, UICaravanDragDropItem> OnDieDropped;

        private Combatant combatant;
        private DuelType duelType;
        private DieColor dieColor;

        private AbstractDuel duel;
        private Die hoveredDie;

        /// <summary>
        /// Value the label shows or is counting toward; Update compares each newly computed total
        /// against it to decide whether to animate.
        /// </summary>
        private int pointsTarget;
        private Coroutine pointsCoroutine;

        protected override void Awake()
        {
            base.Awake();

            // One 360 degree turn per iteration, and -1 iterations makes it loop without end;
            // Highlight gives each turn 15 seconds.
            tweenConfig = new GoTweenConfig()
                .localRotation(Vector3.forward * 360, true)
                .setIterations(-1);

            UIEventListener.Get(cachedGameObject).onClick = HandleItemClicked;

            // The drop zone is optional; without one, OnDieDropped is never raised.
            dropZone = GetComponent<UIDieDropZone>();
            if (dropZone)
            {
                dropZone.ItemDropped += HandleDieDropped;
            }

            // Starts with a zero total and the highlight hidden.
            Clear();
        }

        private void HandleItemClicked(GameObject go)
        {
            if (OnClicked != null)
            {
                OnClicked(go);
            }
        }

        private void HandleDieDropped(IDragDropContainer container, UICaravanDragDropItem item)
        {
            if (OnDieDropped != null)
            {
                // A container that is not a UIDragDropContainer reaches listeners as null.
                OnDieDropped(container as UIDragDropContainer, item);
            }
        }

        public void Clear()
        {
            // Stopping the count-up coroutine keeps it from writing an old number over the reset
            // label.
            if (pointsCoroutine != null)
            {
                pointsCoroutine.KillCoroutine();
                pointsCoroutine = null;
            }

            hoveredDie = null;

            pointsLabel.text = "0";
            // With the target back at 0, the next Update that finds a positive total counts up
            // from 0 again.
            pointsTarget = 0;

            Highlight(false);
        }

        public void UpdateData(AbstractDuel duel, Combatant combatant, DuelType type, DieColor color)
        {
            this.duel = duel;

            duelType = type;
            this.combatant = combatant;
            dieColor = color;

            // Barter uses its own backgrounds and the aggressive, rational and emotional icons;
            // every other duel type uses the combat set.
            if (type == DuelType.Barter)
            {
                if (combatant == Combatant.Opponent)
                {
                    backgroundSprite.ApplySerializedSprite(backgroundBarterOpponent);
                }
                else
                {
                    backgroundSprite.ApplySerializedSprite(backgroundBarterPlayer);
                }

                if (color == DieColor.DefensiveOrRational)
                {
                    iconSprite.ApplySerializedSprite(rationalIcon);
                }
                else if (color == DieColor.GuileOrEmotional)
                {
                    iconSprite.ApplySerializedSprite(emotionalIcon);
                }
                else
                {
                    // Any other colour, a joker included, gets the aggressive icon.
                    iconSprite.ApplySerializedSprite(aggressiveIcon);
                }

            }
            else
            {
                if (combatant == Combatant.Opponent)
                {
                    backgroundSprite.ApplySerializedSprite(backgroundCombatOpponent);
                }
                else
                {
                    backgroundSprite.ApplySerializedSprite(backgroundCombatPlayer);
                }

                if (color == DieColor.DefensiveOrRational)
                {
                    iconSprite.ApplySerializedSprite(defensiveIcon);
                }
                else if (color == DieColor.GuileOrEmotional)
                {
                    iconSprite.ApplySerializedSprite(guileIcon);
                }
                else
                {
                    iconSprite.ApplySerializedSprite(offensiveIcon);
                }

            }

            // The text colour depends only on the die colour, with the same fallback to the
            // aggressive colour.
            if (color == DieColor.DefensiveOrRational)
            {
                pointsLabel.color = defensiveTextColor;
            }
            else if (color == DieColor.GuileOrEmotional)
            {
                pointsLabel.color = guileTextColor;
            }
            else
            {
                pointsLabel.color = aggressiveTextColor;
            }

        }

        public void Highlight(bool highlight)
        {
            highlightSprite.cachedGameObject.SetActive(highlight);
            if (highlight)
            {
                // Spins the highlight sprite continuously; hiding the highlight kills that spin on
                // its transform.
                Go.to(highlightSprite.cachedTransform, 15f, tweenConfig);
            }
            else
            {
                Go.killAllTweensWithTarget(highlightSprite.cachedTransform);
            }
        }

        public void OnDieHover(Die die, bool isOver)
        {
            // Cleared on every call, so leaving a die, hovering one of another colour, or hovering
            // over an opponent item removes the preview from Update's total.
            hoveredDie = null;

            // Only player items react, and only to dice of their own colour or jokers, which is
            // the same rule UIDieDropZone uses to accept drops.
            if (combatant == Combatant.Player)
            {
                if (die.Color == dieColor || die.Color == DieColor.Joker)
                {
                    if (isOver)
                    {
                        
                        hoveredDie = die;

                        Go.killAllTweensWithTarget(cachedTransform);
                        // The item grows to 1.2 times its size over 0.25 seconds while hovered and
                        // shrinks back to 1 on exit; any running scale tween is killed first.
                        Go.to(cachedTransform, 0.25f, new GoTweenConfig().vector3Prop("localScale", Vector3.one * 1.2f).setEaseType(GoEaseType.QuadOut));
                    }
                    else
                    {
                        Go.killAllTweensWithTarget(cachedTransform);
                        Go.to(cachedTransform, 0.25f, new GoTweenConfig().vector3Prop("localScale", Vector3.one).setEaseType(GoEaseType.QuadOut));
                    }
                }
            }
        }

        private void Update()
        {
            // Nothing updates until a duel with a current round is bound; until then the label
            // keeps its last value.
            if (duel != null && duel.CurrentRound != null)
            {
                DuelRound.DuelValues duelValues;
                if (combatant == Combatant.Opponent)
                {
                    duelValues = duel.CurrentRound.OpponentValues;
                }
                else
                {
                    duelValues = duel.CurrentRound.PlayerValues;
                }

                int finalValue = 0;
                // stats and values are indexed 0 for offense, 1 for defense and 2 for every other
                // colour, joker included. For example, an effective stat of 3 plus 4 already
                // placed gives 7, and hovering a matching die of 2 previews 9.
                if (dieColor == DieColor.OffensiveOrAggressive)
                {
                    finalValue = duelValues.stats[0].EffectiveValue + duelValues.values[0];
                }
                else if (dieColor == DieColor.DefensiveOrRational)
                {
                    finalValue = duelValues.stats[1].EffectiveValue + duelValues.values[1];
                }
                else
                {
                    finalValue = duelValues.stats[2].EffectiveValue + duelValues.values[2];
                }

                if (hoveredDie != null)
                {
                    finalValue += hoveredDie.Value;
                }

                // A rising total counts up over 0.25 seconds from the previous target, for example
                // from 7 to 9, while a falling total jumps straight to the new number. Any running
                // count is killed first so two counters never write the label.
                if (finalValue != pointsTarget)
                {
                    if (pointsCoroutine != null)
                    {
                        pointsCoroutine.KillCoroutine();
                    }

                    int fromValue = pointsTarget;
                    pointsTarget = finalValue;

                    if (pointsTarget > fromValue)
                    {
                        pointsCoroutine = CounterTools.StartCountUpTime(fromValue, pointsTarget, 0.25f, 0f, delegate(int val)
                        {
                            pointsLabel.text = val.ToString();
                        });
                    }
                    else
                    {
                        pointsLabel.text = pointsTarget.ToString();
                    }
                }
            }
        }

        private void OnTooltip(bool show)
        {
            if (show)
            {
                // The wording switches between combat and barter depending on whether the bound
                // duel is a Combat; a colour with no case, such as the joker, shows no tooltip.
                switch (dieColor)
                {
                    case DieColor.OffensiveOrAggressive:
                        UIGenericTooltip.Show(Localizer.Get(duel is Combat ? "Tooltip.Text.CategoryOffensive" : "Tooltip.Text.CategoryAggressive"));
                        break;

                    case DieColor.DefensiveOrRational:
                        UIGenericTooltip.Show(Localizer.Get(duel is Combat ? "Tooltip.Text.CategoryDefensive" : "Tooltip.Text.CategoryRational"));
                        break;

                    case DieColor.GuileOrEmotional:
                        UIGenericTooltip.Show(Localizer.Get(duel is Combat ? "Tooltip.Text.CategoryGuile" : "Tooltip.Text.CategoryEmotional"));
                        break;
                }
            }
            else
            {
                UIGenericTooltip.Show(null);
            }
        }
    }
}
