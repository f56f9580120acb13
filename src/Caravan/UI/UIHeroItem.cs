/*
 * Displays one hero of the caravan as a portrait medal with a background, a profession icon, a
 * rotating health dial, positive and negative buff bubbles, and a queue of floating value
 * messages. It also accepts dropped inventory items and agents. UpdateData binds a HeroRecord and
 * its sub-caravan, subscribes to their events, and rebuilds every visual. Between OnEnable and
 * OnDisable the item listens to global EventSystem events and ignores those about other heroes or
 * sub-caravans. Drag-drop container events consume or equip items, or move agents into the
 * sub-caravan. OnReturnedToPool removes click and drop handlers and clears queued messages and
 * effects, and OnEnable attaches those handlers again.
 */
namespace Caravan.UI {
    using Agent;
    using Buffs;
    using Dialogs;
    using Events.Agent;
    using GameMessages;
    using ItemSystem;
    using System;
    using System.Collections.Generic;
    using Tooltip;
    using UnityEngine;
    using elbeRo;
    using elbeRo.Serialization;
    using elbeRo.UI.Localization;
    using elbeRo.UI.Transition;

    /// <summary>
    /// Sets displayable data for a hero item in the UI. Can be dragged and dropped onto the caravan to change the composition of the party
    /// </summary>
    [AddComponentMenu("Caravan/UI/HeroItem")]
    public class UIHeroItem : CachedMonoBehaviour, ITransitionContainer {

        #region members

        #region variables
        /// <summary>
        /// Receives the hero's portrait from its AgentSettings in UpdateData.
        /// </summary>
        [SerializeField]
        [VerifyNotNull]
        private UISprite image;

        [VerifyNotNull]
        [SerializeField]
        private UISprite background;

        /// <summary>
        /// Optional in the inspector: Awake falls back to a container on the same object, and its
        /// three events drive the drop, drag-over and drag-out handlers.
        /// </summary>
        [SerializeField]
        [Header("Drag & Drop")]
        private UICaravanDragDropContainer dragDropContainer;

        //buffs
        [VerifyNotNull]
        [SerializeField]
        [Header("Buffs")]
        private GameObject positiveBuffIndicator;

        /// <summary>
        /// Both indicators are shown only while the hero has a buff of their kind, and clicking one
        /// fades in its own container and fades out the other.
        /// </summary>
        [SerializeField]
        [VerifyNotNull]
        private GameObject negativeBuffIndicator;

        /// <summary>
        /// Parent for the pooled bubbles of positive buffs; Awake hides it until an indicator is
        /// clicked.
        /// </summary>
        [SerializeField]
        [VerifyNotNull]
        private Transform positiveBuffContainer;

        [VerifyNotNull]
        [SerializeField]
        private Transform negativeBuffContainer;

        /// <summary>
        /// Template only: Awake deactivates it, and UpdateBuffData takes a pooled copy of it for
        /// each buff.
        /// </summary>
        [SerializeField]
        [VerifyNotNull]
        private UIBuffBubble buffBubblePrefab;


        // healthbar
        [SerializeField]
        [VerifyNotNull]
        [Header("Health bar")]
        private Transform healthBar;

        /// <summary>
        /// Z angles of the health dial for empty and full health. With min 0 and max 180, half
        /// health rotates the dial to 90 degrees.
        /// </summary>
        [SerializeField]
        private MinMaxFloat fillRange;

        // profession
        [SerializeField]
        [Header("Profession icons")]
        [VerifyNotNull]
        private UISprite heroProfessionSprite;

        /// <summary>
        /// One icon per profession; UpdateData picks the one that matches
        /// HeroRecord.ProfessionType.
        /// </summary>
        [SerializeField]
        private SerializedSprite caravanMasterHeroSprite;

        [SerializeField]
        private SerializedSprite sageHeroSprite;

        [SerializeField]
        private SerializedSprite mercenaryHeroSprite;

        [SerializeField]
        private SerializedSprite thiefSprite;

        [SerializeField]
        private SerializedSprite merchantSprite;

        [SerializeField]
        private SerializedSprite scoutSprite;

        /// <summary>
        /// Kept active while the hero can level up; see ShowLevelUpEffect.
        /// </summary>
        [SerializeField]
        [Header("Effects")]
        private GameObject canLevelUpEffect;

        /// <summary>
        /// Switched only through ShowSelectedEffect and turned off in Awake.
        /// </summary>
        [SerializeField]
        private GameObject selectedEffect;

        /// <summary>
        /// Spawned from the pool, under this item, when an agent joins the sub-caravan;
        /// auxiliaryRemovedEffect is spawned when one leaves.
        /// </summary>
        [SerializeField]
        private GameObject auxiliaryAddedEffect;

        [SerializeField]
        private GameObject auxiliaryRemovedEffect;

        /// <summary>
        /// Played when this hero gets a HeroSkillDeactivated event, and stopped and cleared by
        /// OnReturnedToPool.
        /// </summary>
        [SerializeField]
        private ParticleSystem skillReadyEffect;

        /// <summary>
        /// Only one spawned copy is alive at a time, tracked in deathEffectInstance.
        /// </summary>
        [SerializeField]
        private GameObject deathEffect;

        [SerializeField]
        private GameObject levelUpEffect;

