/*
 * Shows one sub-caravan's hero in a dialog with two tabs: General (stats plus the equipped
 * artifact) and Skills (skill slots plus auxiliary agent slots). Show waits for any current
 * display to hide, then ShowInternal binds the sub-caravan, subscribes to its health and
 * agent-added/removed events, and applies the requested tab. UpdateData is the single refresh
 * path: UpdateInfo fills the header and stat labels, and UpdateCategory rebuilds only the visible
 * tab from pooled prefab clones. Game events are registered in OnEnable and removed in OnDisable
 * and Hide; each handler filters for the shown hero or sub-caravan and then calls UpdateData. The
 * artifact slot supports dragging in an inventory artifact to equip it, and dragging out a
 * temporary pooled copy of the equipped one.
 */
using UnityEngine;
using System.Collections.Generic;
using elbeRo.Extensions;
using elbeRo;

using Caravan.Agent;
using Caravan.Agent.Skills;
using Caravan.Buffs;
using Caravan.Events;
using Caravan.Events.Agent;
using Caravan.Events.Caravan;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;
using Caravan.Rendering;
using Caravan.UI.Tooltip;
using Caravan.UI.GameMessages;

namespace Caravan.UI.Dialogs
{
    /// <summary>
    /// Builds on the generic dialog base parameterized by this class. It relies on the base's
    /// OnAwake, OnEnable, ShowInternal, Hide and isHiding, and supplies UpdateData to fill the
    /// view.
    /// </summary>
    [AddComponentMenu("Caravan/UI/Dialogs/Hero Info Window")]
    public class UIHeroInfoWindow : AbstractDialog<UIHeroInfoWindow>
    {
        /// <summary>
        /// Values are cast to and from int for both categoryToggle.SelectedIndex and the stored
        /// preference, so their numbers must match the order of the toggles.
        /// </summary>
        public enum Category
        {
            General = 0,
            Skills = 1
        }

        /// <summary>
        /// UpdateInfo both activates this button and sets its Enable flag, and only for a hero that
        /// may be dismissed.
        /// </summary>
        [SerializeField, VerifyNotNull, Header("Additional Buttons")]
        private GameObject dismissHeroButton = null;

        /// <summary>
        /// Its SelectedIndex maps one-to-one onto Category. OnAwake restores it from the stored
        /// preference, and toggling it saves the new value.
        /// </summary>
        [SerializeField]
        private ToggleGroup categoryToggle = null;

        /// <summary>
        /// UpdateCategory keeps exactly one of these two containers active, matching
        /// SelectedCategory.
        /// </summary>
        [Header("Container"), SerializeField, VerifyNotNull]
        private GameObject generalContainer = null;
        [SerializeField, VerifyNotNull]
        private GameObject skillsContainer = null;
        /// <summary>
        /// Hidden while no artifact is equipped, and also while the equipped artifact is being
        /// dragged.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private GameObject artifactInfoContainer = null;

        [Header("Hero Info"), SerializeField, VerifyNotNull]
        private UISprite heroImage = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroNameLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroProfessionLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel professionDescriptionLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroRankLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroXPLabel = null;
        /// <summary>
        /// Filled from 0 to 1 to show progress within the current rank's XP range, not the total
        /// experience.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private UISprite heroXPBar = null;

        [Header("General Values"), SerializeField, VerifyNotNull]
        private UILabel heroHPLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroSpeedLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel waterConsumptionLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel capacityLabel = null;

        [Header("Combat Values"), SerializeField, VerifyNotNull]
        private UILabel heroOffenseLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroDefenseLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroGuileLabel = null;

        [Header("Barter Values"), SerializeField, VerifyNotNull]
        private UILabel heorAggressiveLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroRationalLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel heroEmotionalLabel = null;

        /// <summary>
        /// Only unlocked skills get an item here, each carrying a UIElementId that the highlight
        /// methods find by position.
        /// </summary>
        [Header("Skills"), SerializeField, VerifyNotNull]
        private UIGrid skillsGrid = null;
        /// <summary>
        /// Holds one background per non-null skill slot, whether it is locked or unlocked, so its
        /// indices follow the skill slots.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private UIGrid skillBackgroundsGrid = null;
        /// <summary>
        /// Templates such as this one are deactivated in OnAwake and cloned through GameObjectPool
        /// whenever a list is rebuilt.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private GameObject skillItemPrefab = null;
        [SerializeField, VerifyNotNull]
        private GameObject skillBackgroundItemPrefab = null;

        /// <summary>
        /// Ordered by the custom comparer installed in OnAwake.
        /// </summary>
        [Header("Agents"), SerializeField, VerifyNotNull]
        private UIGrid agentsGrid = null;
        [SerializeField, VerifyNotNull]
        private GameObject agentItemPrefab = null;
        /// <summary>
        /// Always rebuilt with six slot backgrounds, no matter how many agents are present.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private UIGrid agentBackgroundsGrid = null;
        [SerializeField, VerifyNotNull]
        private GameObject agentItemBackgroundPrefab = null;

