/*
 * Runs a trainer dialog with three tabs: hiring heroes the trainer offers, buying auxiliary agents
 * from the trainer's list, and training heroes already in the player's caravan. Show stores the
 * trainer, picks a tab and opens the dialog. Every query reads CurrentTrainer, so UpdateData
 * cannot run before Show. The selected tab is kept in PlayerPrefsManager, and each change of it
 * goes through the SelectedType setter, which calls UpdateData to rebuild the list. The click
 * handlers charge credits only after the purchase or level-up succeeds and undo partial steps when
 * it fails. Game time and hero experience events refresh the dialog while it is active.
 */
using System;
using System.Collections.Generic;
using elbeRo.UI.Localization;
using UnityEngine;

namespace Caravan.UI.Dialogs.Guild {
    using elbeRo;
    using elbeRo.Extensions;
    using Agent;
    using Caravan.Extensions;
    using Events.Agent;
    using GameTime;
    using ItemSystem;
    using UI.Dialogs.AuxTrader;
    using UI.GameMessages;

    [AddComponentMenu("Caravan/UI/Dialogs/Guild/Guild Window")]
    public class UIGuildWindow : AbstractDialog<UIGuildWindow> {
        /// <summary>
        /// The values are cast to and from toggleGroup.SelectedIndex, so their order must match the
        /// toggle order; Hire is 0, the stored default.
        /// </summary>
        private enum Type {
            Hire,
            Auxiliary,
            Train
        }

        [Header("Prefabs")]
        [SerializeField, VerifyNotNull]
        private GameObject heroPrefab;

        [SerializeField, VerifyNotNull]
        private GameObject hireHeroPrefab;

        [SerializeField, VerifyNotNull]
        private GameObject agentPrefab;
        
        [SerializeField, Header("GUI elements")]
        private UILabel nameLabel;
        [SerializeField]
        private UISprite trainerImage;
        [SerializeField, VerifyNotNull]
        private UITable table;
        [SerializeField, VerifyNotNull]
        private UIScrollView scrollView;
        [SerializeField, VerifyNotNull]
        private UILabel taskLabel;
        [SerializeField, VerifyNotNull]
        private UILabel maxLevelLabel;
        [SerializeField]
        private ToggleGroup toggleGroup;
        [SerializeField]
        private UIWidget trainHeroesButton;
        [SerializeField]
        private UIWidget hireHeroesButton;
        [SerializeField]
        private UIWidget buyAuxiliariesButton;
        
        [Header("Locas")]
        [SerializeField, LocalizedString, VerifyLocalizationAvailable]
        private string hireHeroesLocaId;
        [SerializeField, LocalizedString, VerifyLocalizationAvailable]
        private string buyAuxiliariesLocaId;
        [SerializeField, LocalizedString, VerifyLocalizationAvailable]
        private string trainHeroesLocaId;
        [SerializeField, LocalizedString, VerifyLocalizationAvailable]
        private string maxLevelLocaId;
        
        /// <summary>
        /// Set to true only while Show runs ShowInternal, and false again right after.
        /// </summary>
        private bool resetScroll;
        /// <summary>
        /// Assigned only by Show; UpdateData and every list and cost query dereference it.
        /// </summary>
        public HeroRecord CurrentTrainer { get; private set; }

        /// <summary>
        /// The getter reads the stored index, defaulting to 0 (Hire), so the last tab carries over
        /// between openings. The setter stores the value, moves the toggle and rebuilds through
        /// UpdateData.
        /// </summary>
        private Type SelectedType {
            get {
                return (Type) PlayerPrefsManager.GetInt("UI.State.GuildWindow", 0, null);
            }
            set {
                PlayerPrefsManager.SetInt("UI.State.GuildWindow", (int)value, null);
                toggleGroup.SelectedIndex = (int) value;
                UpdateData();
            }
        }

        protected override void OnAwake() {
            base.OnAwake();
            
            // Sets the toggle directly instead of through SelectedType, because the setter calls
            // UpdateData, which needs CurrentTrainer before Show has set it. The handler is
            // attached only after this assignment.
            toggleGroup.SelectedIndex = (int) SelectedType;
            toggleGroup.OnToggle           += HandleToggle;
            
            // The list templates stay hidden; UpdateAgentList activates each pooled clone itself.
            NGUITools.SetActive(heroPrefab, false);
            NGUITools.SetActive(agentPrefab, false);
        }

        protected override void OnEnable() {
            base.OnEnable();
            // These listeners are added here and removed in OnDisable, so they exist only while
            // the component is enabled.
            EventSystem.Instance.AddListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
            EventSystem.Instance.AddListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
        }

