/*
 * Fills a dialog that describes one world-map marker: its name and type, the estimated travel time
 * and water cost from the route start marker, reputation, trade-good rarities, and which
 * interactions the marker offers. Show stores the marker in CurrentMarker, and UpdateData
 * refreshes every section from it before asking layoutTable to reposition. While the component is
 * enabled it listens for game-time cycles, which refresh only supply and demand, and for speed
 * changes of the local player's caravan, which rerun UpdateData. The start-travel button asks the
 * RouteManager for a route to the marker, sends the caravan along it, and closes the map-related
 * windows.
 */
using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Encounter;
using Caravan.Events.Caravan;
using Caravan.GameTime;
using Caravan.Graphics;
using Caravan.ItemSystem;
using Caravan.Route;
using Caravan.UI.Dialogs.Guild;
using Caravan.WorldMap;
using elbeRo;
using elbeRo.Serialization;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Serialization;

namespace Caravan.UI.Dialogs {
    [AddComponentMenu("Caravan/UI/Dialogs/MarkerInfo")]
    public class UIMarkerInfoDialog : AbstractDialog<UIMarkerInfoDialog> {
        [Header("Data")]
        [VerifyNotNull][SerializeField] private UILabel nameLabel;
        [VerifyNotNull][SerializeField] private UILabel travelDurationLabel;
        [VerifyNotNull][SerializeField] private UILabel waterConsumptionLabel;
        [SerializeField] private UILabel markerTypeLabel;
        [VerifyNotNull][SerializeField] private UILabel reputationLabel;
        [VerifyNotNull][SerializeField] private UISprite reputationBar;

        [Header("Buttons")]
        [VerifyNotNull][SerializeField] private GameObject startTravelButton;
        [VerifyNotNull][SerializeField] private GameObject visitMarkerButton;

        [Header("Container")]
        [VerifyNotNull][SerializeField] private GameObject travelContainer;
        [VerifyNotNull][SerializeField] private GameObject infoContainer;
        [VerifyNotNull][SerializeField] private GameObject supplyDemandContainer;
        [VerifyNotNull][SerializeField] private GameObject heroContainer;
        [VerifyNotNull][SerializeField] private GameObject reputationContainer;
        [VerifyNotNull][SerializeField] private GameObject buttonContainer;
        [VerifyNotNull][SerializeField] private UITable layoutTable;

        [Header("Supply and Demand")]
        [VerifyNotNull][SerializeField] private UIMarkerSupplyDemandItem waterSupply;
        [VerifyNotNull][SerializeField] private UIMarkerSupplyDemandItem foodAndCommoditiesSupply;
        [VerifyNotNull][SerializeField] private UIMarkerSupplyDemandItem rawMaterialsSupply;
        [VerifyNotNull][SerializeField] private UIMarkerSupplyDemandItem weaponsAndToolsSupply;
        [VerifyNotNull][SerializeField] private UIMarkerSupplyDemandItem spicesSupply;
        [VerifyNotNull][SerializeField] private UIMarkerSupplyDemandItem luxurySupply;
        /// <summary>
        /// The three sprites shared by all six supply rows; GetRarityImage maps the six rarity
        /// values onto them in pairs.
        /// </summary>
        [VerifyNotNull][SerializeField] private SerializedSprite commonRarityImage;
        [VerifyNotNull][SerializeField] private SerializedSprite normalRarityImage;
        [VerifyNotNull][SerializeField] private SerializedSprite rareSupplyImage;

        /// <summary>
        /// Template row for the interaction list: OnAwake deactivates it, and AddInteraction shows
        /// pooled clones of it under interactionTable.
        /// </summary>
        [HideInInspector][VerifyNotNull][FormerlySerializedAs("heroItem")][Header("Hero List")]
        [SerializeField] private GameObject interactionItem;
        [HideInInspector][VerifyNotNull][FormerlySerializedAs("heroTable")][SerializeField]
        private UITable interactionTable;

        /// <summary>
        /// These four widgets are never hidden; UpdateInteractionsList sets each one's alpha to 1
        /// when the marker offers that interaction and to 0.5 when it does not.
        /// </summary>
        [VerifyNotNull][SerializeField] private UIWidget waterInteraction;
        [VerifyNotNull][SerializeField] private UIWidget traderInteraction;
        [VerifyNotNull][SerializeField] private UIWidget questInteraction;
        [VerifyNotNull][SerializeField] private UIWidget guildInteraction;

        #region Properties

        public MarkerRecord CurrentMarker { get; private set; }

        #endregion

        #region Unity Messages

