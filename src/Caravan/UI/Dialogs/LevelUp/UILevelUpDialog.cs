/*
 * Shows a hero's level-up summary. A HeroLevelChanged event, or a direct call to Show, plays the
 * level-up sound, stores the result and opens the dialog, and the level-up effect is switched on
 * only once opening completes. UpdateData fills three groups from the stored result: name, rank
 * and profession; the stat increases; and what was unlocked, where the skill and auxiliary
 * containers appear only when there is something to show. The OK button and Hide both switch the
 * effect off again.
 */
namespace Caravan.UI.Dialogs.LevelUp {
    using Agent;
    using elbeRo;
    using UnityEngine;

    [AddComponentMenu("Caravan/UI/Dialogs/Level Up")]
    public class UILevelUpDialog : AbstractDialog<UILevelUpDialog> {
        [VerifyNotNull]
        [Header("Effects")]
        [SerializeField]
        private GameObject levelUpEffect;

        [SerializeField]
        [Header("Buttons")]
        [VerifyNotNull]
        private GameObject okButton;

        [VerifyNotNull]
        [Header("Container")]
        [SerializeField]
        private GameObject skillContainer;

        [SerializeField]
        [VerifyNotNull]
        private GameObject auxiliaryContainer;

        [SerializeField]
        [VerifyNotNull]
        [Header("Info")]
        private UILabel rankLabel;

        [SerializeField]
        [VerifyNotNull]
        private UILabel nameLabel;

        [VerifyNotNull]
        [SerializeField]
        private UILabel professionLabel;

        [VerifyNotNull]
        [SerializeField]
        private UILabel healthLabel;

        [VerifyNotNull]
        [Header("Combat")]
        [SerializeField]
        private UILabel offensiveLabel;

        [SerializeField]
        [VerifyNotNull]
        private UILabel defensiveLabel;

        [VerifyNotNull]
        [SerializeField]
        private UILabel guileLabel;

        [VerifyNotNull]
        [Header("Barter")]
        [SerializeField]
        private UILabel aggressiveLabel;

        [SerializeField]
        [VerifyNotNull]
        private UILabel rationalLabel;

        [VerifyNotNull]
        [SerializeField]
        private UILabel emotionalLabel;

        [VerifyNotNull]
        [Header("Skill")]
        [SerializeField]
        private UISprite skillImage;

        [VerifyNotNull]
        [SerializeField]
        private UILabel skillDescription;

        [VerifyNotNull]
        [SerializeField]
        private UILabel skillNameLabel;

        [SerializeField]
        [VerifyNotNull]
        private AudioObject levelUpSound;

        private LevelUpResult levelUpResult;

        protected override void OnAwake() {
            base.OnAwake();
            // The effect starts hidden so it only appears from the completion callback passed to
            // ShowInternal in Show.
            this.levelUpEffect.SetActive(false);
            // Each level change opens the dialog with the event's result, and no hide or
            // completion callbacks are passed.
            EventSystem.Instance.AddListener<Events.Agent.HeroLevelChanged>((@event) => {
                this.Show(@event.Result);
            });

            // Assigning onClick replaces any handler set earlier on this button.
            UIEventListener.Get(this.okButton).onClick = (button) => {
                this.Hide();
            };
        }

        public void Show(LevelUpResult levelUpResult, System.Action onHide = null, System.Action onCompleted = null) {
            // A missing or destroyed AudioObject tests false, so the dialog still opens, just
            // without sound.
            if (this.levelUpSound) {
                AudioManager.Play(this.levelUpSound);
            }

            // UpdateData and its helpers read this field, so it is assigned before the dialog is
            // shown.
            this.levelUpResult = levelUpResult;
            // The caller's onCompleted is wrapped so the effect is enabled first and the callback,
            // if given, runs after it.
            this.ShowInternal(onHide, () => {
                this.levelUpEffect.SetActive(true);
                if (onCompleted != null) {
                    onCompleted();
                }
            });
        }

        public override bool Hide(System.Action onComplete = null) {
            // The effect is disabled before the base hide starts, and the base result is returned
            // unchanged.
            this.levelUpEffect.SetActive(false);
            return base.Hide(onComplete);
        }

        public override void UpdateData() {
            this.UpdateInfo();
            this.UpdateStats();
            this.UpdateUnlock();
        }

        private void UpdateInfo() {
            this.nameLabel.text = this.levelUpResult.Hero.GetLocalizedAgentName();
            // A new rank of 3 gives the localized rank word, a space, then "3".
            this.rankLabel.text = Localizer.Get("HeroInfo.Label.Rank") + " " + this.levelUpResult.NewRank.ToString();
            this.professionLabel.text = Localizer.Get(HeroBehaviour.GetProfessionsLocaId(this.levelUpResult.Hero.ProfessionType));
        }

        private void UpdateStats() {
            // "+" is prepended to each value as it stands, so an increase of 2 shows "+2" and no
            // increase shows "+0".
            this.offensiveLabel.text = "+" + this.levelUpResult.OffensiveIncrease;
            this.defensiveLabel.text = "+" + this.levelUpResult.DefensiveIncrease;
            this.guileLabel.text = "+" + this.levelUpResult.GuileIncrease;
            this.aggressiveLabel.text = "+" + this.levelUpResult.AggressiveIncrease;
            this.rationalLabel.text = "+" + this.levelUpResult.RationalIncrease;
            this.emotionalLabel.text = "+" + this.levelUpResult.EmotionalIncrease;
            this.healthLabel.text = "+" + this.levelUpResult.MaxHealthIncrease;
        }

        private void UpdateUnlock() {
            var skill = this.levelUpResult.GetUnlockedSkill();
            // The skill reference is passed where a bool is expected, so the container is shown
            // only when a skill was unlocked, and its contents are filled only in that case.
            NGUITools.SetActive(this.skillContainer, skill);
            if (skill) {
                UISpriteExtension.ApplySerializedSprite(this.skillImage, skill.Image, true);
                this.skillNameLabel.text = Localizer.Get(skill.Name);
                this.skillDescription.text = skill.GetLocalizedDescription();
            }

            var numUnlockedSlots = this.levelUpResult.GetNumUnlockedAuxiliarySlots();
            // The container is driven by the count alone: 0 hides it and 1 or more shows it.
            NGUITools.SetActive(this.auxiliaryContainer, numUnlockedSlots > 0);
        }
    }
}