        /// <summary>
        /// Serves as a drop target for artifacts and as the parent of the temporary item created
        /// when the equipped artifact is dragged.
        /// </summary>
        [Header("Artifact"), SerializeField, VerifyNotNull]
        private UICaravanDragDropContainer artifactContainer = null;
        [SerializeField, VerifyNotNull]
        private UISprite artifactImage = null;
        [SerializeField, VerifyNotNull]
        private UILabel artifactNameLabel = null;
        [SerializeField, VerifyNotNull]
        private UILabel artifactDescriptionLabel = null;
        /// <summary>
        /// A template label that is cloned once for each buff value line of the equipped artifact.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private GameObject artifactBuffsItem = null;
        [SerializeField, VerifyNotNull]
        private UITable artifactBuffsTable = null;
        [SerializeField, VerifyNotNull]
        private GameObject artifactItemPrefab = null;
        /// <summary>
        /// Visible only while the hero has no artifact equipped.
        /// </summary>
        [SerializeField, VerifyNotNull]
        private GameObject dropArtifactHereContainer = null;

        /// <summary>
        /// These effects carry no VerifyNotNull. The artifact handlers and the experience/level
        /// handlers check them for null before playing them.
        /// </summary>
        [Header("Effects"), SerializeField]
        private ParticleSystem canLevelUpEffect = null;
        [SerializeField]
        private ParticleSystem artifactEquippedEffect = null;
        [SerializeField]
        private ParticleSystem artifactNotEquipableEffect = null;

        /// <summary>
        /// Backing field for CurrentSubCaravan. The drag-and-drop handlers read it directly instead
        /// of going through the property.
        /// </summary>
        private SubCaravanRecord currentSubCaravan = null;
        public SubCaravanRecord CurrentSubCaravan
        {
            get { return currentSubCaravan; }
            // The OnHealthChanged subscription moves only when the value actually changes: the old
            // record is unsubscribed and the new one subscribed. Assigning the same record again
            // leaves a single subscription in place, and assigning null just drops the old one.
            private set
            {
                if (currentSubCaravan != value)
                {
                    if (currentSubCaravan)
                    {
                        currentSubCaravan.OnHealthChanged -= HandleSubCaravanHealthChanged;
                    }
                    if (value)
                    {
                        value.OnHealthChanged += HandleSubCaravanHealthChanged;
                    }
                }
                currentSubCaravan = value;
            }
        }

        /// <summary>
        /// Stored through PlayerPrefsManager under a fixed key, with General as the default.
        /// OnAwake reads it back, so the last chosen tab comes back the next time the window wakes.
        /// </summary>
        public Category SelectedCategory
        {
            get { return (Category)PlayerPrefsManager.GetInt("UI.State.HeroInfo.SelectedCategory", (int)Category.General); }
            private set { PlayerPrefsManager.SetInt("UI.State.HeroInfo.SelectedCategory", (int)value); }
        }

        /// <summary>
        /// Runs once at setup: hides the templates, wires drag-drop and UI events, installs the
        /// agent sort, and restores the tab. These subscriptions are never removed in this class.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            // hide prefabs that are used for initialization
            NGUITools.SetActive(agentItemPrefab, false);
            NGUITools.SetActive(agentItemBackgroundPrefab, false);
            NGUITools.SetActive(skillItemPrefab, false);
            NGUITools.SetActive(skillBackgroundItemPrefab, false);
            NGUITools.SetActive(artifactBuffsItem, false);

            // ArtifactContainer contains the currently equipped artifacts
            artifactContainer.ItemDropped += HandleArtifactItemDroppedEvent;
            // The container and the artifact image share the same three handlers, so a drop onto
            // either one is treated the same way.
            artifactContainer.ItemDragOut += HandleArtifactItemDragOutEvent;
            artifactContainer.ItemDragOver += HandleArtifactItemDragOverEvent;

            // ArtifactImage is currently equipped artifact, but can be used as container for new artifacts too
            UICaravanDragDropContainer artifactImageContainer = artifactImage.GetComponent<UICaravanDragDropContainer>();
            // The image component must carry a UICaravanDragDropContainer, because the result of
            // GetComponent is used without a null check.
            artifactImageContainer.ItemDropped += HandleArtifactItemDroppedEvent;
            artifactImageContainer.ItemDragOut += HandleArtifactItemDragOutEvent;
            artifactImageContainer.ItemDragOver += HandleArtifactItemDragOverEvent;

            // setup sorting of agents in auxiliary slots based on their position in the original grid 
            agentsGrid.onCustomSort = delegate(Transform t1, Transform t2)
            {
                // Orders agent items by their index in the sub-caravan in reverse. With item1 at
                // index 0 and item2 at index 2, y.CompareTo(x) is 2.CompareTo(0) = 1, so the agent
                // at index 2 is placed first. With no sub-caravan bound, every pair compares
                // equal.
                if (CurrentSubCaravan)
                {
                    UIAgentItem item1 = t1.GetComponent<UIAgentItem>();
                    UIAgentItem item2 = t2.GetComponent<UIAgentItem>();
                    int x = CurrentSubCaravan.IndexOf(item1.AgentRecord);
                    int y = CurrentSubCaravan.IndexOf(item2.AgentRecord);
                    return y.CompareTo(x);
                }
                return 0;
            };

