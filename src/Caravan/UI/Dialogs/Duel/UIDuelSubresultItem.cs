/*
 * Shows, every frame, one combatant's current round score for one die color, and adds a preview of
 * how a hovered die would change that score. UpdateData binds the duel, the side and the color,
 * and OnDieHover sets or clears the die used for the preview. Update computes the score and shows
 * it along with an arrow only when it is positive. The background is faded and scaled in or out
 * only when the score crosses above zero or falls back to zero or below.
 */
using System;
using Caravan.Duel;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
	public class UIDuelSubresultItem : CachedMonoBehaviour
	{
		public event Action OnClicked;

		/// <summary>
		/// This is the score from the previous frame, used to detect when the score crosses zero.
		/// </summary>
		private int			lastValue;
		private Combatant	combatant;
		private DieColor	dieColor;
		private AbstractDuel	duel;

		private GoTweenConfig	tweenOutBackgroundAlpha;
		private GoTweenConfig	tweenInBackgroundAlpha;
		private GoTweenConfig	tweenOutBackgroundScale;
		private GoTweenConfig	tweenInBackgroundScale;


		[SerializeField, VerifyNotNull]
		private UISprite arrowSprite;
		
		[SerializeField, VerifyNotNull]
		private UILabel pointsLabel;
		
		[VerifyNotNull, SerializeField]
		private UISprite backgroundSprite;

		private Die hoveredDie = null;
		
		protected override void Awake
		(
		)
		{
			base.Awake();

			// Clear puts the background in its hidden start state, transparent at half scale,
			// which is the state the fade-in tweens start from.
			this.Clear();

			this.tweenInBackgroundAlpha		= new GoTweenConfig().floatProp("alpha", 1f, false);
			this.tweenOutBackgroundAlpha	= new GoTweenConfig().floatProp("alpha", 0f, false);
			this.tweenInBackgroundScale		= new GoTweenConfig().scale(1f, false).setEaseType(GoEaseType.QuadInOut);
			this.tweenOutBackgroundScale	= new GoTweenConfig().scale(0.5f, false).setEaseType(GoEaseType.QuadInOut);
		}

		public void Clear()
		{
			this.pointsLabel.text = string.Empty;

			this.backgroundSprite.alpha = 0f;
			this.arrowSprite.alpha = 0f;

			this.lastValue = 0;
			
			// Running tweens are stopped before the reset so that they cannot overwrite the hidden
			// state on later frames.
			Go.killAllTweensWithTarget(this.backgroundSprite);
			Go.killAllTweensWithTarget(this.backgroundSprite.transform);

			this.backgroundSprite.alpha = 0f;
			this.backgroundSprite.transform.localScale = Vector3.one * 0.5f;
		}

		public void UpdateData(AbstractDuel duel, Combatant combatant, DieColor color)
		{
			this.duel			= duel;
			this.combatant		= combatant;
			this.dieColor		= color;
		}

		public void OnDieHover(Die die, bool isOver)
		{
			// Leaving any die clears the preview, whichever die was hovered before.
			this.hoveredDie = null;
			
			if (isOver)
			{
				this.hoveredDie = die;
			}
		}
		
		private void Update
		(
		)
		{
			// Until a duel with a current round is bound, nothing is updated and the last display
			// stays as it is.
			if (this.duel != null && this.duel.CurrentRound != null)
			{
				int value = 0;

				// The die color picks the result index: OffensiveOrAggressive is 0,
				// DefensiveOrRational is 1, and any other color is 2.
				if (this.combatant == Combatant.Player)
				{
					if (this.dieColor == DieColor.OffensiveOrAggressive)
					{
						value = this.duel.CurrentRound.CalculatePlayerResult(0);
					}
					else if (this.dieColor == DieColor.DefensiveOrRational)
					{
						value = this.duel.CurrentRound.CalculatePlayerResult(1);
					}
					else
					{
						value = this.duel.CurrentRound.CalculatePlayerResult(2);
					}
				}
				else
				{
					if (this.dieColor == DieColor.OffensiveOrAggressive)
					{
						value = this.duel.CurrentRound.CalculateOpponentResult(0);
					}
					else if (this.dieColor == DieColor.DefensiveOrRational)
					{
						value = this.duel.CurrentRound.CalculateOpponentResult(1);
					}
					else
					{
						value = this.duel.CurrentRound.CalculateOpponentResult(2);
					}
				}

				if (this.hoveredDie != null)
				{
					// On the player's side, a die of the matching color, or a Joker, adds its
					// value to this row.
					if (this.combatant == Combatant.Player)
					{
						if (this.hoveredDie.Color == DieColor.OffensiveOrAggressive && this.dieColor == DieColor.OffensiveOrAggressive)
						{
							value += this.hoveredDie.Value;
						}
						else if (this.hoveredDie.Color == DieColor.DefensiveOrRational && this.dieColor == DieColor.DefensiveOrRational)
						{
							value += this.hoveredDie.Value;
						}
						else if (this.hoveredDie.Color == DieColor.GuileOrEmotional && this.dieColor == DieColor.GuileOrEmotional)
						{
							value += this.hoveredDie.Value;
						}
						else if (this.hoveredDie.Color == DieColor.Joker)
						{
							value += this.hoveredDie.Value;
						}
					}
					else
					{
						// On the opponent's side, a die subtracts its value from the row it
						// counters (offensive from defensive, defensive from guile, guile from
						// offensive), and a Joker subtracts from any row. For example, a defensive
						// row at 5 with a hovered offensive 3 shows 2.
						if (this.hoveredDie.Color == DieColor.OffensiveOrAggressive && this.dieColor == DieColor.DefensiveOrRational)
						{
							value -= this.hoveredDie.Value;
						}
						else if (this.hoveredDie.Color == DieColor.DefensiveOrRational && this.dieColor == DieColor.GuileOrEmotional)
						{
							value -= this.hoveredDie.Value;
						}
						else if (this.hoveredDie.Color == DieColor.GuileOrEmotional && this.dieColor == DieColor.OffensiveOrAggressive)
						{
							value -= this.hoveredDie.Value;
						}
						else if (this.hoveredDie.Color == DieColor.Joker)
						{
							value -= this.hoveredDie.Value;
						}
					}
				}

				// Update points
				this.pointsLabel.text = value > 0 ? value.ToString() : string.Empty;

				// Update arrow
				this.arrowSprite.alpha  = value > 0 ? 1f : 0f;

				// Tweens start only on a crossing: going from 0 to 3 fades and scales the
				// background in, going from 3 to 4 does nothing, and going from 4 to 0 fades and
				// scales it out.
				if (value > 0 && this.lastValue <= 0)
				{
					Go.killAllTweensWithTarget(this.backgroundSprite);
					Go.killAllTweensWithTarget(this.backgroundSprite.transform);
					Go.to(this.backgroundSprite, 0.25f, this.tweenInBackgroundAlpha);
					Go.to(this.backgroundSprite.transform, 0.25f, this.tweenInBackgroundScale);
				}
				else if (value <= 0 && this.lastValue > 0)
				{
					Go.killAllTweensWithTarget(this.backgroundSprite);
					Go.killAllTweensWithTarget(this.backgroundSprite.transform);
					Go.to(this.backgroundSprite, 0.25f, this.tweenOutBackgroundAlpha);
					Go.to(this.backgroundSprite.transform, 0.25f, this.tweenOutBackgroundScale);
				}

				this.lastValue = value;
			}
		}
	}
}