        protected override void OnAwake() {
            base.OnAwake();
            // The click handlers are assigned once here rather than in OnEnable, so enabling the
            // dialog again does not rebind them.
            UIEventListener.Get(startTravelButton).onClick = HandleStartTravelButtonClickEvent;
            UIEventListener.Get(visitMarkerButton).onClick = HandleVisitMarkerButtonClickEvent;
            NGUITools.SetActive(interactionItem, false);
        }

        protected override void OnEnable() {
            base.OnEnable();
            // This is paired with the removals in OnDisable, so a disabled dialog receives no
            // refresh events.
            EventSystem.Instance.AddListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
            EventSystem.Instance.AddListener<SpeedChangedEvent>(HandleCaravanSpeedChangedEvent);
        }

        private void OnDisable() {
            EventSystem.Instance.RemoveListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
            EventSystem.Instance.RemoveListener<SpeedChangedEvent>(HandleCaravanSpeedChangedEvent); 
        }

        #endregion

        #region Public API

        public void Show(MarkerRecord marker) {
            // Every Update method dereferences CurrentMarker, so it is set before ShowInternal
            // runs.
            CurrentMarker = marker;
            ShowInternal();
        }

        public override void UpdateData() {
            UpdateInfo();
            UpdateButtons();
            // UpdateTravelInfo runs after UpdateButtons because it can hide buttonContainer again;
            // in the other order, UpdateButtons would show buttons for a marker that has no path.
            UpdateTravelInfo();
            UpdateReputation();
            UpdateSupplyAndDemand();
            UpdateInteractionsList();
            // This comes last, so the table lays out the containers only after every section has
            // set its active state.
            layoutTable.repositionNow = true;
        }

        #endregion

        #region Private Methods

        private void UpdateInfo() {
            nameLabel.text = Localizer.Get(CurrentMarker.MarkerSettings.Name);
            markerTypeLabel.text = MarkerSettings.GetLocalizedMarkerType(CurrentMarker.MarkerType);
        }

        private void UpdateButtons() {
            bool visitable = true;
            var caravanRecord = LocalPlayer.Instance.CaravanController.Record;
            // The comparison is by reference, so the button row is hidden only when this exact
            // record is the caravan's current encounter.
            if (CurrentMarker == caravanRecord.CurrentEncounterRecord) { visitable = false; }

            // These are the same three conditions that HandleStartTravelButtonClickEvent checks
            // again on click: the caravan sits in an encounter, the RouteManager is in Finish or
            // Failed, and the marker has settings.
            bool showStartTravelButton = caravanRecord.MovementState == CaravanMovementState.InEncounter
                && (MonoBehaviourSingleton<RouteManager>.Instance.State == RouteManager.SpawnState.Finish
                || MonoBehaviourSingleton<RouteManager>.Instance.State == RouteManager.SpawnState.Failed)
                && CurrentMarker.MarkerSettings != null;

            NGUITools.SetActive(buttonContainer, visitable);
            NGUITools.SetActive(visitMarkerButton, false);
            NGUITools.SetActive(startTravelButton, showStartTravelButton);
        }

        private void UpdateReputation() {
            NGUITools.SetActive(reputationContainer, false);
            int rep = CurrentMarker.CollectedReputation;
            // The float cast avoids integer division, which would truncate to 0. For example, 30
            // of 120 gives 0.25, and 150 of 120 clamps to a full bar.
            reputationBar.fillAmount = Mathf.Clamp01(rep / (float)CurrentMarker.MaxReputation);
            reputationLabel.text = rep.ToString();
        }

        private void UpdateTravelInfo() {
            MarkerSettings startMarker = MonoBehaviourSingleton<RouteManager>.Instance.StartMarker.MarkerRecord.MarkerSettings;
            NGUITools.SetActive(travelContainer, true);
            // The path runs from the RouteManager's start marker, not from the caravan's
            // encounter, so the estimates describe a trip that starts where a generated route
            // would start.
            List<WorldMapMarker> path = GameSettings.WorldMap.GetPath(startMarker, CurrentMarker.MarkerSettings);
            if (startMarker != CurrentMarker.MarkerSettings) {
                NGUITools.SetActive(travelContainer, true);

                if (path.Count > 0) {
                    CaravanTime durationSum = 0;
                    float waterconsumptionSum = 0;

                    // A path of n markers has n - 1 legs. For example, A, B, C gives the legs A→B
                    // and B→C. A leg with no route between its two markers adds nothing to either
                    // sum.
                    for (int i = 0; i < path.Count - 1; i++) {
                        WorldMapMarker markerFrom = path[i];
                        WorldMapMarker markerTo = path[i + 1];
                        RouteSettings route;
                        bool flipped;
                        if (GameSettings.WorldMap.TryGetRoute(markerFrom, markerTo, out route, out flipped)) {
                            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
                            // The duration uses the caravan's average speed at its current speed
                            // setting, which is why a SpeedChangedEvent triggers a full refresh.
                            durationSum += route.CalculateEstimatedTravelDuration(caravan.GetAverageSpeed(caravan.CaravanSpeed));
                            waterconsumptionSum += route.CalculateEstimatedWaterConsumption(caravan);
                        }
                    }
                    travelDurationLabel.text = durationSum.GetLocalized();
                    // The water total is rounded down for display, so 12.7 shows as "12".
                    waterConsumptionLabel.text = Mathf.FloorToInt(waterconsumptionSum).ToString();
                } else {
                    // An empty path means the marker cannot be reached, so no estimate is shown
                    // and the travel button row is hidden too.
                    NGUITools.SetActive(travelContainer, false);
                    NGUITools.SetActive(buttonContainer, false);
                }
            } else {
                // The marker is the start marker itself, so there is no trip to estimate.
                NGUITools.SetActive(travelContainer, false);
                NGUITools.SetActive(buttonContainer, false);
            }
        }