            // events when the user starts dragging the artifact or hovers it for a tooltip
            UIEventListener.Get(artifactImage.cachedGameObject).onDragStart = HandleArtifactDragStartEvent;
            // The same image starts a drag of the equipped artifact and shows its tooltip.
            UIEventListener.Get(artifactImage.cachedGameObject).onTooltip = HandleArtifactTooltipEvent;

            // event when the user press down the dismiss hero
            UIEventListener.Get(dismissHeroButton).onClick = HandleDismissHeroButtonClickedEvent;

            // The toggle is restored before OnToggle is subscribed, so any notification raised by
            // this assignment does not reach HandleCategoryToggled.
            categoryToggle.SelectedIndex = (int)SelectedCategory;
            categoryToggle.OnToggle += HandleCategoryToggled;
        }

        /// <summary>
        /// Registers the eight global event listeners. OnDisable and Hide remove the same set.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Singleton<EventSystem>.Instance.AddListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroLevelChanged>(HandleHeroLevelChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroArtifactChanged>(HandleArtifactChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroSkillActivated>(HandleHeroSkillActivatedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
            Singleton<EventSystem>.Instance.AddListener<BuffAddedEvent>(HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.AddListener<BuffRemovedEvent>(HandleBuffRemovedEvent);
            Singleton<EventSystem>.Instance.AddListener<HerosChangedEvent>(HandleHerosChangedEvent);
        }

