/*
 * Drives the in-game heads-up display for the local player's caravan: clock, credits, water, speed
 * selection, depart button, a city banner over the current marker and a grid of hero medals. Awake
 * loads a profile if none is active and wires the button clicks. OnEnable subscribes to game
 * events, inventory callbacks and caravan-record callbacks, then refreshes movement, credits,
 * water, speed and heroes once; OnDisable removes the same subscriptions. Event handlers filter
 * for the local player's caravan and call small Update methods that read current values from
 * LocalPlayer rather than from the event payload. Update refreshes the clock and polls keys each
 * frame, and LateUpdate moves the banner and repositions the medal grid when flagged.
 */
using System.Collections;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Encounter;
using Caravan.Events.Caravan;
using Caravan.Profile;
using Caravan.Rendering;
using Caravan.UI.Dialogs;
using Caravan.UI.Dialogs.Guild;
using Caravan.UI.Dialogs.QuestLog;
using UnityEngine;
using Caravan.ItemSystem;
using Caravan.Extensions;
using Caravan.GameTime;
using Caravan.Graphics;
using elbeRo;
using elbeRo.UI;
using elbeRo.UI.Menu;
using System;

namespace Caravan.UI
{
    /// <summary>
    /// Singleton HUD menu; other code reaches it through UIHUD.Instance to pick heroes, highlight
    /// medals, show banners and create indicators.
    /// </summary>
    [AddComponentMenu("Caravan/UI/HUD")]
    public class UIHUD : UIMenuSingleton<UIHUD>
    {
        [Header("Element links")]
        [SerializeField, VerifyNotNull]
        private GameObject departButton;
        [SerializeField, VerifyNotNull]
        private GameObject worldMapButton;
        [SerializeField, VerifyNotNull]
        private GameObject optionsButton;
        [SerializeField, VerifyNotNull]
        private GameObject inventoryButton;
        [SerializeField, VerifyNotNull]
        private GameObject questLogButton;
        [SerializeField, VerifyNotNull]
        private UILabel waterLabel;
        [SerializeField, VerifyNotNull]
        private UILabel waterConsumptionPerDayLabel;
        [SerializeField, VerifyNotNull]
        private Transform waterIndicator;
        [SerializeField, VerifyNotNull]
        private UILabel creditsLabel;

        [Header("Hero List")]
        [SerializeField, VerifyNotNull]
        private UIGrid heroGrid;
        [SerializeField, VerifyNotNull]
        private GameObject heroListItem;

        /// <summary>
        /// The banner label's color follows bannerGradient across the day, and its alpha is driven
        /// separately by the fade tween.
        /// </summary>
        [Header("City Banner")]
        [SerializeField, VerifyNotNull]
        private UILabel bannerLabel;
        /// <summary>
        /// Sampled in UpdateBannerPosition with the fraction of the day elapsed, from 0 at midnight
        /// to just under 1.
        /// </summary>
        [SerializeField]
        private Gradient bannerGradient;

        /// <summary>
        /// Kept as an inactive template; CreateInteractablePointIndicator clones it from the pool
        /// under indicatorParent.
        /// </summary>
        [Header("Prefabs"), SerializeField, VerifyNotNull]
        private GameObject interactablePointIndicatorPrefab;
        [SerializeField, VerifyNotNull]
        private Transform indicatorParent;
        [SerializeField, VerifyNotNull]
        private Animator coinAnimator;
        [SerializeField, VerifyNotNull]
        private Animator waterAnimator;
        [SerializeField, VerifyNotNull]
        private UILabel timeLabel;
        [SerializeField, VerifyNotNull]
        private UILabel speedLabel;
        [SerializeField, VerifyNotNull]
        private UILabel inventoryLoadLabel;
        [SerializeField, VerifyNotNull]
        private GameObject speed1Button;
        [SerializeField, VerifyNotNull]
        private GameObject speed2Button;
        [SerializeField, VerifyNotNull]
        private GameObject speed3Button;

        [Header("Sound"), SerializeField, VerifyNotNull]
        private AudioObject creditsSound;
        [SerializeField, VerifyNotNull]
        private AudioObject waterSound;

        /// <summary>
        /// Transform the banner follows, taken from a MarkerBannerTarget child of the current
        /// marker; when null, the banner sits 20 units above the marker instead.
        /// </summary>
        private Transform bannerTarget;
        /// <summary>
        /// Built lazily on first use by either dialog property and not rebuilt later, so dialogs
        /// created after that first access are not seen.
        /// </summary>
        private IModalDialog[] modalDialogs;

        /// <summary>
        /// Agent the hero list currently focuses; set by FocusSubCaravan, HeroListHighlight and
        /// RestoreFocus, and cleared by HeroListReleaseFocus.
        /// </summary>
        public AbstractAgent HighlightedAgent { get; private set; }

        /// <summary>
        /// The banner's running fade; DisplayBanner and HideBanner destroy it before starting a new
        /// one so two tweens never drive the alpha at once.
        /// </summary>
        private GoTween bannerTween;
        /// <summary>
        /// Medals in the order they were added, which is not the grid's display order; the hero
        /// hotkeys and FocusFirstHero index this list.
        /// </summary>
        private List<UIHeroItem> gridItems = new List<UIHeroItem>();