        /// <summary>
        /// The four buff effects are spawned at the position of the matching buff indicator but
        /// parented to this item.
        /// </summary>
        [SerializeField]
        private GameObject buffPositiveAddedEffect;

        [SerializeField]
        private GameObject buffNegativeAddedEffect;

        [SerializeField]
        private GameObject buffPositiveRemovedEffect;

        [SerializeField]
        private GameObject buffNegativeRemovedEffect;

        /// <summary>
        /// Played and stopped through Highlight, and cleared by OnReturnedToPool.
        /// </summary>
        [SerializeField]
        private ParticleSystem highlightEffect;

        [SerializeField]
        private GameObject banningEffect;
        #region messages

        /// <summary>
        /// Template only: Awake deactivates it, and ShowValueChange places pooled copies under
        /// indicatorParent.
        /// </summary>
        [VerifyNotNull]
        [SerializeField]
        [Header("Messages")]
        private GameObject agentMessagePrefab;

        [SerializeField]
        [VerifyNotNull]
        private Transform indicatorParent;

        /// <summary>
        /// These icons also serve as keys in activeMessages, so changes that share an icon are
        /// merged into one pending message.
        /// </summary>
        [SerializeField]
        private SerializedSprite xpIcon;

        [SerializeField]
        private SerializedSprite healthIcon;

        [SerializeField]
        private SerializedSprite speedIcon;
        #endregion

        #region audio


        /// <summary>
        /// The sounds are optional; each one plays only when it is assigned.
        /// </summary>
        [SerializeField]
        [Header("Sound FX")]
        AudioObject auxiliaryAddedSound;
        [SerializeField]
        AudioObject auxiliaryRemovedSound;
        [SerializeField]
        AudioObject positiveBuffAddedSound;
        [SerializeField]
        AudioObject negativeBuffAddedSound;
        [SerializeField]
        AudioObject positiveBuffRemovedSound;
        [SerializeField]
        AudioObject negativeBuffRemovedSound;
        /// <summary>
        /// Played when an experience event reports that the hero can level up.
        /// </summary>
        [SerializeField]
        AudioObject readyToLevelUpSound;        
        #endregion
        /// <summary>
        /// Images for backgrounds
        /// </summary>
        [SerializeField]
        [Header("Backgrounds")]
        private SerializedSprite regularBackground;

        /// <summary>
        /// Used instead of regularBackground when the hero record is an avatar.
        /// </summary>
        [SerializeField]
        private SerializedSprite avatarBackground;
        [SerializeField]
        [VerifyNotNull]
        private UISprite backgroundImage;

        /// <summary>
        /// Filled the first time Transitions is read.
        /// </summary>
        private AbstractTransition[] transitions;
        /// <summary>
        /// Set only by UpdateData; most handlers compare incoming events against it.
        /// </summary>
        private HeroRecord heroRecord;
        /// <summary>
        /// The sub-caravan the hero led at the last UpdateData. When it is null, drops are ignored
        /// and health comes from the hero alone.
        /// </summary>
        private SubCaravanRecord subCaravanRecord;
        /// <summary>
        /// Looked up in Awake; it may be missing, and then dragging stays off.
        /// </summary>
        private UIDragDropItem dragAndDropItem;
        /// <summary>
        /// Read only through the Collider property, which fills it on demand.
        /// </summary>
        private Collider cachedColliderDoNotUseDirectly;
        /// <summary>
        /// Skill count of the bound hero as of the last UpdateData; OnReturnedToPool resets it to
        /// 0.
        /// </summary>
        private int numSkills = 0;
        #endregion

        #region properties

        /// <summary>
        /// Collects the transitions of all children, inactive ones too, on the first read and keeps
        /// that array; transitions added later are not picked up.
        /// </summary>
        public AbstractTransition[] Transitions {
            get {
                if (this.transitions == null) {
                    this.transitions = this.GetComponentsInChildren<AbstractTransition>(true);
                }

                return this.transitions;
            }
        }
        public SubCaravanRecord SubCaravanRecord {
            get {
                return this.subCaravanRecord;
            }
        }

        public HeroRecord HeroRecord {
            get {
                return this.heroRecord;
            }
        }

        /// <summary>
        /// Reads false and ignores writes when the object has no UIDragDropItem.
        /// </summary>
        public bool EnableDragging {
            get {
                return this.dragAndDropItem ? this.dragAndDropItem.enabled : false;
            }

            set {
                if (this.dragAndDropItem != null) {
                    this.dragAndDropItem.enabled = value;
                }
            }
        }

        /// <summary>
        /// Called by OnClick with this item as argument, and cleared by OnReturnedToPool.
        /// </summary>
        public Action<UIHeroItem> OnPick { get; set; }
        /// <summary>
        /// Switches the collider that receives clicks and hovers; with no collider it reads false
        /// and ignores writes.
        /// </summary>
        public bool EnableInteraction {
            get {
                return this.Collider ? this.Collider.enabled : false;
            }

            set {
                if (this.Collider) {
                    this.Collider.enabled = value;
                }
            }
        }

        /// <summary>
        /// Uses Unity's overloaded boolean test, so a destroyed collider also leads to a fresh
        /// GetComponent.
        /// </summary>
        private Collider Collider {
            get {
                if (!this.cachedColliderDoNotUseDirectly) {
                    this.cachedColliderDoNotUseDirectly = this.GetComponent<Collider>();
                }

                return this.cachedColliderDoNotUseDirectly;
            }
        }
        #endregion
        #endregion