        void OnDisable() {
            EventSystem.Instance.RemoveListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
            EventSystem.Instance.RemoveListener<HeroExperienceChanged>(HandleHeroExperienceChangedEvent);
        }

        /// <summary>
        /// Chooses the first non-empty tab in the order Hire, Auxiliary, Train. For example, with
        /// no hireable heroes and two buyable agents it picks Auxiliary. If all three lists are
        /// empty, SelectedType is not assigned and the stored tab stays. Each assignment already
        /// runs UpdateData before ShowInternal.
        /// </summary>
        public void Show(HeroRecord trainer) {
            CurrentTrainer = trainer;
            var anyHeroBuyable = GetBuyableHeroes().Count > 0;
            var anyAgentBuyable = GetBuyableAgents().Count > 0;
            var anyTrainable = GetTrainableHeroes().Count > 0;
            if (anyHeroBuyable) {
                SelectedType = Type.Hire;
            }
            else if (anyAgentBuyable) {
                SelectedType = Type.Auxiliary;
            }
            else if (anyTrainable) {
                SelectedType = Type.Train;
            }
            resetScroll = true;
            ShowInternal();
            resetScroll = false;
        }

        /// <summary>
        /// A tab with an empty list is made non-interactable and drawn at alpha 0.25. A tab that is
        /// already selected stays selected even when its list is empty.
        /// </summary>
        public override void UpdateData() {
            trainerImage.ApplySerializedSprite(CurrentTrainer.Settings.PortraitImage, false, true);
            nameLabel.text = CurrentTrainer.GetLocalizedAgentName();
            
            var anyHeroBuyable = GetBuyableHeroes().Count > 0;
            var anyAgentBuyable = GetBuyableAgents().Count > 0;
            var anyTrainable = GetTrainableHeroes().Count > 0;
            
            hireHeroesButton.SetInteractable(anyHeroBuyable);
            trainHeroesButton.SetInteractable(anyTrainable);
            buyAuxiliariesButton.SetInteractable(anyAgentBuyable);
            
            hireHeroesButton.alpha = anyHeroBuyable ? 1f : 0.25f;
            trainHeroesButton.alpha = anyTrainable ? 1f : 0.25f;
            buyAuxiliariesButton.alpha = anyAgentBuyable ? 1f : 0.25f;
            
            maxLevelLabel.gameObject.SetActive(SelectedType == Type.Train);

            if (SelectedType == Type.Train) {
                taskLabel.text = Localizer.Get(trainHeroesLocaId);
                // The max level label appears only on the Train tab and shows the trainer
                // profession's MaxTrainableRank in place of {RANK}.
                int maxRank = CurrentTrainer.Settings.GetProfession<TrainerProfession>().MaxTrainableRank;
                maxLevelLabel.text = Localizer.Get(maxLevelLocaId).Substitute("{RANK}", maxRank);
            }
            else if (SelectedType == Type.Hire) {
                taskLabel.text = Localizer.Get(hireHeroesLocaId);
            }
            else if (SelectedType == Type.Auxiliary) {
                taskLabel.text = Localizer.Get(buyAuxiliariesLocaId);
            }
            UpdateAgentList();
        }