        private void UpdateInteractionsList() {
            InteractablePointType poiFlags = GetInteractablePointTypeFlag();

            // A type counts as offered only when all of its flag bits are set, whether those bits
            // come from the marker settings or from a player agent.
            waterInteraction.alpha = (poiFlags & InteractablePointType.RefillWater) == InteractablePointType.RefillWater ? 1 : 0.5f;
            traderInteraction.alpha = (poiFlags & InteractablePointType.TradeGoods) == InteractablePointType.TradeGoods ? 1 : 0.5f;
            questInteraction.alpha = (poiFlags & InteractablePointType.GetQuest) == InteractablePointType.GetQuest ? 1 : 0.5f;
            guildInteraction.alpha = (poiFlags & InteractablePointType.TrainHeros) == InteractablePointType.TrainHeros ? 1 : 0.5f;
        }

        private InteractablePointType GetInteractablePointTypeFlag() {
            // The base flags are the interaction types declared on the marker's encounter
            // settings. Flags that player agents add are ORed onto them below.
            MarkerSettings encounter = CurrentMarker.EncounterSettings as MarkerSettings;
            InteractablePointType poiFlags = encounter.InteractablePointTypes;

            // Add InteractablePoints that are spawned by unique agents.
            elbeRo.Database.AbstractDatabase<AgentSettings> agentsDatabase;
            // The list is only assigned here. The loop below creates or loads a record for each
            // unique agent whose start encounter is this marker, and this happens before the world
            // record's agent list is read.
            List<AgentSettings> uniqueAgents = new List<AgentSettings>();
            if (elbeRo.Database.Data.TryGetDatabase<AgentSettings>(out agentsDatabase)) {
                uniqueAgents = agentsDatabase.FindAll(agent => agent.Unique && agent.StartEncounter == encounter);
                for (int i = 0, count = uniqueAgents.Count; i < count; i++) {
                    AgentUtility.CreateOrLoadAgentRecord(uniqueAgents[i]);
                }
            }

            // Check if there are agents of the player, that offer special interactions.
            InteractablePointRecord[] ipois = CurrentMarker.GetInteractablePoints();
            int poiCount = ipois.Length;
            // Only agents that are outside the caravan and whose current encounter is this very
            // marker record can contribute interactions.
            List<AgentRecord> playerAgents = LocalPlayer.Instance.Record.WorldRecord.Agents.FindAll(agent => { return !agent.IsInCaravan && agent.CurrentEncounterRecord == CurrentMarker; });
            for (int i = 0; i < poiCount; i++) {
                InteractablePointRecord poi = ipois[i];
                if (poi != null && poi.IsEnabled) {
                    for (int j = 0; j < playerAgents.Count; j++) {
                        AgentRecord agent = playerAgents[j];
                        // An agent is matched to a point by interactable point GUID. The break
                        // stops at the first matching agent, since a second one would OR in the
                        // same type again.
                        if (agent.CurrentIpoiRecord &&
                            agent.CurrentIpoiRecord.InteractablePointGuid == poi.InteractablePointGuid) {
                            // For example, a marker that declares only RefillWater, with a player
                            // agent stationed at an enabled trade point, yields RefillWater |
                            // TradeGoods.
                            poiFlags |= poi.InteractablePointSettings.Type;
                            break;
                        }
                    }
                }
            }
            return poiFlags;
        }

        private void AddInteraction(InteractablePointType poiType) {
            string loca = InteractablePointSettings.GetInteractablePointTypeLocaId(poiType);
            // Types that have no localization id get no list row.
            if (!string.IsNullOrEmpty(loca)) {
                GameObject newSkillItem = GameObjectPool.Instantiate(interactionItem, interactionTable.transform);
                NGUITools.SetActive(newSkillItem, true);
                (newSkillItem.GetComponent<UIMarkerInfoHeroItem>()).UpdateData(Localizer.Get(loca));
            }
        }