        #region methods

        /// <summary>
        /// Setups fields
        /// </summary>
        protected override void Awake() {
            base.Awake();
            // Hides the templates, since every clone is switched on explicitly when it is spawned.
            this.agentMessagePrefab.SetActive(false);
            this.buffBubblePrefab.gameObject.SetActive(false);
            // Both buff containers start hidden, and only an indicator click fades one in.
            this.positiveBuffContainer.gameObject.SetActive(false);
            this.negativeBuffContainer.gameObject.SetActive(false);
            this.dragAndDropItem = this.GetComponent<UIDragDropItem>();
            // Dragging starts off, and callers have to enable it.
            EnableDragging = false;

            // Assigning with = replaces any earlier click or tooltip handler on these objects
            // rather than adding to it.
            UIEventListener.Get(positiveBuffIndicator).onClick = HandlePositiveBuffIndicatorClickEvent;
            UIEventListener.Get(negativeBuffIndicator).onClick = HandleNegativeBuffIndicatorClickEvent;
            UIEventListener.Get(heroProfessionSprite.gameObject).onTooltip = HandleProfessionItemTooltipEvent;

            // subscribe to events
            if (!this.dragDropContainer) {
                this.dragDropContainer = this.GetComponent<UICaravanDragDropContainer>();
            }

            // Awake subscribes here, and OnEnable later subscribes again.
            if (this.dragDropContainer) {
                dragDropContainer.ItemDropped += HandleItemDroppedEvent;
                dragDropContainer.ItemDragOver += HandleItemDragOverEvent;
                dragDropContainer.ItemDragOut += HandleItemDragOutEvent;
            }

            // Both effects start off until UpdateData or a caller decides otherwise.
            ShowLevelUpEffect(false);
            ShowSelectedEffect(false);
        }