        /// <summary>
        /// Clears both kinds of list items, so switching between hero and auxiliary tabs leaves no
        /// stale entries. Train and Hire share one branch but differ in prefab, click handler and
        /// cost text. The table is repositioned and the scroll view reset after every rebuild.
        /// </summary>
        private void UpdateAgentList() {
            table.ClearItems<UIHeroListItem>(false);
            table.ClearItems<UIAuxiliaryListItem>(false);

            if (SelectedType == Type.Train || SelectedType == Type.Hire) {
                var heroes = SelectedType == Type.Train ? GetTrainableHeroes() : GetBuyableHeroes();
                var count = heroes.Count;
                for (var i = 0; i < count; i++) {
                    var heroRecord = heroes[i];
                    // Hire rows use hireHeroPrefab and Train rows use heroPrefab. Clones come from
                    // GameObjectPool and are activated explicitly, because their templates may be
                    // inactive.
                    var go = GameObjectPool.Instantiate(SelectedType == Type.Hire ? hireHeroPrefab : heroPrefab, table.transform);
                    NGUITools.SetActive(go, true);
                    go.transform.localPosition = Vector3.zero;
                    var listItem = go.GetComponent<UIHeroListItem>();

                    switch (SelectedType) {
                        case Type.Train:
                            listItem.UpdateData(heroRecord, HandleHeroTrainClickEvent, GetTrainingCostsString(heroRecord));
                            break;
                        case Type.Hire:
                            listItem.UpdateData(heroRecord, HandleHeroHireClickEvent, GetHireCostsString(heroRecord));
                            break;
                    }
                    // The UIScrollScrollView component is optional; when present, it is given the
                    // nearest UIScrollView above the item.
                    var scrollScrollView = go.GetComponent<UIScrollScrollView>();
                    if (scrollScrollView) {
                        scrollScrollView.scrollView = go.GetComponentInParent<UIScrollView>();
                    }
                }
            }
            else if (SelectedType == Type.Auxiliary) {
                var agents = GetBuyableAgents();
                var count = agents.Count;
                for (var i = 0; i < count; i++) {
                    var itemRecord = agents[i];
                    // Entries without an AgentExtensionRecord are skipped, because
                    // HandleAuxiliaryClickEvent reads the agent from that extension.
                    if (itemRecord.GetExtensionRecord<AgentExtensionRecord>() != null) {
                        var go = GameObjectPool.Instantiate(agentPrefab, table.transform);
                        NGUITools.SetActive(go, true);
                        go.transform.localPosition = Vector3.zero;
                        var listItem = go.GetComponent<UIAuxiliaryListItem>();
                        listItem.UpdateData(itemRecord, HandleAuxiliaryClickEvent, GetAgentCostsString(itemRecord));
                        var scrollScrollView = go.GetComponent<UIScrollScrollView>();
                        if (scrollScrollView) {
                            scrollScrollView.scrollView = go.GetComponentInParent<UIScrollView>();
                        }
                    }
                }
            }

            table.Reposition();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// The hire cost comes from the trainer's runtime TrainerProfessionRecord, formatted with
        /// ToCredits.
        /// </summary>
        private string GetHireCostsString(HeroRecord heroRecord) {
            var guildManagerRecord = CurrentTrainer.GetBehaviourRecord<TrainerProfessionRecord>();
            var costs = guildManagerRecord.GetHeroCosts(heroRecord);
            return costs.ToCredits();
        }

        private string GetAgentCostsString(ItemRecord itemRecord) {
            var guildManagerRecord = CurrentTrainer.GetBehaviourRecord<TrainerProfessionRecord>();
            var costs = guildManagerRecord.GetAgentCosts(itemRecord);
            return costs.ToCredits();
        }
        
        /// <summary>
        /// Prices the hero's next rank from the trainer's profession settings; for example, a rank
        /// 2 hero is charged the rank 3 cost for its ProfessionType.
        /// </summary>
        private string GetTrainingCostsString(HeroRecord heroRecord) {
            var guildManager = CurrentTrainer.Settings.GetBehaviour<TrainerProfession>();
            var costs = guildManager.GetTrainingCosts(heroRecord.ProfessionType, heroRecord.Rank + 1);
            return costs.ToCredits();
        }

        /// <summary>
        /// Adds the hero as a player agent before trying to place it in the caravan. Credits are
        /// removed and the hero leaves the trainer's offer only when AddHero returns None. Any
        /// other error undoes AddAgent; a full caravan also shows a message.
        /// </summary>
        private void HandleHeroHireClickEvent(UIHeroListItem item) {
            var heroRecord = item.HeroRecord;
            var trainer = CurrentTrainer.GetBehaviourRecord<TrainerProfessionRecord>();
            var costs = trainer.GetHeroCosts(heroRecord);
            if (LocalPlayer.Instance.Record.Credits >= costs) {
                LocalPlayer.Instance.Record.AddAgent(heroRecord);
                SubCaravanRecord subCaravanRecord;
                var error = LocalPlayer.Instance.Record.CaravanRecord.AddHero(heroRecord, out subCaravanRecord);
                switch (error) {
                    case CaravanError.None:
                        LocalPlayer.Instance.Record.TryRemoveCredits(costs);
                        trainer.RemoveHireableHero(heroRecord);
                        UpdateData();
                        break;
                    case CaravanError.MaxNumberOfSubCaravansReached:
                        MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.CaravanIsFull"));
                        LocalPlayer.Instance.Record.RemoveAgent(heroRecord);
                        break;
                    default:
                        LocalPlayer.Instance.Record.RemoveAgent(heroRecord);
                        break;
                }
            }
            else {
                MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughCreditsForHero"));
            }
        }

        /// <summary>
        /// Uses the same next-rank cost as GetTrainingCostsString. Credits are taken only when
        /// LevelUp(true) returns true; if it returns false, nothing is charged and no message is
        /// shown.
        /// </summary>
        private void HandleHeroTrainClickEvent(UIHeroListItem item) {
            var heroRecord = item.HeroRecord;
            var guildManager = CurrentTrainer.Settings.GetBehaviour<TrainerProfession>();
            var costs = guildManager.GetTrainingCosts(heroRecord.ProfessionType, heroRecord.Rank + 1);
            if (LocalPlayer.Instance.Record.Credits >= costs) {
                if (heroRecord.CanLevelUp()) {
                    if (heroRecord.LevelUp(true)) {
                        LocalPlayer.Instance.Record.TryRemoveCredits(costs);
                        UpdateData();
                    }
                }
                else {
                    MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.CantTrainHero"));
                }
            }
            else {
                MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughCreditsToTrainHero"));
            }
        }

        private void HandleAuxiliaryClickEvent(UIAuxiliaryListItem item) {
            // The price is the item's Price rounded to an int, for example 12.4 becomes 12, and is
            // checked before any state changes.
            var price = Mathf.RoundToInt(item.CurrentItem.Price);
            if (LocalPlayer.Instance.Record.Credits >= price) {
                var caravan = LocalPlayer.Instance.Record.CaravanRecord;
                var subCaravan = caravan.FindFirstSubCaravanWithFreeSlots();
                if (subCaravan) {
                    var itemRecord = item.CurrentItem;
                    var agentRecord = itemRecord.GetExtensionRecord<AgentExtensionRecord>().AgentRecord;
                    // The steps run in order: remove the item from the trainer's inventory, add
                    // the agent to the player, then add it to the free sub-caravan. If the last
                    // step fails, both earlier steps are undone and no credits are taken.
                    if (CurrentTrainer.Inventory.RemoveItem(itemRecord)) {
                        LocalPlayer.Instance.Record.AddAgent(agentRecord);
                        switch (subCaravan.AddAgent(agentRecord)) {
                            case CaravanError.None:
                                LocalPlayer.Instance.Record.TryRemoveCredits(price);
                                UpdateData();
                                break;
                            default:
                                LocalPlayer.Instance.Record.RemoveAgent(agentRecord);
                                CurrentTrainer.Inventory.AddItem(itemRecord);
                                break;
                        }
                    }
                    else {
                        Debug.LogError("Trying to buy auxiliary not in merchant inventory");
                    }
                }
                else {
                    MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughAuxSlots"));
                }                
            }
            else {
                MonoBehaviourSingleton<UIGameMessageOverlay>.Instance.ShowMessage(Localizer.Get("GameMessage.Text.NotEnoughCredits"));                
            }
        }

        /// <summary>
        /// The listener stays while enabled, so the dialog refreshes only when it is actually
        /// active.
        /// </summary>
        private void HandleGameTimeCycleEvent(GameTimeCycleEvent e) {
            if (isActiveAndEnabled) {
                UpdateData();
            }
        }

        /// <summary>
        /// Refreshes only when the event reports that a hero can level up, the condition
        /// GetTrainableHeroes filters on.
        /// </summary>
        private void HandleHeroExperienceChangedEvent(HeroExperienceChanged e) {
            if (isActiveAndEnabled && e.CanLevelUp) {
                UpdateData();
            }
        }

        /// <summary>
        /// Maps the toggle index back to a tab; the SelectedType setter stores it and rebuilds.
        /// </summary>
        private void HandleToggle(ToggleGroup obj) {
            SelectedType = (Type) obj.SelectedIndex;
        }

        private List<HeroRecord> GetBuyableHeroes() {
            var guildManagerRecord = CurrentTrainer.GetBehaviourRecord<TrainerProfessionRecord>();
            return guildManagerRecord.GetHeroes();
        }

        /// <summary>
        /// Queries caravan heroes with every bit of the profession filter set, then keeps those
        /// with a cost of 0 or more for the next rank that can also level up. A negative cost
        /// excludes the hero.
        /// </summary>
        private List<HeroRecord> GetTrainableHeroes() {
            var guildManager = CurrentTrainer.Settings.GetBehaviour<TrainerProfession>();
            var heroes = LocalPlayer.Instance.Record.CaravanRecord.GetHeroes((HeroProfessionType)~0);
            var count = heroes.Count;
            var heroList = new List<HeroRecord>();
            for (var i = 0; i < count; i++) {
                var heroRecord = heroes[i];
                var costs     = guildManager.GetTrainingCosts(heroRecord.ProfessionType, heroRecord.Rank + 1);
                if (costs >= 0 && heroRecord.CanLevelUp()) {
                    heroList.Add(heroRecord);
                }
            }
            return heroList;
        }

        private List<ItemRecord> GetBuyableAgents() {
            var guildManagerRecord = CurrentTrainer.GetBehaviourRecord<TrainerProfessionRecord>();
            return guildManagerRecord.GetAgents();
        }
    }
}