        private void UpdateSupplyAndDemand() {
            // The flags are computed here again and not shared with UpdateInteractionsList,
            // because HandleGameTimeCycleEvent calls this method on its own.
            InteractablePointType poiFlags = GetInteractablePointTypeFlag();
            // Without the TradeGoods flag the whole section is hidden, but the six rows below are
            // still updated.
            NGUITools.SetActive(supplyDemandContainer, (poiFlags & InteractablePointType.TradeGoods) == InteractablePointType.TradeGoods);

            // Each row gets a sprite picked by GetRarityImage and the raw rarity value, which the
            // row uses for its tooltip text.
            waterSupply.UpdateData(GetRarityImage(TradingGoodType.Water), CurrentMarker.GetTradingGoodRarity(TradingGoodType.Water));
            foodAndCommoditiesSupply.UpdateData(GetRarityImage(TradingGoodType.FoodAndCommodities), CurrentMarker.GetTradingGoodRarity(TradingGoodType.FoodAndCommodities));
            rawMaterialsSupply.UpdateData(GetRarityImage(TradingGoodType.RawMaterials), CurrentMarker.GetTradingGoodRarity(TradingGoodType.RawMaterials));
            weaponsAndToolsSupply.UpdateData(GetRarityImage(TradingGoodType.WeaponsAndTools), CurrentMarker.GetTradingGoodRarity(TradingGoodType.WeaponsAndTools));
            spicesSupply.UpdateData(GetRarityImage(TradingGoodType.Spices), CurrentMarker.GetTradingGoodRarity(TradingGoodType.Spices));
            luxurySupply.UpdateData(GetRarityImage(TradingGoodType.Luxury), CurrentMarker.GetTradingGoodRarity(TradingGoodType.Luxury));
        }

        private SerializedSprite GetRarityImage(TradingGoodType tradingGoodType) {
            TradingGoodRarity rarity = CurrentMarker.GetTradingGoodRarity(tradingGoodType);
            switch (rarity) {
                case TradingGoodRarity.Common:
                case TradingGoodRarity.Abundance:
                return commonRarityImage;

                case TradingGoodRarity.Normal:
                case TradingGoodRarity.Uncommon:
                return normalRarityImage;

                case TradingGoodRarity.Rare:
                case TradingGoodRarity.ExtremelyScarce:
                return rareSupplyImage;
            }
            // Any rarity not listed above falls back to the normal sprite.
            return normalRarityImage;
        }

        private void HandleStartTravelButtonClickEvent(GameObject button) {
            MarkerSettings targetMarker = CurrentMarker.MarkerSettings;
            CaravanRecord caravanRecord = LocalPlayer.Instance.CaravanController.Record;
            // The conditions are checked again on click because the caravan or RouteManager state
            // may have changed since UpdateButtons showed the button.
            if (caravanRecord.MovementState == CaravanMovementState.InEncounter) {
                if (MonoBehaviourSingleton<RouteManager>.Instance.State == RouteManager.SpawnState.Finish
                    || MonoBehaviourSingleton<RouteManager>.Instance.State == RouteManager.SpawnState.Failed) {
                    if (targetMarker != null) {
                        // The route is generated first, because LeaveEncounterAndWander is handed
                        // the RouteManager's CurrentRoutes as they stand right after this call.
                        MonoBehaviourSingleton<RouteManager>.Instance.GenerateRoute(MonoBehaviourSingleton<RouteManager>.Instance.StartMarker.MarkerRecord.MarkerSettings, targetMarker);
                        LocalPlayer.Instance.LeaveEncounterAndWander(MonoBehaviourSingleton<RouteManager>.Instance.CurrentRoutes.ToArray());
                    }
                }
            }

            // Close all dialogs related to Markers.
            Hide();
            MonoBehaviourSingleton<UIMap>.Instance.Hide();
            // The guild window is asked to hide only if it is not already hiding.
            if (!MonoBehaviourSingleton<UIGuildWindow>.Instance.IsHiding) {
                MonoBehaviourSingleton<UIGuildWindow>.Instance.Hide();
            }
        }

        private void HandleVisitMarkerButtonClickEvent(GameObject button) {
        }

        private void HandleCaravanSpeedChangedEvent(SpeedChangedEvent @event) {
            // Speed changes of other caravans are ignored, since the estimates use the local
            // player's caravan.
            if (@event.CaravanRecord.IsLocalPlayerCaravan) {
                // Update Duration and Water Consumption.
                UpdateData();
            }
        }

        private void HandleGameTimeCycleEvent(GameTimeCycleEvent @event) {
            // Only supply and demand is refreshed here, since rarities are the part expected to
            // change as game time advances.
            UpdateSupplyAndDemand();
        }
        #endregion
    }
}