        /// <summary>
        /// Unity calls Awake and then OnEnable on the first activation, so each drag-drop handler
        /// is removed before it is added, which keeps exactly one subscription either way.
        /// </summary>
        protected override void OnEnable() {
            base.OnEnable();

            // A medal taken from the pool again gets back what OnReturnedToPool took from it
            UIEventListener.Get(positiveBuffIndicator).onClick = HandlePositiveBuffIndicatorClickEvent;
            UIEventListener.Get(negativeBuffIndicator).onClick = HandleNegativeBuffIndicatorClickEvent;
            if (this.dragDropContainer) {
                dragDropContainer.ItemDropped -= HandleItemDroppedEvent;
                dragDropContainer.ItemDropped += HandleItemDroppedEvent;
                dragDropContainer.ItemDragOver -= HandleItemDragOverEvent;
                dragDropContainer.ItemDragOver += HandleItemDragOverEvent;
                dragDropContainer.ItemDragOut -= HandleItemDragOutEvent;
                dragDropContainer.ItemDragOut += HandleItemDragOutEvent;
            }

            // These global listeners live only while the item is enabled. Every hero item receives
            // every event, and each handler filters by hero or sub-caravan.
            Singleton<EventSystem>.Instance.AddListener<BuffAddedEvent>(HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.AddListener<BuffRemovedEvent>(HandleBuffRemovedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroLevelChanged>(HandleHeroLevelChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<HealthChangedEvent>(HandleHealthChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<AgentDiedEvent>(HandleAgentDiedEvent);
            Singleton<EventSystem>.Instance.AddListener<HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
        }

        /// <summary>
        /// Removes exactly the seven global listeners added in OnEnable; drag-drop subscriptions
        /// are left in place.
        /// </summary>
        void OnDisable() {
            Singleton<EventSystem>.Instance.RemoveListener<BuffAddedEvent>(HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<BuffRemovedEvent>(HandleBuffRemovedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroLevelChanged>(HandleHeroLevelChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HealthChangedEvent>(HandleHealthChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<AgentDiedEvent>(HandleAgentDiedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
        }

        /// <summary>
        /// Shows the hero's name and health, using the sub-caravan's totals when there is one. It
        /// hides the tooltip when there is no hero, when show is false, or when InputHelper reports
        /// input available.
        /// </summary>
        private void OnTooltip(bool show) {
            if (this.HeroRecord && show && !InputHelper.IsInputAvailable()) {
                string value = this.HeroRecord.GetLocalizedAgentName() + "\n" + (Localizer.Get("Tooltip.SubCaravanHealth").Substitute("HEALTH", (this.SubCaravanRecord ? this.SubCaravanRecord.GetHealth() : this.HeroRecord.Health)).Substitute("MAXHEALTH", (this.SubCaravanRecord ? this.SubCaravanRecord.GetMaxHealth() : this.HeroRecord.MaxHealth)));
                UIGenericTooltip.Show(value);
            } else {
                UIGenericTooltip.Show(null);
            }
        }

        /// <summary>
        /// Includes inactive children, so bubbles inside hidden containers are returned to the pool
        /// as well.
        /// </summary>
        private void ClearBuffs() {
            UIBuffBubble[] bubbles = this.gameObject.GetComponentsInChildren<UIBuffBubble>(true);
            for (int i = 0, c = bubbles.Length; i < c; i++) {
                GameObjectPool.ReturnToPool(bubbles[i].gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the bubbles from scratch on each call: it returns the old ones to the pool,
        /// then lays out one bubble per affecting buff in a grid of three columns per container.
        /// </summary>
        private void UpdateBuffData() {
            ClearBuffs();

            Vector2 position = new Vector2(0, 1);
            var buffs = this.heroRecord.GetAffectingBuffs();
            bool addedPositiveBuffs = false, addedNegativeBuffs = false;
            // Separate counters, so positive and negative bubbles each start their grid at slot 0.
            int pos = 0, neg = 0;

            for (int i = 0; i < buffs.Count; i++) {
                Transform parent = null;
                int counter = 0;
                // Only Positive and Negative choose a container; a buff of any other type keeps a
                // null parent and slot 0.
                if (buffs[i].Settings.EffectType == BuffEffectType.Positive) {
                    addedPositiveBuffs = true;
                    parent = this.positiveBuffContainer;
                    counter = pos++;
                } else if (buffs[i].Settings.EffectType == BuffEffectType.Negative) {
                    addedNegativeBuffs = true;
                    parent = this.negativeBuffContainer;
                    counter = neg++;
                }

                // Columns sit at x -50, 0 and 50, and rows are 50 apart, with the middle column 12
                // higher. Slot 4, for example, gives x = -50 + 1*50 = 0 and y = 1*50 + 12 = 62.
                position.x = (((-50 + ((counter % 3) * 50))));
                position.y = (((counter / 3) * 50) + ((counter % 3) == 1 ? 12 : 0));

                GameObject bubble = GameObjectPool.Instantiate(this.buffBubblePrefab.gameObject, parent);
                NGUITools.SetActive(bubble.gameObject, true);
                bubble.transform.localPosition = position;

                UIBuffBubble b = bubble.GetComponent<UIBuffBubble>();
                b.Icon.ApplySerializedSprite(buffs[i].Settings.Image, true, false);
                b.Record = buffs[i];
                b.HeroRecord = HeroRecord;
            }
            // An indicator is shown only when at least one bubble of its kind was created.
            negativeBuffIndicator.SetActive(addedNegativeBuffs);
            positiveBuffIndicator.SetActive(addedPositiveBuffs);
        }

        /// <summary>
        /// Activates the container before the tween starts, so the fade runs even if the container
        /// was hidden. The container needs a UIBuffContainer component.
        /// </summary>
        private GoTween FadeInBuffContainer(Transform container) {
            NGUITools.SetActive(container.gameObject, true);
            UIBuffContainer bc = container.GetComponent<UIBuffContainer>();

            return bc.FadeIn();
        }

        /// <summary>
        /// Also activates the container, so the fade-out can run from a hidden state.
        /// </summary>
        private GoTween FadeOutBuffContainer(Transform container) {
            NGUITools.SetActive(container.gameObject, true);
            UIBuffContainer bc = container.GetComponent<UIBuffContainer>();

            return bc.FadeOut();
        }

        public void ShowSelectedEffect(bool show) {
            if (this.selectedEffect) {
                this.selectedEffect.SetActive(show);
            }
        }

        public void ShowLevelUpEffect(bool show) {
            if (this.canLevelUpEffect) {
                this.canLevelUpEffect.SetActive(show);
            }
        }

        /// <summary>
        /// Uses the sub-caravan's totals when there is one, and otherwise the hero's own. For
        /// example, 30 of 120 health gives 0.25, which with a fillRange of 0 to 180 rotates the
        /// dial to 45 degrees; Mathf.Lerp clamps the fraction to between 0 and 1.
        /// </summary>
        private void UpdateHealthbar() {
            int health = this.SubCaravanRecord != null ? this.SubCaravanRecord.GetHealth() : heroRecord.Health;
            int maxHealth = this.SubCaravanRecord != null ? this.SubCaravanRecord.GetMaxHealth() : heroRecord.MaxHealth;
            float percent = (float)health / (float)maxHealth;

            // Starts from the current euler angles, so only z changes.
            Vector3 rotation = this.healthBar.localRotation.eulerAngles;
            rotation.z = Mathf.Lerp(this.fillRange.min, this.fillRange.max, percent);

            this.healthBar.rotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Binds a hero and refreshes every visual. The old hero and old sub-caravan are
        /// unsubscribed before the new ones are subscribed, so binding the same hero twice still
        /// leaves exactly one subscription per event.
        /// </summary>
        public void UpdateData(HeroRecord heroRecord) {
            if (this.heroRecord) {
                this.heroRecord.OnHealthChanged -= HandleHeroHealthChanged;
            }

            this.heroRecord = heroRecord;
            this.heroRecord.OnHealthChanged += HandleHeroHealthChanged;

            // unsubscribe from events
            if (this.subCaravanRecord) {
                this.subCaravanRecord.OnHealthChanged -= HandleSubCaravanHealthChanged;
                this.subCaravanRecord.OnAgentAdded -= HandleSubCaravanAgentAdded;
                this.subCaravanRecord.OnAgentRemoved -= HandleSubCaravanAgentRemoved;
            }

            // Taken from the new hero each time, because the hero can lead a different
            // sub-caravan, or none, by now.
            this.subCaravanRecord = heroRecord.GetSubCaravan();

            // subscribe to events
            if (this.subCaravanRecord) {
                this.subCaravanRecord.OnAgentAdded += HandleSubCaravanAgentAdded;
                this.subCaravanRecord.OnAgentRemoved += HandleSubCaravanAgentRemoved;
                this.subCaravanRecord.OnHealthChanged += HandleSubCaravanHealthChanged;
            }

            AgentSettings settings = null;
            if (this.heroRecord != null) {
                settings = heroRecord.Settings;
                this.numSkills = this.heroRecord.GetNumberOfSkills();
            }

            // Picks the avatar or regular background frame.
            this.backgroundImage.ApplySerializedSprite(this.heroRecord.IsAvatar ? this.avatarBackground : this.regularBackground, false, true);

            if (this.image && settings != null) {
                this.image.ApplySerializedSprite(settings.PortraitImage, false, false);
            }
            // Each known profession gets its icon, and any other profession type hides the icon
            // object.
            if (heroRecord.ProfessionType == HeroProfessionType.CaravanMaster) {
                heroProfessionSprite.ApplySerializedSprite(caravanMasterHeroSprite, true, false);
            } else if (heroRecord.ProfessionType == HeroProfessionType.Sage) {
                heroProfessionSprite.ApplySerializedSprite(sageHeroSprite, true, false);
            } else if (heroRecord.ProfessionType == HeroProfessionType.Mercenary) {
                heroProfessionSprite.ApplySerializedSprite(mercenaryHeroSprite, true, false);
            } else if (heroRecord.ProfessionType == HeroProfessionType.Merchant) {
                heroProfessionSprite.ApplySerializedSprite(merchantSprite, true, false);
            } else if (heroRecord.ProfessionType == HeroProfessionType.Thief) {
                heroProfessionSprite.ApplySerializedSprite(thiefSprite, true, false);
            } else if (heroRecord.ProfessionType == HeroProfessionType.Scout) {
                heroProfessionSprite.ApplySerializedSprite(scoutSprite, true, false);
            } else {
                NGUITools.SetActive(heroProfessionSprite.cachedGameObject, false);
            }

            // Runs after subCaravanRecord is set, because UpdateHealthbar reads the sub-caravan's
            // totals.
            UpdateBuffData();
            UpdateHealthbar();
            ShowLevelUpEffect(heroRecord.CanLevelUp());
        }

        /// <summary>
        /// Does nothing when no highlight effect is assigned.
        /// </summary>
        public void Highlight(bool highlight) {
            if (this.highlightEffect) {
                if (highlight) {
                    this.highlightEffect.Play();
                } else {
                    this.highlightEffect.Stop();
                }
            }
        }

        /// <summary>
        /// Reachable from the inspector's context menu; spawns the banning effect under this item,
        /// at its position.
        /// </summary>
        [ContextMenu("Test Bann")]
        public void BannDjinn() {
            if (this.banningEffect) {
                GameObjectPool.Instantiate(this.banningEffect, this.cachedTransform, this.cachedTransform.position);
            }
        }

        /// <summary>
        /// Runs OnPick, then turns off the world highlight that OnHover put on the hero's agent.
        /// </summary>
        void OnClick() {
            if (OnPick != null) {
                OnPick.Invoke(this);
            }

            if (this.HeroRecord && this.HeroRecord.Agent)
            {
              this.HeroRecord.Agent.Highlight(false);
            }
        }

        /// <summary>
        /// Mirrors the pointer hover onto the hero's agent in the world.
        /// </summary>
        void OnHover(bool isOver) {
          if (this.HeroRecord && this.HeroRecord.Agent)
          {
            this.HeroRecord.Agent.Highlight(isOver);
          }
        }
        #endregion

        #region event handling

        /// <summary>
        /// An inventory item dropped here is consumed or equipped by the sub-caravan's hero,
        /// according to its type; other item types are ignored. An agent dropped here is moved into
        /// this sub-caravan when CanAddAgent allows it.
        /// </summary>
        private void HandleItemDroppedEvent(IDragDropContainer container, UICaravanDragDropItem item) {
            if (item is UIInventoryItem && this.subCaravanRecord != null) {
                UIInventoryItem inventoryItem = item as UIInventoryItem;
                HeroRecord hero = this.subCaravanRecord.GetHero();

                switch (inventoryItem.Item.ItemType) {
                    case ItemType.Consumable:
                        hero.ConsumeItem(inventoryItem.Item);
                        break;
                    case ItemType.Artifact:
                        hero.EquipItem(inventoryItem.Item, false);
                        break;
                }
            }

            if (item is UIAgentItem && this.subCaravanRecord != null) {
                UIAgentItem agentItem = item as UIAgentItem;
                AgentRecord agentRecord = agentItem.AgentRecord;

                CaravanError canAdd = this.subCaravanRecord.CanAddAgent(agentRecord);
                if (canAdd == CaravanError.None) {
                    // The agent first leaves its current sub-caravan, and it is added here only if
                    // that removal returns no error.
                    CaravanError removeResult = agentRecord.GetSubCaravan().RemoveAgent(agentRecord, true);
                    if (removeResult == CaravanError.None)
                        this.subCaravanRecord.AddAgent(agentRecord, false);
                } else if ((canAdd & CaravanError.AgentIsAlreadyInSubCaravan) == 0) {
                    if ((canAdd & CaravanError.HeroIsQuestMember) != 0) {
                        MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.CantAddAgentToQuestHero"));
                    } else if ((canAdd & CaravanError.MaxNumberOfAgentsReached) != 0) {
                        MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"));
                    }
                }
            }
        }

        /// <summary>
        /// Starts from Rejected and switches to Move only when the drop would succeed. An agent
        /// that cannot be added shows Copy instead of Rejected.
        /// </summary>
        private void HandleItemDragOverEvent(IDragDropContainer container, UICaravanDragDropItem item) {
            item.VisualMode = DragDropVisualMode.Rejected;

            if (item is UIInventoryItem && this.subCaravanRecord != null) {
                UIInventoryItem inventoryItem = item as UIInventoryItem;

                switch (inventoryItem.Item.ItemType) {
                    case ItemType.Consumable:
                        if (this.subCaravanRecord.GetHero().CanConsumeItem(inventoryItem.Item)) {
                            item.VisualMode = DragDropVisualMode.Move;
                        }
                        break;
                    case ItemType.Artifact:
                        if (this.subCaravanRecord.GetHero().CanEquipItem(inventoryItem.Item, false) == ItemEquipError.None) {
                            item.VisualMode = DragDropVisualMode.Move;
                        }
                        break;
                }
            } else if (item is UIAgentItem && this.subCaravanRecord != null) {
                UIAgentItem agentItem = item as UIAgentItem;

                item.VisualMode = this.subCaravanRecord.CanAddAgent(agentItem.AgentRecord) == CaravanError.None ? DragDropVisualMode.Move : DragDropVisualMode.Copy;
            }
        }

        /// <summary>
        /// Clears the drag feedback that HandleItemDragOverEvent set.
        /// </summary>
        private void HandleItemDragOutEvent(IDragDropContainer container, UICaravanDragDropItem item) {
            item.VisualMode = DragDropVisualMode.None;
        }

        /// <summary>
        /// Any change in the sub-caravan's health or max health redraws the dial.
        /// </summary>
        private void HandleSubCaravanHealthChanged(SubCaravanRecord subCaravan, int healthDelta, int maxHealthDelta) {
            this.UpdateHealthbar();
        }

        /// <summary>
        /// Redraws health, plays the join effect and sound, and queues one message for each nonzero
        /// field of the diff. Auxiliary and animal changes use the agent's portrait as the icon.
        /// </summary>
        private void HandleSubCaravanAgentAdded(SubCaravanRecord subCaravanRecord, AgentRecord agent, SubCaravanRecord.SubCaravanDiff diff) {
            this.UpdateHealthbar();

            if (this.auxiliaryAddedEffect) {
                GameObjectPool.Instantiate(this.auxiliaryAddedEffect, this.transform, this.transform.position);
            }
            // sfx
            if (this.auxiliaryAddedSound) {
                AudioManager.Play(this.auxiliaryAddedSound);
            }

            if (diff.auxiliariesDiff != 0) {
                QueueMessage(diff.auxiliariesDiff, agent.Settings.PortraitImage);
            }

            if (diff.animalDiff != 0) {
                QueueMessage(diff.animalDiff, agent.Settings.PortraitImage);
            }

            if (diff.maxHealthDiff != 0) {
                QueueMessage(diff.maxHealthDiff, this.healthIcon);
            }

            if (diff.speedDiff != 0f) {
                QueueMessage(diff.speedDiff, this.speedIcon);
            }
        }

        /// <summary>
        /// Same as the join handler but with the removal effect and sound. The diff values are
        /// typically negative here, so ShowValueChange shows them in the negative colour.
        /// </summary>
        private void HandleSubCaravanAgentRemoved(SubCaravanRecord subCaravanRecord, AgentRecord agent, bool destroyAgent, SubCaravanRecord.SubCaravanDiff diff) {
            this.UpdateHealthbar();

            if (this.auxiliaryRemovedEffect) {
                GameObjectPool.Instantiate(this.auxiliaryRemovedEffect, this.transform, this.transform.position);
            }

            // sfx
            if (this.auxiliaryRemovedSound) {
                AudioManager.Play(this.auxiliaryRemovedSound);
            }

            if (diff.auxiliariesDiff != 0) {
                QueueMessage(diff.auxiliariesDiff, agent.Settings.PortraitImage);
            }

            if (diff.animalDiff != 0) {
                QueueMessage(diff.animalDiff, agent.Settings.PortraitImage);
            }

            if (diff.maxHealthDiff != 0) {
                QueueMessage(diff.maxHealthDiff, this.healthIcon);
            }

            if (diff.speedDiff != 0f) {
                QueueMessage(diff.speedDiff, this.speedIcon);
            }
        }

        private void HandleHeroHealthChanged(AgentRecord hero, int delta) {
            this.UpdateHealthbar();
        }

        /// <summary>
        /// Reacts only to this hero. The level-up effect follows the record's CanLevelUp, while the
        /// sound follows the event's own CanLevelUp flag.
        /// </summary>
        private void HandleHeroExperienceChangedEvent(HeroExperienceChanged @event) {
            if (this.HeroRecord == @event.Hero) {
                ShowLevelUpEffect(this.HeroRecord.CanLevelUp());
                QueueMessage(@event.Points, this.xpIcon);

                if (@event.CanLevelUp && this.readyToLevelUpSound) {
                    AudioManager.Play(this.readyToLevelUpSound);
                }
            }
        }

        /// <summary>
        /// Refreshes the level-up effect, which may switch off after leveling, and spawns the
        /// one-shot level-up effect.
        /// </summary>
        private void HandleHeroLevelChangedEvent(HeroLevelChanged @event) {
            if (this.HeroRecord == @event.Hero) {
                ShowLevelUpEffect(this.HeroRecord.CanLevelUp());

                if (this.levelUpEffect) {
                    GameObjectPool.Instantiate(this.levelUpEffect, this.transform, this.transform.position);
                }
            }
        }

        /// <summary>
        /// Rebuilds all bubbles, then spawns an effect and plays a sound chosen by whether the buff
        /// is positive.
        /// </summary>
        private void HandleBuffAddedEvent(BuffAddedEvent @event) {
            if (this.HeroRecord != null && @event.AgentRecord == this.HeroRecord) {
                this.UpdateBuffData();

                GameObject effect = (@event.Buff.IsPositive ? this.buffPositiveAddedEffect : this.buffNegativeAddedEffect);
                if (effect) {
                    Transform indicator = @event.Buff.IsPositive ? this.positiveBuffIndicator.transform : this.negativeBuffIndicator.transform;
                    GameObjectPool.Instantiate(effect, this.transform, indicator.position);
                }

                AudioObject sound = @event.Buff.IsPositive ? this.positiveBuffAddedSound : this.negativeBuffAddedSound;
                if (sound) {
                    AudioManager.Play(sound);
                }
            }
        }

        /// <summary>
        /// Mirrors HandleBuffAddedEvent, but with the removal effects and sounds.
        /// </summary>
        private void HandleBuffRemovedEvent(BuffRemovedEvent @event) {
            if (this.HeroRecord != null && @event.AgentRecord == this.HeroRecord) {
                this.UpdateBuffData();

                GameObject effect = (@event.Buff.IsPositive ? this.buffPositiveRemovedEffect : this.buffNegativeRemovedEffect);
                if (effect) {
                    Transform indicator = @event.Buff.IsPositive ? this.positiveBuffIndicator.transform : this.negativeBuffIndicator.transform;
                    GameObjectPool.Instantiate(effect, this.transform, indicator.position);
                }

                AudioObject sound = @event.Buff.IsPositive ? this.positiveBuffRemovedSound : this.negativeBuffRemovedSound;
                if (sound) {
                    AudioManager.Play(sound);
                }
            }
        }

        /// <summary>
        /// Only one container is faded in at a time: this one shows the positive container and
        /// hides the negative one.
        /// </summary>
        void HandlePositiveBuffIndicatorClickEvent(GameObject go) {
            FadeInBuffContainer(this.positiveBuffContainer);
            FadeOutBuffContainer(this.negativeBuffContainer);
        }

        void HandleNegativeBuffIndicatorClickEvent(GameObject go) {
            FadeOutBuffContainer(this.positiveBuffContainer);
            FadeInBuffContainer(this.negativeBuffContainer);
        }

        /// <summary>
        /// Same input rule as OnTooltip, but it shows the localized profession name.
        /// </summary>
        private void HandleProfessionItemTooltipEvent(GameObject go, bool show) {
            if (show && !InputHelper.IsInputAvailable()) {
                UIGenericTooltip.Show(Localizer.Get(HeroBehaviour.GetProfessionsLocaId(this.HeroRecord.ProfessionType)));
            } else {
                UIGenericTooltip.Show(null);
            }
        }

        /// <summary>
        /// Matches by sub-caravan, so a health change of any agent in it queues a health message.
        /// </summary>
        private void HandleHealthChangedEvent(HealthChangedEvent @event) {
            if (this.SubCaravanRecord == @event.AgentRecord.GetSubCaravan()) {
                this.QueueMessage(@event.Points, this.healthIcon);
            }
        }

        /// <summary>
        /// The live death effect, kept so that a new death or a pool return can send it back to the
        /// pool.
        /// </summary>
        private GameObject deathEffectInstance;
        private void HandleAgentDiedEvent(AgentDiedEvent @event) {
            // The previous death effect goes back to the pool before a new one is spawned, so two
            // deaths in a row never stack.
            if (@event.SubCaravanBeforeDeath == this.SubCaravanRecord && this.deathEffect) {
                if (this.deathEffectInstance) {
                    GameObjectPool.ReturnToPool(this.deathEffectInstance);
                    this.deathEffectInstance = null;
                }

                this.deathEffectInstance = GameObjectPool.Instantiate(this.deathEffect, this.cachedTransform, this.cachedTransform.position);
            }
        }

        /// <summary>
        /// Plays the particle system together with its children.
        /// </summary>
        private void HandleHeroSkillDeactivatedEvent(HeroSkillDeactivated @event) {
            if (@event.Hero == this.HeroRecord && this.skillReadyEffect) {
                this.skillReadyEffect.Play(true);
            }
        }
        #region agent messages

        /// <summary>
        /// FIFO of pending messages. Entry 0 is the one on screen, and later entries keep adding up
        /// values for their icon until they are shown.
        /// </summary>
        private List<KeyValuePair<SerializedSprite, float>> activeMessages = new List<KeyValuePair<SerializedSprite, float>>();
        /// <summary>
        /// Every spawned message object, kept so that OnReturnedToPool can return them. Each one is
        /// removed again when it reports being recycled.
        /// </summary>
        private List<GameObject> messageInstances = new List<GameObject>();

        /// <summary>
        /// Merges into a waiting entry that has the same icon. With [health shown, xp 5], queuing 3
        /// xp gives xp 8, but queuing 2 health appends a new entry, because entry 0 is never
        /// merged. On an empty queue the message is shown at once.
        /// </summary>
        private void QueueMessage(float value, SerializedSprite icon) {
            //find message with same icon
            int c = this.activeMessages.Count;
            while (--c >= 1) {
                //skip first object which is already active
                if (this.activeMessages[c].Key == icon) {
                    this.activeMessages[c] = new KeyValuePair<SerializedSprite, float>(icon, this.activeMessages[c].Value + value);
                    return;
                }
            }

            KeyValuePair<SerializedSprite, float> pair = new KeyValuePair<SerializedSprite, float>(icon, value);

            this.activeMessages.Add(pair);
            // Something is already on screen, so the new entry waits until the messages ahead of
            // it finish.
            if (this.activeMessages.Count > 1) {
                return;
            }

            this.ShowValueChange(value, icon);
        }

        /// <summary>
        /// Spawns one message under indicatorParent, reset to unit scale and the origin. The value
        /// is shown with at most one decimal: 2.5 gives "+2.5", -3 gives "-3", and 0 gives "+0" in
        /// the positive colour.
        /// </summary>
        private void ShowValueChange(float value, SerializedSprite icon) {

            GameObject messageInstance = GameObjectPool.Instantiate(this.agentMessagePrefab, this.indicatorParent);
            NGUITools.SetActive(messageInstance, true);

            messageInstance.transform.localScale = Vector3.one;
            messageInstance.transform.localPosition = Vector3.zero;

            this.messageInstances.Add(messageInstance);

            UIAgentMessage uiMessage = messageInstance.GetComponent<UIAgentMessage>();
            uiMessage.OnRecycled += HandleItemRecycled;

            string message = (value >= 0 ? "+" : string.Empty) + value.ToString("0.#");
            Color color = value >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;

            // When a message finishes, it is removed from the head of the queue and the next one
            // starts, so only one message is on screen at a time. The count checks stop the chain
            // after the queue has been cleared.
            uiMessage.Show(message, icon, color,
                (Action<UIAgentMessage>)((m) => {
                    if (this.activeMessages.Count > 0) {
                        this.activeMessages.RemoveAt(0);

                        if (this.activeMessages.Count > 0) {
                            KeyValuePair<SerializedSprite, float> p = this.activeMessages[0];

                            this.ShowValueChange(p.Value, p.Key);
                        }
                    }
                }));
        }

        /// <summary>
        /// Keeps messageInstances to the objects that are still live.
        /// </summary>
        private void HandleItemRecycled(UIAgentMessage item) {
            this.messageInstances.Remove(item.gameObject);
        }
        #endregion

        /// <summary>
        /// Puts the item back into a clean state: it clears the agent highlight, the message queue,
        /// spawned messages, handlers, particles and the death effect, and turns interaction back
        /// on.
        /// </summary>
        void OnReturnedToPool() {
            OnHover(false);
            this.numSkills = 0;
            // Clearing the queue first means finish callbacks from messages still showing find it
            // empty and start nothing new.
            this.activeMessages.Clear();

            int i = this.messageInstances.Count;
            // Walks from the end, so any removal of the current entry during the call does not
            // shift entries not yet visited.
            while (--i >= 0) {
                GameObjectPool.ReturnToPool(this.messageInstances[i]);
            }
            this.messageInstances.Clear();

            // These click handlers and the drag-drop subscriptions are attached again by OnEnable
            // when the item is reused.
            UIEventListener.Get(positiveBuffIndicator).onClick = null;
            UIEventListener.Get(negativeBuffIndicator).onClick = null;

            if (this.dragDropContainer) {
                this.dragDropContainer.ItemDropped -= HandleItemDroppedEvent;
                this.dragDropContainer.ItemDragOver -= HandleItemDragOverEvent;
                this.dragDropContainer.ItemDragOut -= HandleItemDragOutEvent;
            }

            // Removes drag-end and click listeners that other code may have attached to this
            // item's own object.
            UIEventListener.Get(this.gameObject).onDragEnd = null;
            UIEventListener.Get(this.gameObject).onClick = null;
            this.OnPick = null;

            if (this.highlightEffect) {
                highlightEffect.Stop(true);
                highlightEffect.Clear(true);
            }

            if (skillReadyEffect) {
                skillReadyEffect.Stop(true);
                skillReadyEffect.Clear(true);
            }

            if (this.deathEffectInstance) {
                GameObjectPool.ReturnToPool(this.deathEffectInstance);
                this.deathEffectInstance = null;
            }

            // A reused item starts out clickable, whatever it was set to before.
            this.EnableInteraction = true;
        }
        #endregion
    }
}
