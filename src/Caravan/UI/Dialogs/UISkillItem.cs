/*
 * Displays one skill icon for a hero. UpdateData binds the hero and skill and caches the hero's
 * active skill record. Each frame, UpdateState checks whether that record is this skill and is
 * active. If it is, the icon shows at full opacity, with the time-left label and the particle
 * emission driven by its buffs; otherwise the icon is dimmed. A click tries to activate the skill,
 * a hover shows a tooltip only for unlocked skills, and returning to the pool clears all
 * references.
 */
namespace Caravan.UI.Dialogs {
    using Caravan.Agent.Skills;
    using Caravan.GameTime;
    using elbeRo;
    using UnityEngine;

    [AddComponentMenu("Caravan/UI/Dialogs/Hero Info: Skill Item")]
    public class UISkillItem : CachedMonoBehaviour {
        [SerializeField]
        [VerifyNotNull]
        private UISprite image;

        [SerializeField]
        [VerifyNotNull]
        private UILabel cooldownLabel;

        [SerializeField]
        private ParticleSystem activeEffect;

        private SkillRecord activeSkill;

        public SkillSettings CurrentSkill { get; private set; }

        public Agent.HeroRecord CurrentHero { get; private set; }

        /// <summary>
        /// Runs every frame so the time-left label keeps counting down while the skill is active.
        /// </summary>
        private void Update() {
            this.UpdateState();
        }

        public void UpdateData(Agent.HeroRecord hero, SkillSettings skillSettings) {
            this.CurrentHero = hero;
            this.CurrentSkill = skillSettings;
            // The active record is cached here and refreshed again only after a successful click.
            this.activeSkill = this.CurrentHero.ActiveSkill;
            UISpriteExtension.ApplySerializedSprite(this.image, skillSettings.Image, showDefaultIfNotFound: true, setPixelPerfect: false);
            this.UpdateState();
        }

        private void OnTooltip(bool show) {
            // The tooltip shows only when hovering starts, input is unavailable, and the skill is
            // unlocked; any other case calls Show with nulls.
            if (show && !InputHelper.IsInputAvailable() && this.CurrentHero.IsSkillUnlocked(this.CurrentSkill)) {
                Tooltip.UISkillTooltip.Show(this.CurrentSkill, this.CurrentHero);
            } else {
                Tooltip.UISkillTooltip.Show(null, null);
            }
        }

        private void OnClick() {
            // On any error other than None, the cached active record stays as it was.
            SkillError result = this.CurrentHero.ActivateSkill(this.CurrentSkill);
            if (result == SkillError.None) {
                this.activeSkill = this.CurrentHero.ActiveSkill;
            }
        }

        private void UpdateState() {
            // The first check short-circuits, so the cached record is read only when it exists.
            if (this.activeSkill != null && this.activeSkill.SkillSettingsId == this.CurrentSkill.Id && this.activeSkill.IsActive) {
                this.image.alpha = 1f;
                if (this.cooldownLabel) {
                    NGUITools.SetActive(this.cooldownLabel.gameObject, true);
                    CaravanTime timeLeft = this.activeSkill.TimeLeft;
                    this.cooldownLabel.text = timeLeft.GetLocalizedShort();
                }

                if (this.activeEffect) {
                    // An active skill with no running buff shows its label but emits no particles.
                    this.activeEffect.enableEmission = this.activeSkill.IsAnyBuffActive();
                }
            } else {
                // Half opacity marks a skill that is not the hero's active one.
                this.image.alpha = 0.5f;
                if (this.cooldownLabel) {
                    NGUITools.SetActive(this.cooldownLabel.gameObject, false);
                }

                if (this.activeEffect) {
                    this.activeEffect.enableEmission = false;
                }
            }
        }

        private void OnReturnedToPool() {
            this.CurrentHero = null;
            this.CurrentSkill = null;
            this.activeSkill = null;
            if (this.activeEffect) {
                // Clear removes particles already emitted so a reused item does not show old ones.
                this.activeEffect.Clear();
            }
        }
    }
}