        /// <summary>
        /// Mirrors OnEnable, so no global listener stays attached to a disabled window.
        /// </summary>
        private void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroLevelChanged>(HandleHeroLevelChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroArtifactChanged>(HandleArtifactChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroSkillActivated>(HandleHeroSkillActivatedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<BuffAddedEvent>(HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<BuffRemovedEvent>(HandleBuffRemovedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HerosChangedEvent>(HandleHerosChangedEvent);
        }

        /// <summary>
        /// Does nothing when asked to show the sub-caravan already shown, even if a different
        /// category is passed. Otherwise it first points the camera at the hero's agent when one
        /// exists.
        /// </summary>
        public void Show(SubCaravanRecord subCaravan, Category? catagory = null, System.Action onHide = null, System.Action onCompleted = null)
        {
            // update data for hero info dialog
            if (CurrentSubCaravan != subCaravan)
            {
                HeroRecord currentHero = subCaravan.GetHero();
                if (currentHero && currentHero.Agent)
                {
                    MonoBehaviourSingleton<CameraController>.Instance.FocusObject(currentHero.Agent.transform, true);
                }

                // Unless a hide is already running, it hides first and passes ShowInternal as the
                // completion callback, so the new data is bound only after the old display is
                // gone.
                if (!isHiding)
                {
                    Hide(delegate() { ShowInternal(subCaravan, catagory, onHide, onCompleted); });
                }
                else
                {
                    ShowInternal(subCaravan, catagory, onHide, onCompleted);
                }
            }
        }

        /// <summary>
        /// The index counts UIElementId components under skillsGrid in hierarchy order, inactive
        /// ones included. Because locked skills get no item, this index can differ from the skill
        /// slot index. An index at or beyond the count is ignored.
        /// </summary>
        public void EnableSkillHighlight(int index, GameObject highlight, float seconds)
        {
            UIElementId[] itmes = skillsGrid.GetComponentsInChildren<UIElementId>(true);
            if (itmes.Length > index)
            {
                itmes[index].EnableHighlight(highlight, seconds);
            }
        }
        /// <summary>
        /// Uses the same index lookup as EnableSkillHighlight.
        /// </summary>
        public void DisableSkillHighlight(int index)
        {
            UIElementId[] itmes = skillsGrid.GetComponentsInChildren<UIElementId>(true);
            if (itmes.Length > index)
            {
                itmes[index].DisableHighlight();
            }
        }

        /// <summary>
        /// Binds the sub-caravan, which also moves the health subscription through the setter, and
        /// then hands over to the base dialog.
        /// </summary>
        private void ShowInternal(SubCaravanRecord subCaravan, Category? category = null, System.Action onHide = null, System.Action onCompleted = null)
        {
            CurrentSubCaravan = subCaravan;

            if (CurrentSubCaravan)
            {
                // Removing the handler before adding it keeps exactly one subscription even if
                // this record was bound before.
                CurrentSubCaravan.OnAgentRemoved -= HandleAgentRemovedEvent;
                CurrentSubCaravan.OnAgentRemoved += HandleAgentRemovedEvent;

                CurrentSubCaravan.OnAgentAdded -= HandleAgentAddedEvent;
                CurrentSubCaravan.OnAgentAdded += HandleAgentAddedEvent;
            }
            else
            {
                Debug.LogWarning("Sub-Caravan record is not specified.");
            }

            // An explicit category is saved as the preference and pushed to the toggle. Without
            // one, the previous tab stays selected.
            if (category.HasValue)
            {
                SelectedCategory = category.Value;
                categoryToggle.SelectedIndex = (int)category.Value;
            }

            base.ShowInternal(onHide, onCompleted);
        }

        /// <summary>
        /// Cleanup runs only if the base accepted the hide.
        /// </summary>
        public override bool Hide(System.Action onComplete = null)
        {
            bool result = base.Hide(onComplete);

            if (result)
            {
                if (CurrentSubCaravan)
                {
                    // Drops the agent subscriptions made in ShowInternal.
                    CurrentSubCaravan.OnAgentRemoved -= HandleAgentRemovedEvent;
                    CurrentSubCaravan.OnAgentAdded -= HandleAgentAddedEvent;
                }

                Singleton<EventSystem>.Instance.RemoveListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<HeroLevelChanged>(HandleHeroLevelChangedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<HeroArtifactChanged>(HandleArtifactChangedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<HeroSkillActivated>(HandleHeroSkillActivatedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<BuffAddedEvent>(HandleBuffAddedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<BuffRemovedEvent>(HandleBuffRemovedEvent);
                Singleton<EventSystem>.Instance.RemoveListener<HerosChangedEvent>(HandleHerosChangedEvent);

                // Clearing the record also removes the health handler through the setter, and it
                // lets a later Show of the same sub-caravan go ahead, since Show skips an
                // unchanged record.
                CurrentSubCaravan = null;
            }

            return result;
        }

        /// <summary>
        /// Header and stats are always refreshed; the tab contents follow, and only for the visible
        /// tab.
        /// </summary>
        public override void UpdateData()
        {
            UpdateInfo();

            UpdateCategory();
        }

        /// <summary>
        /// Only the active tab is rebuilt. The hidden tab's content stays as it was until a toggle
        /// or a later refresh shows it.
        /// </summary>
        private void UpdateCategory()
        {
            NGUITools.SetActive(generalContainer, SelectedCategory == Category.General);
            NGUITools.SetActive(skillsContainer, SelectedCategory == Category.Skills);

            switch (SelectedCategory)
            {
                case Category.General:
                    UpdateArtifact();
                    break;
                case Category.Skills:
                    UpdateSkills();
                    UpdateAgents();
                    break;
            }
        }

        /// <summary>
        /// With no bound sub-caravan or no hero, nothing is written, so the labels keep their
        /// previous values.
        /// </summary>
        private void UpdateInfo()
        {
            var subCaravan = CurrentSubCaravan != null ? CurrentSubCaravan : null;
            var hero = subCaravan ? subCaravan.GetHero() : null;
			if (hero)
			{
                // The hero may be dismissed only when they are not a quest member, are not the
                // avatar, and have a current encounter record.
                bool dismissable = !hero.IsQuestMember && !hero.IsAvatar && hero.CurrentEncounterRecord != null;
                NGUITools.SetActive(dismissHeroButton, dismissable);
                dismissHeroButton.GetComponent<UITradingWindowButton>().Enable = dismissable;

                // update hero display name 
                heroNameLabel.text = hero.GetLocalizedAgentName();

				// update hero image 
				heroImage.ApplySerializedSprite(hero.Settings.PortraitImage, false, true);

                // update hero health values (current and maximum)
                int currentHealth = CurrentSubCaravan.GetHealth();
                int maxHealth = CurrentSubCaravan.GetMaxHealth();
                // Health comes from the sub-caravan as a whole, shown as current/maximum.
                heroHPLabel.text = currentHealth + "/" + maxHealth;

                // update hero profession
                heroProfessionLabel.text = Localizer.Get(HeroBehaviour.GetProfessionsLocaId(hero.ProfessionType));
                professionDescriptionLabel.text = hero.GetLocalizedAgentDescription();

                // update hero attributes - Rank, XP
                heroRankLabel.text = Localizer.Get("HeroInfo.Label.Rank") + " " + hero.Rank.ToString();
                // The label shows experience against GetNeededXP for the rank, while the bar uses
                // the rank's min/max XP range.
                heroXPLabel.text = hero.Experience + "/" + GameSettings.GetNeededXP(hero.Rank);

                float currentXP = hero.Experience;
                int minXP = GameSettings.GetMinXP(hero.Rank);
                int maxXP = GameSettings.GetMaxXP(hero.Rank);
                int rangeXP = maxXP - minXP;

                // For example, minXP 100, maxXP 300 and experience 150 give (150 - 100) / 200 =
                // 0.25. A range of zero or less gives a full bar. currentXP is a float, so the
                // division is not an integer division.
                float xp = rangeXP > 0 ? (currentXP - minXP) / (rangeXP) : 1f;
                heroXPBar.fillAmount = xp;

                // hero combat attributes - Offense, Defense, Guile
                heroOffenseLabel.text = hero.Attributes.offense.EffectiveValue.ToString();
                heroDefenseLabel.text = hero.Attributes.defense.EffectiveValue.ToString();
                heroGuileLabel.text = hero.Attributes.guile.EffectiveValue.ToString();

                // hero barter attributes - Aggressive, Rational, Emotional
                heorAggressiveLabel.text = hero.Attributes.aggressive.EffectiveValue.ToString();
                heroRationalLabel.text = hero.Attributes.rational.EffectiveValue.ToString();
                heroEmotionalLabel.text = hero.Attributes.emotional.EffectiveValue.ToString();

				// hero other attributes - Speed, Water Consumption
                heroSpeedLabel.text = CurrentSubCaravan.GetAvarageSpeed().ToString("0.0#");
                CaravanRecord caravan = CurrentSubCaravan.GetCaravan();
				// Computed for fixed arguments at regular speed and shown with the same format as
				// speed.
				float sciWaterConsumption = CurrentSubCaravan.GetWaterConsumption(1, 0, CaravanSpeed.Regular);
                waterConsumptionLabel.text = sciWaterConsumption.ToString("0.0#");

                // update hero capacity
                capacityLabel.text = CurrentSubCaravan.GetMaxInventorySlots().ToString();

                // update level up available indicator
                if (hero.CanLevelUp())
                {
                    // Play(true) and Stop(true) also affect child particle systems. Clear removes
                    // particles already emitted, so the indicator vanishes at once.
                    canLevelUpEffect.Play(true);
                }
                else
                {
                    canLevelUpEffect.Stop(true);
                    canLevelUpEffect.Clear(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the artifact section from the hero's equipment slot. Buff labels are always
        /// cleared first, so old lines never remain after an unequip or a swap.
        /// </summary>
        private void UpdateArtifact()
        {
            var subCaravan = CurrentSubCaravan != null ? CurrentSubCaravan : null;
            var hero = subCaravan ? subCaravan.GetHero() : null;
            if (hero)
            {
                // remove buffs (which are displayed due to artifact)
                artifactBuffsTable.ClearItems<UILabel>(true);

                // update artifact
                if (hero.EquipmentSlot.ItemRecord == null)
                {
                    // show/hide container for drop artifact here
                    NGUITools.SetActive(dropArtifactHereContainer, !hero.EquipmentSlot.ItemRecord);

                    // remove artifact
                    UIInventoryItem item = artifactContainer.GetComponentInChildren<UIInventoryItem>(true);
                    // Any inventory item still under the container, such as a leftover drag copy,
                    // goes back to the pool.
                    if (item)
                    {
                        GameObjectPool.ReturnToPool(item.gameObject);
                    }

                    // hide both artifact image and container for artfiact info
                    NGUITools.SetActive(artifactImage.gameObject, false);
                    NGUITools.SetActive(artifactInfoContainer, false);
                }
                else
                {
                    // The item's Artifact extension supplies the buff whose values are listed
                    // below.
                    ItemRecord artifactRecord = hero.EquipmentSlot.ItemRecord;
                    Artifact artifact = artifactRecord.Item.GetExtension<Artifact>();

                    // show/hide container for drop artifact here
                    NGUITools.SetActive(dropArtifactHereContainer, !hero.EquipmentSlot.ItemRecord);

                    // show artifact container
                    NGUITools.SetActive(artifactInfoContainer, true);

                    // show artifact
                    NGUITools.SetActive(artifactImage.gameObject, true);

                    // update artifact image
                    artifactImage.ApplySerializedSprite(artifactRecord.Item.Image, false, true);

                    // update artifact name
                    artifactNameLabel.text = Localizer.Get(artifactRecord.Item.Name);

                    // update artifact description
                    artifactDescriptionLabel.text = Localizer.Get(artifactRecord.Item.Description);

                    // update artifact buffs
                    BuffSettings artifactBuff = artifact.Buff;
                    // Each non-null buff component appends its display entries to one shared list
                    // through ref. Then one label is made per entry as the localized label, a
                    // space and the value.
                    if (artifactBuff)
                    {
                        List<BuffValueDisplay> buffValues = new List<BuffValueDisplay>();
                        List<AbstractBuffComponent> buffComponents = artifactBuff.Components;
                        for (int i = 0, count = buffComponents.Count; i < count; i++)
                        {
                            AbstractBuffComponent buffComp = buffComponents[i];
                            if (buffComp)
                            {
                                buffComp.GetBuffValueDisplays(ref buffValues, hero, null);
                            }
                        }
                        for (int i = 0; i < buffValues.Count; i++)
                        {
                            // create and setup item
                            BuffValueDisplay buffValue = buffValues[i];
                            GameObject bufferItem = GameObjectPool.Instantiate(artifactBuffsItem, artifactBuffsTable.transform);
                            NGUITools.SetActive(bufferItem, true);
                            bufferItem.GetComponent<UILabel>().text = Localizer.Get(buffValue.labelLocaId) + " " + buffValue.value;
                        }
                    }
                    // Repositioning runs even when the artifact has no buff, so the cleared table
                    // is laid out again.
                    artifactBuffsTable.Reposition();
                }
            }
        }
        /// <summary>
        /// Rebuilds the agent items and the six fixed auxiliary slot backgrounds for the bound
        /// sub-caravan.
        /// </summary>
        private void UpdateAgents()
        {
            if (CurrentSubCaravan)
            {
                // remove old items
                agentsGrid.ClearItems<UIAgentItem>(false);

                // setup new items
                int numAgents = CurrentSubCaravan.NumberOfAgents;
                for (int i = 0; i < numAgents; ++i)
                {
                    // One pooled item is made per agent, filled in sub-caravan order.
                    GameObject item = GameObjectPool.Instantiate(agentItemPrefab, agentsGrid.transform);
                    NGUITools.SetActive(item, true);

                    UIAgentItem agentItem = item.GetComponent<UIAgentItem>();
                    agentItem.UpdateData(CurrentSubCaravan.GetAgentAt(i));
                }
                // Reposition lays out the new items. The comparer set in OnAwake orders them when
                // the grid uses custom sorting.
                agentsGrid.Reposition();

                // remove old items
                agentBackgroundsGrid.ClearItems<UIAgentBackgroundItem>(false);

                // setup new items
                int numUnlockedSlots = CurrentSubCaravan.GetHero().NumberOfMaxAuxSlots;
                // Slots below the hero's NumberOfMaxAuxSlots are shown as unlocked. With 2, slots
                // 0 and 1 are unlocked and slots 2 to 5 show their unlock rank from GameSettings.
                for (int i = 0; i < 6; ++i)
                {
                    GameObject item = GameObjectPool.Instantiate(agentItemBackgroundPrefab, agentBackgroundsGrid.transform);
                    NGUITools.SetActive(item, true);

                    UIAgentBackgroundItem agentItemBackground = item.GetComponent<UIAgentBackgroundItem>();
                    agentItemBackground.UpdateData(i < numUnlockedSlots, GameSettings.GetAuxSlotUnlockRank(i));
                }
                agentBackgroundsGrid.Reposition();
            }
        }

        /// <summary>
        /// Rebuilds both skill grids from the hero's behaviour settings.
        /// </summary>
        private void UpdateSkills()
        {
            var subCaravan = CurrentSubCaravan != null ? CurrentSubCaravan : null;
            var hero = subCaravan ? subCaravan.GetHero() : null;
            if (hero)
            {
                // remove old items
                skillsGrid.ClearItems<UISkillItem>(false);

                // setup new items
                HeroBehaviour behaviour = hero.Settings.GetBehaviour<HeroBehaviour>();
                int numSkills = behaviour.NumSkills;
                for (int i = 0; i < numSkills; ++i)
                {
                    SkillSettings skill = behaviour.GetSkillAt(i);
                    // Only unlocked, non-null skills get an item, so the positions in skillsGrid
                    // skip locked slots.
                    if (skill && hero.IsSkillUnlocked(i))
                    {
                        GameObject item = GameObjectPool.Instantiate(skillItemPrefab, skillsGrid.transform);
                        NGUITools.SetActive(item, true);

                        UISkillItem skillItem = item.GetComponent<UISkillItem>();
                        skillItem.UpdateData(hero, skill);

                        // A UIElementId is added to the item when it lacks one, so the highlight
                        // methods can always find an item for each unlocked skill.
                        UIElementId idComp = skillItem.GetComponent<UIElementId>(true);
                        if (!idComp)
                        {
                            idComp = skillItem.gameObject.AddComponent<UIElementId>();
                        }
                    }
                }
                skillsGrid.Reposition();

                // remove old items
                skillBackgroundsGrid.ClearItems<UISkillBackgroundItem>(false);

                // setup new items
                for (int i = 0; i < numSkills; ++i)
                {
                    SkillSettings skill = behaviour.GetSkillAt(i);
                    if (skill)
                    {
                        GameObject item = GameObjectPool.Instantiate(skillBackgroundItemPrefab, skillBackgroundsGrid.transform);
                        NGUITools.SetActive(item, true);

                        UISkillBackgroundItem skillBackgroundItem = item.GetComponent<UISkillBackgroundItem>();
                        skillBackgroundItem.UpdateData(hero.IsSkillUnlocked(i), GameSettings.GetSkillUnlockRank(i));
                    }
                }
                skillBackgroundsGrid.Reposition();
            }
        }

        /// <summary>
        /// Asks for confirmation before dismissing. Quest members get a message instead, even
        /// though UpdateInfo already hides the button for them.
        /// </summary>
        private void HandleDismissHeroButtonClickedEvent(GameObject button)
        {
            HeroRecord hero = CurrentSubCaravan ? CurrentSubCaravan.GetHero() : null;
            if (hero)
            {
                // hero cannot be dismissed if he is part of a current quest mission
                if (!hero.IsQuestMember)
                {
                    // show message box, if the player want to retire the hero
                    MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.DismissSubCaravan", "MessageBox.Text.DismissSubCaravan", false, false, null, null,
                        new ButtonCallback(Localizer.Get("MessageBox.Button.Label.Yes"), delegate()
                        {

                            // try remove the hero from the caravan, remove the agent from the player if the hero is not unique
                            if (hero.TryRemoveFromCaravan(true) && !hero.Settings.Unique)
                            {
                                LocalPlayer.Instance.Record.RemoveAgent(hero);
                            }
                        }
                        ),
                    new ButtonCallback(Localizer.Get("MessageBox.Button.Label.No"), null)
                    );
                }
                else
                {
                    MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.HeroCantBeDismissedFinishQuest"));
                }
            }
        }


        /// <summary>
        /// Saves the tab, then rebuilds only the tab area; the header stats are left as they are.
        /// </summary>
        private void HandleCategoryToggled(ToggleGroup toggleGroup)
        {
            SelectedCategory = (Category)toggleGroup.SelectedIndex;

            UpdateCategory();
        }

        /// <summary>
        /// The cast is valid because the record already equals GetHero(). The equipped effect plays
        /// only when an artifact is now equipped.
        /// </summary>
        private void HandleArtifactChangedEvent(HeroArtifactChanged e)
        {
            if (CurrentSubCaravan && e.AgentRecord == CurrentSubCaravan.GetHero())
            {
                this.UpdateData();

                HeroRecord hero = e.AgentRecord as HeroRecord;
                if (hero.GetEquippedArtifact() && artifactEquippedEffect)
                {
                    artifactEquippedEffect.Play(true);
                }

            }
        }

        /// <summary>
        /// Skill state changes of the shown hero refresh the whole view.
        /// </summary>
        private void HandleHeroSkillActivatedEvent(HeroSkillActivated e)
        {
            if (CurrentSubCaravan && e.AgentRecord == CurrentSubCaravan.GetHero())
            {
                this.UpdateData();
            }
        }

        private void HandleHeroSkillDeactivatedEvent(HeroSkillDeactivated e)
        {
            if (CurrentSubCaravan && e.AgentRecord == CurrentSubCaravan.GetHero())
            {
                this.UpdateData();
            }
        }

        /// <summary>
        /// Refreshes when the buff targets the shown hero, or any agent whose caravan record is set
        /// and matches the hero's, because caravan-wide buffs can change the displayed values.
        /// </summary>
        private void HandleBuffAddedEvent(BuffAddedEvent e)
        {
            HeroRecord hero = CurrentSubCaravan ? CurrentSubCaravan.GetHero() : null;
            if (e.AgentRecord == hero || (hero && e.AgentRecord.CaravanRecord && e.AgentRecord.CaravanRecord == hero.CaravanRecord))
            {
                this.UpdateData();
            }
        }

        private void HandleBuffRemovedEvent(BuffRemovedEvent e)
        {
            HeroRecord hero = CurrentSubCaravan ? CurrentSubCaravan.GetHero() : null;
            if (e.AgentRecord == hero || (hero && e.AgentRecord.CaravanRecord && e.AgentRecord.CaravanRecord == hero.CaravanRecord))
            {
                this.UpdateData();
            }
        }

        /// <summary>
        /// Subscribed through the CurrentSubCaravan setter. The deltas are ignored and everything
        /// is simply redrawn.
        /// </summary>
        private void HandleSubCaravanHealthChanged(SubCaravanRecord subCaravan, int healthDelta, int maxHealthDelta)
        {
            UpdateData();
        }

        /// <summary>
        /// Filtered to the bound sub-caravan, since the handler could be attached to a record bound
        /// earlier.
        /// </summary>
        private void HandleAgentRemovedEvent(SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, bool destroy, SubCaravanRecord.SubCaravanDiff diff)
        {
            if (subCaravanRecord == CurrentSubCaravan)
            {
                UpdateData();
            }
        }

        private void HandleAgentAddedEvent(SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, SubCaravanRecord.SubCaravanDiff diff)
        {
            if (subCaravanRecord == CurrentSubCaravan)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Closes the window once the shown sub-caravan no longer belongs to any caravan.
        /// </summary>
        private void HandleHerosChangedEvent(HerosChangedEvent e)
        {
            if (e.SubCaravanRecord && e.SubCaravanRecord == CurrentSubCaravan && e.SubCaravanRecord.CaravanRecord == null)
            {
                Hide();
            }
        }

        /// <summary>
        /// Only inventory items are handled. An artifact is equipped, and a failed equip plays the
        /// rejection effect when one is assigned. UpdateData runs for any inventory item dropped
        /// here, so the view is redrawn either way.
        /// </summary>
        void HandleArtifactItemDroppedEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
        {
            if (dragDropItem is UIInventoryItem)
            {
                ItemRecord itemRecord = (dragDropItem as UIInventoryItem).Item;
                if (itemRecord.ItemType == ItemType.Artifact)
                {
                    bool result = currentSubCaravan.GetHero().EquipItem(itemRecord);
                    if (!result && artifactNotEquipableEffect)
                    {
                        artifactNotEquipableEffect.Play(true);
                    }
                }
                UpdateData();
            }
        }

        /// <summary>
        /// Hooked onto the temporary drag copy, so the equipped display stays hidden while the copy
        /// is being dragged.
        /// </summary>
        void HandleArtifactDragDropStartEvent(UICaravanDragDropItem item)
        {
            if (artifactImage)
            {
                NGUITools.SetActive(artifactImage.gameObject, false);
                NGUITools.SetActive(artifactInfoContainer, false);
            }
        }

        /// <summary>
        /// Leaving the slot clears the accept or reject look of the dragged item.
        /// </summary>
        void HandleArtifactItemDragOutEvent(IDragDropContainer container, UICaravanDragDropItem item)
        {
            item.VisualMode = DragDropVisualMode.None;
        }

        /// <summary>
        /// Rejected by default. It switches to Move only for an artifact that the hero's
        /// CanEquipItem reports as ItemEquipError.None.
        /// </summary>
        void HandleArtifactItemDragOverEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
        {
            dragDropItem.VisualMode = DragDropVisualMode.Rejected;

            if (dragDropItem is UIInventoryItem)
            {
                ItemRecord itemRecord = (dragDropItem as UIInventoryItem).Item;
                if (itemRecord.ItemType == ItemType.Artifact && currentSubCaravan.GetHero().CanEquipItem(itemRecord) == ItemEquipError.None)
                {
                    dragDropItem.VisualMode = DragDropVisualMode.Move;
                }
            }
        }

        /// <summary>
        /// Replaces the image with a pooled inventory item at the container's origin and starts
        /// dragging it. That copy then handles drop and release.
        /// </summary>
        void HandleArtifactDragStartEvent(GameObject artifact)
        {
            var subCaravan = CurrentSubCaravan != null ? CurrentSubCaravan : null;
            var hero = subCaravan ? subCaravan.GetHero() : null;
            if (hero)
            {
                // hide original artifact on character
                NGUITools.SetActive(artifact, false);

                // create drag drop item and start dragging
                GameObject item = GameObjectPool.Instantiate(artifactItemPrefab, artifactContainer.transform);
                item.transform.localPosition = Vector3.zero;
                NGUITools.SetActive(item, true);

                UIInventoryItem inventoryItem = item.GetComponent<UIInventoryItem>();
                inventoryItem.DragDropStart += HandleArtifactDragDropStartEvent;
                inventoryItem.DragDropRelease += HandleArtifactDragDropReleaseEvent;
                inventoryItem.UpdateData(hero.EquipmentSlot.ItemRecord);
                inventoryItem.InitializeDragDrop();

                // disable highlight hover from original artifact 
                UICamera.Notify(artifact, "OnPress", false);
                UICamera.Notify(artifact, "OnHover", false);
            }
        }

        /// <summary>
        /// The drag copy always goes back to the pool, wherever it was released. Any equip change
        /// is made by the drop target's handler, and UpdateData then shows the image again.
        /// </summary>
        void HandleArtifactDragDropReleaseEvent(UICaravanDragDropItem dragDropItem, GameObject surface)
        {
            // item is returned to the original container
            GameObjectPool.ReturnToPool(dragDropItem.gameObject);

            UpdateData();
        }

        /// <summary>
        /// A tooltip for the equipped item is shown only when show is true, IsInputAvailable is
        /// false and a hero is bound. Every other case passes null instead.
        /// </summary>
        void HandleArtifactTooltipEvent(GameObject artifact, bool show)
        {
            if (show && !InputHelper.IsInputAvailable() && CurrentSubCaravan)
            {
                HeroRecord hero = CurrentSubCaravan.GetHero();
                if (hero)
                {
                    UIItemTooltip.Show(hero.EquipmentSlot.ItemRecord);
                    return;
                }
            }

            UIItemTooltip.Show(null);
        }

        /// <summary>
        /// UpdateData already sets the level-up effect through UpdateInfo. This handler sets it
        /// again after a null check, stopping it without clearing its particles.
        /// </summary>
        private void HandleHeroExperienceChangedEvent(HeroExperienceChanged e)
        {
            if (CurrentSubCaravan != null && e.Hero == CurrentSubCaravan.GetHero())
            {
                UpdateData();
                if (canLevelUpEffect)
                {
                    if (e.Hero.CanLevelUp())
                    {
                        canLevelUpEffect.Play(true);
                    }
                    else
                    {
                        canLevelUpEffect.Stop(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the experience handler, for rank changes of the shown hero.
        /// </summary>
        private void HandleHeroLevelChangedEvent(HeroLevelChanged e)
        {
            if (CurrentSubCaravan != null && e.Hero == CurrentSubCaravan.GetHero())
            {
                UpdateData();
                if (canLevelUpEffect)
                {
                    if (e.Hero.CanLevelUp())
                    {
                        canLevelUpEffect.Play(true);
                    }
                    else
                    {
                        canLevelUpEffect.Stop(true);
                    }
                }
            }
        }
    }
}