        /// <summary>
        /// Set by AddMedal and RemoveMedal so that several changes in one frame cost a single grid
        /// Reposition in LateUpdate.
        /// </summary>
        private bool repositionHeroGrid = false;

        /// <summary>
        /// True when any modal dialog under the MenuManager is active.
        /// </summary>
        private bool IsAnyDialogActive
        {
            get
            {
                if (this.modalDialogs == null)
                {
                    // The true argument includes inactive children, which is needed because hidden
                    // dialogs are inactive when the cache is built.
                    this.modalDialogs = Array.ConvertAll(MenuManager.Instance.GetComponentsInChildren(typeof(IModalDialog), true), item => (IModalDialog)item);
                }

                for (int i = 0, m = this.modalDialogs.Length; i < m; i++)
                {
                    if (this.modalDialogs[i].IsActive)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when some active dialog also uses the back button, meaning Escape is its to
        /// handle; HandleInput then leaves the pause menu alone.
        /// </summary>
        private bool CanCloseAnyDialogWithEscape
        {
            get
            {
                if (this.modalDialogs == null)
                {
                    this.modalDialogs = Array.ConvertAll(MenuManager.Instance.GetComponentsInChildren(typeof(IModalDialog), true), item => (IModalDialog)item);
                }

                for (int i = 0, m = this.modalDialogs.Length; i < m; i++)
                {
                    if (this.modalDialogs[i].IsActive && this.modalDialogs[i].UseBackButton)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Runs before OnEnable, so the profile is loaded by the time OnEnable reads
        /// LocalPlayer.Instance.Record.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (!LocalPlayer.Instance.IsInitialized)
            {
                // Falls back to a new profile with id 0, a random male name and the first avatar
                // when no saved profile exists.
                var profile = ProfileManager.GetLatestProfile() ?? new PlayerProfile(0, AgentSettings.GetRandomName(Gender.Male), GameSettings.Avatars[0]);
                ProfileManager.LoadProfile(profile, true);
            }

            // Both are templates for pooled clones and must stay hidden themselves.
            heroListItem.SetActive(false);
            interactablePointIndicatorPrefab.SetActive(false);

            // Click handlers are added once here rather than in OnEnable, so disabling and
            // re-enabling the HUD does not stack them.
            UIEventListener.Get(departButton).onClick += HandleDepartButtonClicked;
            UIEventListener.Get(worldMapButton).onClick += HandleWorldMapButtonClicked;
            UIEventListener.Get(optionsButton).onClick += HandleOptionsButtonClicked;
            UIEventListener.Get(inventoryButton).onClick += HandleInventoryButtonClicked;
            UIEventListener.Get(questLogButton).onClick += HandleQuestLogButtonClicked;

            // Shows the city banner straight away when the caravan already sits at a marker as the
            // HUD starts.
            Marker marker = LocalPlayer.Instance.Record.CaravanRecord.Controller.CurrentEncounter as Marker;
            if (marker != null)
            {
                UpdateBannerData(marker);
            }

            UIEventListener.Get(this.speed1Button).onClick += this.HandleSpeed1ButtonClickEvent;
            UIEventListener.Get(this.speed2Button).onClick += this.HandleSpeed2ButtonClickEvent;
            UIEventListener.Get(this.speed3Button).onClick += this.HandleSpeed3ButtonClickEvent;

            // Orders medals by descending sub-caravan index; for indices 0, 1 and 2 the comparison
            // places the item for 2 first and the item for 0 last.
            this.heroGrid.onCustomSort = (t1, t2) =>
            {
                var ui1 = t1.GetComponent<UIHeroItem>();
                var ui2 = t2.GetComponent<UIHeroItem>();

                var idx1 = LocalPlayer.Instance.Record.CaravanRecord.GetIndexOfSubCaravan(ui1.SubCaravanRecord);
                var idx2 = LocalPlayer.Instance.Record.CaravanRecord.GetIndexOfSubCaravan(ui2.SubCaravanRecord);

                return idx2.CompareTo(idx1);
            };

            // The inventory button also works as a drop target, so items dragged onto it go into
            // the caravan inventory.
            var dragDropContainter = this.inventoryButton.GetComponent<UICaravanDragDropContainer>();
            if (dragDropContainter)
            {
                dragDropContainter.ItemDragOver += this.HandleInventoryItemDragOverEvent;
                dragDropContainter.ItemDropped += this.HandleInventoryItemDroppedEvent;
            }
        }

        /// <summary>
        /// The context menu entry lets the editor rerun this method to refresh all displays by
        /// hand.
        /// </summary>
        [ContextMenu("Refresh")]
        protected override void OnEnable()
        {
            base.OnEnable();

            Singleton<EventSystem>.Instance.AddListener<MovementChangedEvent>(HandleMovementChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<HerosChangedEvent>(HandleHeroesChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<WaterChangedEvent>(HandleCaravanWaterChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
            Singleton<EventSystem>.Instance.AddListener<RouteStateChangedEvent>(HandleRouteStateChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<SpeedChangedEvent>(this.HandleCaravanSpeedChangedEvent);
            Singleton<EventSystem>.Instance.AddListener<Caravan.Events.Agent.BuffAddedEvent>(this.HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.AddListener<Caravan.Events.Agent.BuffRemovedEvent>(this.HandleBuffRemovedEvent);

            // Inventory and caravan-record callbacks are plain C# events, so each += here needs
            // its matching -= in OnDisable or the record keeps calling into a disabled HUD.
            var caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;
            caravanRecord.Inventory.ItemAdded += this.HandleInventoryItemAdded;
            caravanRecord.Inventory.ItemRemoved += this.HandleInventoryItemRemoved;
            caravanRecord.Inventory.ItemCountChanged += this.HandleInventoryItemCountChanged;

            caravanRecord.OnAgentAdded += this.HandleAgentAdded;
            caravanRecord.OnAgentRemoved += this.HandleAgentRemoved;
            caravanRecord.OnSubCaravanAdded += this.HandleSubCaravanAdded;
            caravanRecord.OnSubCaravanRemoved += this.HandleSubCaravanRemoved;

            // Pulls the current state once, because the event handlers only react to later
            // changes.
            UpdateMovement(caravanRecord.Controller);
            UpdateCredits();
            UpdateWater();
            UpdateCaravanSpeed();

            UpdateHeros(caravanRecord);
        }

        /// <summary>
        /// Unsubscribes the same handlers that OnEnable added, before the base class runs its own
        /// teardown.
        /// </summary>
        protected override void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<MovementChangedEvent>(HandleMovementChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<HerosChangedEvent>(HandleHeroesChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<WaterChangedEvent>(HandleCaravanWaterChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
            Singleton<EventSystem>.Instance.RemoveListener<RouteStateChangedEvent>(HandleRouteStateChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<SpeedChangedEvent>(this.HandleCaravanSpeedChangedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<Caravan.Events.Agent.BuffAddedEvent>(this.HandleBuffAddedEvent);
            Singleton<EventSystem>.Instance.RemoveListener<Caravan.Events.Agent.BuffRemovedEvent>(this.HandleBuffRemovedEvent);

            var caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;
            caravanRecord.Inventory.ItemAdded -= this.HandleInventoryItemAdded;
            caravanRecord.Inventory.ItemRemoved -= this.HandleInventoryItemRemoved;
            caravanRecord.Inventory.ItemCountChanged -= this.HandleInventoryItemCountChanged;

            caravanRecord.OnAgentAdded -= this.HandleAgentAdded;
            caravanRecord.OnAgentRemoved -= this.HandleAgentRemoved;
            caravanRecord.OnSubCaravanAdded -= this.HandleSubCaravanAdded;
            caravanRecord.OnSubCaravanRemoved -= this.HandleSubCaravanRemoved;

            base.OnDisable();
        }

        protected virtual void Update()
        {
            UpdateTime();
            HandleInput();
        }

        /// <summary>
        /// Runs after the frame's Update calls, so the banner follows camera movement made earlier
        /// in the frame and the grid repositions after all medal changes are in.
        /// </summary>
        protected virtual void LateUpdate()
        {
            UpdateBannerPosition();

            if (this.repositionHeroGrid)
            {
                this.repositionHeroGrid = false;
                this.heroGrid.Reposition();
            }
        }

        
        private void UpdateTime()
        {
            var time = GameTimeManager.Instance.Time;

            this.timeLabel.text = time.GetLocalizedShort();
        }

        /// <summary>
        /// ToCredits is the extension that formats the player's credit amount for display.
        /// </summary>
        private void UpdateCredits()
        {
            this.creditsLabel.text = LocalPlayer.Instance.Record.Credits.ToCredits();
        }

        /// <summary>
        /// Shows current and maximum water, daily consumption, and a fill indicator scaled by the
        /// ratio; for 3 of 12 the indicator scales to 0.25 on x and y.
        /// </summary>
        private void UpdateWater()
        {
            int curWater, maxWater;
            LocalPlayer.Instance.Record.CaravanRecord.GetWaterskinData(out curWater, out maxWater);

            this.waterLabel.text = curWater + "/" + maxWater;
            // The format gives one or two decimals: 2.5 shows as "2.5", 2.456 as "2.46" and 3 as
            // "3.0".
            this.waterConsumptionPerDayLabel.text = LocalPlayer.Instance.Record.CaravanRecord.GetWaterConsumption(1f, 0f).ToString("0.0#");

            // With no waterskin capacity the indicator hides and the ratio is never computed,
            // which also avoids dividing by zero.
            this.waterIndicator.gameObject.SetActive(maxWater > 0);

            if (maxWater > 0)
            {
                float per = (float)curWater / (float)maxWater;
                if (this.waterIndicator.localScale.x != per)
                {
                    this.waterIndicator.localScale = new Vector3(per, per, 1);
                }
            }
        }

        /// <summary>
        /// Marks the selected speed by showing the sprite child of its button only, and shows the
        /// average speed for that setting.
        /// </summary>
        private void UpdateCaravanSpeed()
        {
            var caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;

            // The true argument finds the sprite even while it is inactive, which it is whenever
            // that speed is not selected.
            NGUITools.SetActive(this.speed1Button.GetComponentInChildren<UISprite>(true).cachedGameObject, caravanRecord.CaravanSpeed == CaravanSpeed.Regular);
            NGUITools.SetActive(this.speed2Button.GetComponentInChildren<UISprite>(true).cachedGameObject, caravanRecord.CaravanSpeed == CaravanSpeed.Medium);
            NGUITools.SetActive(this.speed3Button.GetComponentInChildren<UISprite>(true).cachedGameObject, caravanRecord.CaravanSpeed == CaravanSpeed.High);

            this.speedLabel.text = LocalPlayer.Instance.Record.CaravanRecord.GetAverageSpeed(caravanRecord.CaravanSpeed).ToString("0.0#");
        }

        /// <summary>
        /// Maps a world position into the UI camera's space through viewport coordinates and scales
        /// the indicator by camera zoom: size 28 gives 14 / 28 = 0.5, and a size of 14 or less
        /// gives the full scale of 1.
        /// </summary>
        private void PositionIndicatorOverWorldPos(Transform indicator, Vector3 worldPos, Vector2 pixelOffset)
        {
            Vector3 viewportPos = Camera.main.WorldToViewportPoint(worldPos);
            Vector3 worldObject = UICamera.mainCamera.ViewportToWorldPoint(viewportPos);
            float scale = Mathf.Clamp(14f / CameraController.Instance.Size, 0.5f, 1f);
            indicator.localScale = new Vector3(scale, scale, 1);
            indicator.position = worldObject;
            // The offset is added after setting the world position, so it applies in the parent's
            // local units.
            indicator.localPosition += new Vector3(pixelOffset.x, pixelOffset.y, 0);
        }

        /// <summary>
        /// The first switch decides the depart button and the second the banner; the first has no
        /// default, so states it does not list leave the button as it was.
        /// </summary>
        private void UpdateMovement(CaravanController caravanController)
        {
            CaravanMovementState state = caravanController.Record.MovementState;
            bool isDeadZone = LocalPlayer.Instance.Record.CaravanRecord.IsInDeadZone;
            
            switch (state)
            {
                case CaravanMovementState.Stopped:
                case CaravanMovementState.InEncounter:
                    // Departing is only offered while the route manager is in its Route spawn
                    // state, matching HandleRouteStateChangedEvent.
                    NGUITools.SetActive(this.departButton, RouteManager.Instance.State == RouteManager.SpawnState.Route);
                    break;
                case CaravanMovementState.PrepareToWander:
                case CaravanMovementState.Wandering:
                case CaravanMovementState.PrepareToRest:
                case CaravanMovementState.Resting:
                case CaravanMovementState.QuickTravel:
                    this.departButton.SetActive(false);
                    break;
            }

            // Only a stop at a Marker shows the banner; every other state, including any not
            // listed, fades it out.
            switch (caravanController.Record.MovementState)
            {
                case CaravanMovementState.Stopped:
                    Marker marker = caravanController.CurrentEncounter as Marker;
                    if (marker)
                    {
                        UpdateBannerData(marker);
                    }
                    break;
                case CaravanMovementState.InEncounter:
                case CaravanMovementState.PrepareToWander:
                case CaravanMovementState.Wandering:
                case CaravanMovementState.PrepareToRest:
                case CaravanMovementState.Resting:
                case CaravanMovementState.QuickTravel:
                default:
                    HideBanner();
                    break;
            }
        }

        /// <summary>
        /// Closes the map and guild window before leaving so neither stays open while the caravan
        /// wanders the current routes.
        /// </summary>
        private void HandleDepartButtonClicked(GameObject go)
        {
            // The map is only touched when the player may use it, as HandleWorldMapButtonClicked
            // also requires.
            if(LocalPlayer.Instance.CanUseMap && !UIMap.Instance.IsHiding)
            {
                UIMap.Instance.Hide();
            }

            if (!UIGuildWindow.Instance.IsHiding)
            {
                UIGuildWindow.Instance.Hide();
            }

            LocalPlayer.Instance.LeaveEncounterAndWander(RouteManager.Instance.CurrentRoutes.ToArray());
        }

        /// <summary>
        /// Toggles the world map, centering it on the caravan each time it opens.
        /// </summary>
        private void HandleWorldMapButtonClicked(GameObject go)
        {
            if (LocalPlayer.Instance.CanUseMap)
            {
                if (UIMap.Instance.IsHiding)
                {
                    UIMap.Instance.Show();
                    UIMap.Instance.CenterOnCaravan(false);
                }
                else
                {
                    UIMap.Instance.Hide();
                }
            }
        }

        /// <summary>
        /// Toggles the pause dialog; HandleInput also calls this for Escape.
        /// </summary>
        private void HandleOptionsButtonClicked (GameObject go)
        {
            if (UIPauseDialog.Instance.IsHiding)
            {
                UIPauseDialog.Instance.Show();
            }
            else
            {
                UIPauseDialog.Instance.Hide();
            }
        }

        /// <summary>
        /// Toggles the caravan inventory, opening it on the local player's caravan record.
        /// </summary>
        private void HandleInventoryButtonClicked(GameObject button)
        {
            if (UICaravanInventory.Instance.IsHiding)
            {
                UICaravanInventory.Instance.Show(LocalPlayer.Instance.Record.CaravanRecord);
            }
            else
            {
                UICaravanInventory.Instance.Hide();
            }
        }

        private void HandleQuestLogButtonClicked(GameObject go)
        {
            if(UIQuestLog.Instance.IsHiding)
            {
                UIQuestLog.Instance.Show(LocalPlayer.Instance.Record);
            }
            else
            {
                UIQuestLog.Instance.Hide();
            }
        }

        /// <summary>
        /// A medal click both moves the camera to that hero and opens the info window for its
        /// sub-caravan.
        /// </summary>
        private void HandleHeroClickEvent(GameObject clickedObject)
        {
            UIHeroItem item = clickedObject.GetComponent<UIHeroItem>();

            FocusSubCaravan(item);
            UIHeroInfoWindow.Instance.Show(item.SubCaravanRecord);
        }

        /// <summary>
        /// Linear search through the controller's agents for the one whose record is this hero;
        /// returns null when the hero has no caravan or no agent matches.
        /// </summary>
        private AbstractAgent FindAgentForRecord(HeroRecord record)
        {
            if (record.CaravanRecord)
            {
                var allAgents = record.CaravanRecord.Controller.GetAllAgents();
                for (int i = 0; i < allAgents.Count; i++)
                {
                    if (allAgents[i].Record == record)
                    {
                        return allAgents[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Arms every current medal so the next pick clears all pick callbacks and then passes the
        /// picked hero to onCompleted; medals added later by AddMedal are not armed.
        /// </summary>
        public void PickHero(Action<HeroRecord> onCompleted)
        {
            for (int i = 0; i < gridItems.Count; i++)
            {
                gridItems[i].OnPick = (item) =>
                {
                    // Cleared first so a second click cannot report another pick, even if
                    // onCompleted starts a new pick.
                    EndPickHero();
                    if (onCompleted != null)
                    {
                        onCompleted(item.HeroRecord);
                    }
                };
            }
        }

        /// <summary>
        /// Disarms picking on all medals; safe to call when no pick is running.
        /// </summary>
        public void EndPickHero()
        {
            for (int i = 0; i < gridItems.Count; i++)
            {
                gridItems[i].OnPick = null;
            }
        }

        /// <summary>
        /// Returns every medal to the pool and rebuilds one per sub-caravan, walking from the last
        /// index to the first; for three sub-caravans it adds 2, 1 and then 0, so gridItems[0]
        /// belongs to the last sub-caravan.
        /// </summary>
        public void UpdateHeros(CaravanRecord caravanRecord)
        {
            for (int i = 0; i < this.gridItems.Count; i++)
            {
                GameObjectPool.ReturnToPool(this.gridItems[i].gameObject);
            }
            this.gridItems.Clear();

            int numHeroes = caravanRecord.NumSubCaravans;
            while (--numHeroes >= 0)
            {
                var record = caravanRecord.GetSubCaravanAt(numHeroes);
                AddMedal(record.GetHero());
            }
        }

        /// <summary>
        /// Takes a medal from the pool, fills it for the hero and flags the grid for repositioning
        /// in LateUpdate.
        /// </summary>
        private UIHeroItem AddMedal(HeroRecord heroRecord)
        {
            GameObject go = GameObjectPool.Instantiate(this.heroListItem, this.heroGrid.transform);
            NGUITools.SetActive(go, true);
            UIHeroItem item = go.GetComponent<UIHeroItem>();
            this.gridItems.Add(item);
            item.UpdateData(heroRecord);
            
            // Assigned with = so a pooled medal reused after ReturnToPool does not keep a click
            // handler from its earlier use.
            UIEventListener.Get(go).onClick = HandleHeroClickEvent;

            this.repositionHeroGrid = true;

            return item;
        }

        /// <summary>
        /// Does nothing when the hero has no medal; otherwise the medal goes back to the pool and
        /// leaves gridItems.
        /// </summary>
        private void RemoveMedal(HeroRecord heroRecord)
        {
            UIHeroItem item = GetMedal(heroRecord);
            if(item)
            {
                GameObjectPool.ReturnToPool(item.gameObject);
                this.gridItems.Remove(item);
                this.repositionHeroGrid = true;
            }
        }

        /// <summary>
        /// Focuses the medal at gridItems[0], which after UpdateHeros is the last sub-caravan; with
        /// no medals nothing happens.
        /// </summary>
        public void FocusFirstHero(float? zoom = null)
        {
            if (this.gridItems.Count > 0)
            {
                FocusSubCaravan(this.gridItems[0], zoom);
            }
        }

        /// <summary>
        /// A null item is ignored, a missing hero record logs an error, and a missing agent logs a
        /// warning while leaving HighlightedAgent unchanged.
        /// </summary>
        private void FocusSubCaravan(UIHeroItem item, float? zoom = null)
        {
            if (item)
            {
                var record = item.HeroRecord;
                if (record != null)
                {
                    AbstractAgent agent = FindAgentForRecord(record);

                    if (agent != null)
                    {
                        // Releasing first keeps the highlight on a single agent even when the new
                        // one is the same as the old.
                        HeroListReleaseFocus();
                        HighlightedAgent = agent;
                        CameraController.Instance.FocusObject(agent.transform, true, zoom);
                    }
                    else
                    {
                        Debug.LogWarning("Can not find Agent for Record.");
                    }
                }
                else
                {
                    Debug.LogError("Can not find Hero of Subcaravan.");
                }
            }
        }

        public void HeroListReleaseFocus()
        {
            HighlightedAgent = null;
        }

        /// <summary>
        /// Clears the highlight first, so a hero without a medal leaves no agent highlighted.
        /// </summary>
        public void HeroListHighlight(HeroRecord hero)
        {
            HeroListReleaseFocus();
            UIHeroItem item = GetMedal(hero);
            if (item)
            {
                HighlightedAgent = hero.Agent;
            }
        }

        /// <summary>
        /// Only affects the medal's own highlight; HighlightedAgent is not changed.
        /// </summary>
        public void Highlights(AgentRecord hero, bool highlight)
        {
            UIHeroItem uiHero = GetMedal(hero);

            if (uiHero)
            {
                uiHero.Highlight(highlight);
            }
        }

        public void BannDjinn(AgentRecord hero)
        {
            UIHeroItem uiHero = GetMedal(hero);

            if (uiHero)
            {
                uiHero.BannDjinn();
            }
        }

        /// <summary>
        /// Compares records by reference and returns the first match, or null when the hero has no
        /// medal.
        /// </summary>
        public UIHeroItem GetMedal(AgentRecord hero)
        {
            for (int i = 0; i < gridItems.Count; i++)
            {
                if (gridItems[i].HeroRecord == hero)
                {
                    return gridItems[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Refocuses the camera on an agent only if some medal still belongs to it, so a hero
        /// removed from the caravan is not refocused.
        /// </summary>
        private void RestoreFocus(AbstractAgent focussedAgent)
        {
            if (focussedAgent != null)
            {
                for (int i = 0; i < gridItems.Count; i++)
                {
                    if (gridItems[i].HeroRecord.Agent == focussedAgent)
                    {
                        HighlightedAgent = focussedAgent;
                        CameraController.Instance.FocusObject(focussedAgent.transform, true, null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null marker leaves the banner as it is; otherwise it uses the marker's banner target
        /// and pivot, or a bottom pivot with no target, and fades in the localized marker name.
        /// </summary>
        private void UpdateBannerData(Marker marker)
        {
            if (marker != null)
            {
                MarkerSettings settings = marker.MarkerRecord.MarkerSettings;

                MarkerBannerTarget instance = marker.GetComponentInChildren<MarkerBannerTarget>();
                if (instance)
                {
                    this.bannerTarget = instance.cachedTransform;
                    this.bannerLabel.pivot = instance.Pivot;
                }
                else
                {
                    this.bannerTarget = null;
                    this.bannerLabel.pivot = UIWidget.Pivot.Bottom;
                }

                DisplayBanner(Localizer.Get(settings.Name));
            }
        }

        private void UpdateBannerPosition()
        {
            // A day has 1440 minutes, so 18:00 gives 1080 / 1440 = 0.75 as the gradient position.
            float time = GameTimeManager.Instance.Time.GetTimeOfDay().TotalMinutes / 1440f;
            Color color = this.bannerGradient.Evaluate(time);
            // Copies the current alpha into the gradient color so the per-frame recolor does not
            // override the running fade tween.
            color.a = this.bannerLabel.alpha;
            this.bannerLabel.color = color;

            // Away from a marker the label keeps its last position while it fades out.
            Marker marker = LocalPlayer.Instance.CaravanController.CurrentEncounter as Marker;
            if(marker != null)
            {
                Vector3 worldPos = this.bannerTarget ? this.bannerTarget.position : (marker.cachedTransform.position + Vector3.up * 20.0f);

                Vector3 viewportPos = Camera.main.WorldToViewportPoint(worldPos);
                Vector3 worldObject = UICamera.mainCamera.ViewportToWorldPoint(viewportPos);
                // Z is flattened to 0 so the label stays on the UI plane instead of taking the
                // depth from the viewport conversion.
                worldObject.z = 0;
                this.bannerLabel.cachedTransform.position = worldObject;
            }
        }

        /// <summary>
        /// Replaces the banner text and fades it in from alpha 0 to 1 over one second; the fade
        /// ignores the time scale, so it still runs while the game is slowed or paused.
        /// </summary>
        public void DisplayBanner(string text)
        {
            if (bannerTween != null)
            {
                bannerTween.destroy();
                bannerTween = null;
            }

            this.bannerLabel.text = text;
            var tweenConfig = new GoTweenConfig()
                .floatProp("alpha", 1.0f, false)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
            // Reset to zero before the tween starts so each banner fades in from fully
            // transparent, even if the last one was still visible.
            this.bannerLabel.alpha = 0.0f;
            bannerTween = Go.to(bannerLabel, 1.0f, tweenConfig);
        }

        private IEnumerator WaitAndHideBanner()
        {
            yield return new WaitForSeconds(50.0f);
            HideBanner();
        }

        /// <summary>
        /// Fades the label from whatever alpha it has to 0 over one second; the text stays set
        /// until DisplayBanner replaces it.
        /// </summary>
        private void HideBanner()
        {
            if (bannerTween != null)
            {
                bannerTween.destroy();
                bannerTween = null;
            }

            var tweenConfig = new GoTweenConfig()
                .floatProp("alpha", 0.0f, false)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
            bannerTween = Go.to(bannerLabel, 1.0f, tweenConfig);
        }

        /// <summary>
        /// The indicator comes back inactive and marked not active with its target set; the caller
        /// decides when to show it.
        /// </summary>
        public UIInteractablePointIndicator CreateInteractablePointIndicator(
            InteractablePoint ipoint)
        {
            GameObject obj = GameObjectPool.Instantiate(interactablePointIndicatorPrefab, this.indicatorParent);
            NGUITools.SetActive(obj, false);
            UIInteractablePointIndicator indicator = obj.GetComponent<UIInteractablePointIndicator>();
            indicator.Active = false;
            indicator.Target = ipoint;
            return indicator;
        }
        /// <summary>
        /// Random-encounter indicators are owned by the world map, so this only forwards the
        /// request.
        /// </summary>
        public UIRandomEncounterIndicator CreateRandomEncounterIndicator(RandomEncounterSettings settings)
        {
            return UIMap.Instance.CreateRandomEncounterIndicator(settings);
        }

        /// <summary>
        /// Each speed button writes the caravan speed only when it differs, so clicking the
        /// selected speed does nothing; the display updates through SpeedChangedEvent.
        /// </summary>
        private void HandleSpeed1ButtonClickEvent(GameObject button)
        {
            if (LocalPlayer.Instance.Record.CaravanRecord.CaravanSpeed != CaravanSpeed.Regular)
            {
                LocalPlayer.Instance.Record.CaravanRecord.CaravanSpeed = CaravanSpeed.Regular;
            }
        }
        private void HandleSpeed2ButtonClickEvent(GameObject button)
        {
            if (LocalPlayer.Instance.Record.CaravanRecord.CaravanSpeed != CaravanSpeed.Medium)
            {
                LocalPlayer.Instance.Record.CaravanRecord.CaravanSpeed = CaravanSpeed.Medium;
            }
        }
        private void HandleSpeed3ButtonClickEvent(GameObject button)
        {
            if (LocalPlayer.Instance.Record.CaravanRecord.CaravanSpeed != CaravanSpeed.High)
            {
                LocalPlayer.Instance.Record.CaravanRecord.CaravanSpeed = CaravanSpeed.High;
            }
        }

        private void HandleMovementChangedEvent(MovementChangedEvent movementChangedEvent)
        {
            if (movementChangedEvent.CaravanRecord.IsLocalPlayerCaravan)
            {
                UpdateMovement(movementChangedEvent.CaravanRecord.Controller);
            }
        }

        /// <summary>
        /// Plays the water feedback and refreshes water for the local caravan only; the animator
        /// trigger is skipped while the animator is hidden.
        /// </summary>
        private void HandleCaravanWaterChangedEvent(WaterChangedEvent waterChangedEvent)
        {
            if(waterChangedEvent.CaravanRecord.IsLocalPlayerCaravan)
            {
                if(this.waterAnimator.gameObject.activeInHierarchy)
                {
                    this.waterAnimator.SetTrigger("WaterChanged");
                }
                AudioManager.Play(waterSound);
                UpdateWater();
            }
        }

        /// <summary>
        /// The three inventory handlers react only to waterskin items, because only those change
        /// the water capacity shown.
        /// </summary>
        private void HandleInventoryItemAdded(ItemArray items, ItemRecord item)
        {
            if (item is Caravan.ItemSystem.Extensions.WaterskinItemRecord)
            {
                if (this.waterAnimator.gameObject.activeInHierarchy)
                {
                    this.waterAnimator.SetTrigger("WaterChanged");
                }
                AudioManager.Play(waterSound);
                UpdateWater();
            }
        }

        private void HandleInventoryItemRemoved(ItemArray items, ItemRecord item)
        {
            if (item is Caravan.ItemSystem.Extensions.WaterskinItemRecord)
            {
                if (this.waterAnimator.gameObject.activeInHierarchy)
                {
                    this.waterAnimator.SetTrigger("WaterChanged");
                }
                AudioManager.Play(waterSound);
                UpdateWater();
            }
        }

        private void HandleInventoryItemCountChanged(ItemArray items, ItemRecord item)
        {
            if (item is Caravan.ItemSystem.Extensions.WaterskinItemRecord)
            {
                if (this.waterAnimator.gameObject.activeInHierarchy)
                {
                    this.waterAnimator.SetTrigger("WaterChanged");
                }
                AudioManager.Play(waterSound);
                UpdateWater();
            }
        }

        /// <summary>
        /// Ignores every player record change other than credits.
        /// </summary>
        private void HandlePlayerRecordEvent(PlayerRecordEvent playerRecordEvent)
        {
            if(playerRecordEvent.changeType == PlayerRecordEvent.RecordChangeType.Credits)
            {
                if (this.coinAnimator.gameObject.activeInHierarchy)
                {
                    this.coinAnimator.SetTrigger("CreditsChanged");
                }
                AudioManager.Play(creditsSound);
                UpdateCredits();
            }
        }

        /// <summary>
        /// A change of heroes can change average speed and water use, so both displays are
        /// recomputed.
        /// </summary>
        private void HandleHeroesChangedEvent(HerosChangedEvent herosChangedEvent)
        {
            if (herosChangedEvent.CaravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }
        /// <summary>
        /// Toggles the depart button from the route state alone, without checking the caravan's
        /// movement state.
        /// </summary>
        private void HandleRouteStateChangedEvent(RouteStateChangedEvent routesEvent)
        {
            NGUITools.SetActive(this.departButton, RouteManager.Instance.State == RouteManager.SpawnState.Route);
        }
        private void HandleCaravanSpeedChangedEvent(SpeedChangedEvent speedChangedEvent)
        {
            if (speedChangedEvent.CaravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        /// <summary>
        /// The agent's caravan record is tested first because an agent may belong to no caravan;
        /// buffs can change speed and water use.
        /// </summary>
        private void HandleBuffAddedEvent(Caravan.Events.Agent.BuffAddedEvent buffAddedEvent)
        {
            if (buffAddedEvent.AgentRecord.CaravanRecord && buffAddedEvent.AgentRecord.CaravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        private void HandleBuffRemovedEvent(Caravan.Events.Agent.BuffRemovedEvent buffRemovedEvent)
        {
            if (buffRemovedEvent.AgentRecord.CaravanRecord && buffRemovedEvent.AgentRecord.CaravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        private void HandleAgentAdded(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, SubCaravanRecord.SubCaravanDiff diff)
        {
            if(caravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        private void HandleAgentRemoved(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, bool destroyAgent, SubCaravanRecord.SubCaravanDiff diff)
        {
            if (caravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        /// <summary>
        /// Besides the speed and water refresh, a new sub-caravan gets a medal for its hero.
        /// </summary>
        private void HandleSubCaravanAdded(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord)
        {
            if (caravanRecord.IsLocalPlayerCaravan)
            {
                AddMedal(subCaravanRecord.GetHero());
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        /// <summary>
        /// Removes the medal of the departing sub-caravan's hero; RemoveMedal does nothing if none
        /// was found.
        /// </summary>
        private void HandleSubCaravanRemoved(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, bool destroyEntity)
        {
            if (caravanRecord.IsLocalPlayerCaravan)
            {
                var hero = subCaravanRecord.GetHero();
                RemoveMedal(hero);
                UpdateCaravanSpeed();
                UpdateWater();
            }
        }

        /// <summary>
        /// Only inventory items are accepted; an artifact equipped by a hero is unequipped first
        /// and then added to the caravan inventory.
        /// </summary>
        private void HandleInventoryItemDroppedEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
        {
            if (dragDropItem is UIInventoryItem)
            {
                var itemRecord = (dragDropItem as UIInventoryItem).Item;
                if(itemRecord.ItemType == ItemType.Artifact && itemRecord.OwnerAgent)
                {
                    var hero = itemRecord.OwnerAgent as HeroRecord;
                    if (hero && hero.IsEquipped(itemRecord))
                    {
                        hero.UnequipItem(itemRecord);
                    }
                }

                LocalPlayer.Instance.Record.CaravanRecord.Inventory.AddItem(itemRecord, true);
            }
        }

        /// <summary>
        /// Matches the drop rule: inventory items show a move cursor and every other drag item
        /// shows as rejected.
        /// </summary>
        private void HandleInventoryItemDragOverEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem)
        {
            dragDropItem.VisualMode = (dragDropItem is UIInventoryItem) ? DragDropVisualMode.Move : DragDropVisualMode.Rejected;
        }

        /// <summary>
        /// Escape or the Cancel button toggles the pause dialog, and hotkeys Hero1 to Hero7 focus
        /// the medal at gridItems index 0 to 6.
        /// </summary>
        private void HandleInput()
        {
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Cancel"))
            {
                //Don't open the pause menu when hitting escape while any dialog is active.
                if (!CanCloseAnyDialogWithEscape && UIMessageBox.Instance.IsHiding)
                {
                    HandleOptionsButtonClicked(this.optionsButton);
                }
            }

            // A hotkey beyond the number of medals is ignored; with three medals Hero4 to Hero7 do
            // nothing.
            for (int i = 0; i < 7; i++)
            {
                if (Input.GetButtonDown("Hero" + (i+1)))
                {
                    if (this.gridItems.Count > i)
                    {
                        FocusSubCaravan(this.gridItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the banner text in the new language when the caravan stands at a marker;
        /// skipped until the player is initialized, since the record is not available before that.
        /// </summary>
        private void OnLocalize(Localizer localizer)
        {
            if (LocalPlayer.Instance.IsInitialized)
            {
                Marker marker = LocalPlayer.Instance.Record.CaravanRecord.Controller.CurrentEncounter as Marker;
                if (marker != null)
                {
                    UpdateBannerData(marker);
                }
            }
        }
    }
}
