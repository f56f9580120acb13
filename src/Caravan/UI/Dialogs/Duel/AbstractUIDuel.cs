/*
 * Runs the screen for a dice duel between a player hero and an opponent hero, with the rules left
 * to the AbstractDuel that a subclass builds in CreateDuel. Show resets the board and either
 * starts the duel with the given hero or first lists the caravan's heroes for the player to choose
 * one. SetPlayerHero creates the duel and subscribes to its round and finish events. Each new
 * round shows its messages, spawns and scatters the dice, and then alternates picks between the
 * player (by drag or double-click) and a random opponent in DoRound. When the dice run out,
 * FinishRound animates the points, applies the result and starts the next round or finishes the
 * duel. Category swapping and stat stealing are separate click-driven modes, each kept in its own
 * private fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Agent.Skills;
using Caravan.Audio;
using Caravan.Buffs;
using Caravan.Duel;
using Caravan.Encounter;
using Caravan.GameTime;
using Zallelia.Dbtool;
using elbeRo;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    /// <summary>
    /// Generic dialog base for duel screens, with T as the concrete singleton dialog type; the
    /// empty AddComponentMenu path keeps the abstract class out of Unity's component menu.
    /// </summary>
    [AddComponentMenu("")]
    public abstract class AbstractUIDuel<T> : AbstractDialog<T> where T : MonoBehaviour, ISingleton, elbeRo.UI.IModalDialog
    {
        [VerifyNotNull]
        [SerializeField]
        private UIScrollView scrollView;

        /// <summary>
        /// Category drop targets on the player's side. SetPlayerHero binds index 0, 1 and 2 to
        /// offensive, defensive and guile, and MoveDie indexes the array by the DieColor value, so
        /// the code expects at least three entries in that order.
        /// </summary>
        [VerifyNotEmpty]
        [VerifyContiguous]
        [SerializeField]
        [Header("UI Elements")]
        private UIDuelCategoryItem[] playerItems;

        /// <summary>
        /// Opponent-side counterpart of playerItems, indexed the same way by DieColor, and also the
        /// click targets in swapping and stealing modes.
        /// </summary>
        [VerifyNotEmpty]
        [VerifyContiguous]
        [SerializeField]
        private UIDuelCategoryItem[] opponentItems;

        /// <summary>
        /// Per-category subresult displays; SetPlayerHero binds indexes 0 to 2 to the same three
        /// colors as the category items.
        /// </summary>
        [VerifyNotEmpty]
        [VerifyContiguous]
        [SerializeField]
        private UIDuelSubresultItem[] playerSubresultItems;

        [VerifyNotEmpty]
        [VerifyContiguous]
        [SerializeField]
        private UIDuelSubresultItem[] opponentSubresultItems;

        /// <summary>
        /// Template for the rows built in the hero selection list that Show fills when no player
        /// hero is given.
        /// </summary>
        [VerifyNotNull]
        [SerializeField]
        private UIHeroListItem heroListItem;

        [VerifyNotNull]
        [SerializeField]
        private UIGrid heroSelectionGrid;

        [VerifyNotNull]
        [SerializeField]
        [Header("UI Elements")]
        private Transform diceContainer;

        [VerifyNotNull]
        [SerializeField]
        private GameObject playerContainer;

        [VerifyNotNull]
        [SerializeField]
        private GameObject opponentContainer;

        [VerifyNotNull]
        [SerializeField]
        [Header("Prefabs")]
        protected GameObject diePrefab;

        /// <summary>
        /// Template for the three hero medals, which are created once on demand and then reused on
        /// later shows.
        /// </summary>
        [VerifyNotNull]
        [SerializeField]
        private UIHeroItem heroItemPrefab;

        [VerifyNotNull]
        [SerializeField]
        private Transform playerHeroItemPosition;

        [VerifyNotNull]
        [SerializeField]
        private Transform opponentHeroItemPosition;

        [VerifyNotNull]
        [SerializeField]
        private Transform selectionOpponentHeroItemPosition;

        /// <summary>
        /// Optional skill; when it is set and active on the player hero, StartNextRound asks the
        /// duel for one extra die per round.
        /// </summary>
        [SerializeField]
        private SkillSettings additionalDiceSkill;

        [SerializeField]
        [VerifyNotNull]
        private GameObject playerSelectionContainer;

        [VerifyNotNull]
        [SerializeField]
        private GameObject duelContainer;

        [VerifyNotNull]
        [SerializeField]
        private GameObject skillPrefab;

        [VerifyNotNull]
        [SerializeField]
        private UIGrid skillGrid;

        /// <summary>
        /// Enabled while a swapping or stealing choice is pending and disabled again when the
        /// choice is applied or the dialog is shown.
        /// </summary>
        [VerifyNotNull]
        [SerializeField]
        private BoxCollider disableDiceCollider;

        [VerifyNotNull]
        [SerializeField]
        [Header("On screen messages")]
        protected UIDuelMessage playerFirstDrawMessage;

        [VerifyNotNull]
        [SerializeField]
        protected UIDuelMessage opponentFirstDrawMessage;

        [VerifyNotNull]
        [SerializeField]
        protected UIDuelMessage roundMessage;

        [VerifyNotNull]
        [SerializeField]
        protected UIDuelMessage genericMessage;

        [LocalizedString]
        [SerializeField]
        protected string roundMessageLocaID;

        [LocalizedString]
        [SerializeField]
        protected string chooseHeroButtonLocaID;

        [SerializeField]
        protected DuelAttributesUI playerAttributes;

        [SerializeField]
        protected DuelAttributesUI opponentAttributes;

        [VerifyNotNull]
        [SerializeField]
        private GameObject battleContainer;

        [VerifyNotNull]
        [SerializeField]
        [Header("Medals")]
        protected Transform opponentMedalParent;

        [VerifyNotNull]
        [SerializeField]
        protected Transform heroMedalParent;

        [VerifyNotNull]
        [SerializeField]
        protected GameObject medalPrefab;

        [VerifyNotNull]
        [SerializeField]
        protected AudioObject diceRollSfx;

        /// <summary>
        /// Round count handed on to CreateDuel; -1 matches the default of CreateDuel's numRounds
        /// parameter.
        /// </summary>
        protected int numberOfRounds = -1;
        protected HeroRecord opponentHeroRecord;
        protected HeroRecord playerHeroRecord;

        /// <summary>
        /// While true, both drop and double-click input on dice are ignored.
        /// </summary>
        private bool waitForTween;

        private UIHeroItem heroMedalInstance;
        private UIHeroItem opponentMedalInstance;
        private UIHeroItem selectionOpponentMedalInstance;
        /// <summary>
        /// Records whether this dialog paused game time for hero selection, so that Hide and
        /// SetPlayerHero resume it only in that case.
        /// </summary>
        private bool pausedGameTime;

        /// <summary>
        /// Swapping-mode state: the source side and index are set on the first valid click and the
        /// target side and index on the second; -1 means not chosen yet.
        /// </summary>
        private bool isSwapping;
        private bool swapWithSelf;
        private bool swapWithOpponent;
        private Combatant swapFromPlayer;
        private int swapFromIndex = -1;
        private Combatant swapToPlayer;
        private int swapToIndex = -1;

        /// <summary>
        /// Stealing-mode state, kept from StartStealingStats until StealStats passes it to the duel
        /// and resets it.
        /// </summary>
        private bool isStealing;
        private int amount;
        private bool multiplyByAuxiliary;


        /// <summary>
        /// Raised from SetPlayerHero once the new duel and its UI are bound, before the first round
        /// starts.
        /// </summary>
        public event Action<AbstractDuel> OnDuelStarted;
        /// <summary>
        /// Raised for each round after the dice are created and before DoRound runs the first pick.
        /// </summary>
        public event Action<AbstractDuel> OnRoundStarted;

        protected AbstractUIDuel()
        {
        }

        protected AbstractDuel CurrentDuel { get; private set; }

        /// <summary>
        /// Each subclass builds its concrete duel here; SetPlayerHero calls it every time a hero is
        /// set and replaces CurrentDuel with the result.
        /// </summary>
        protected abstract AbstractDuel CreateDuel(HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, int numRounds = -1);

        /// <summary>
        /// Prepares the prefab templates and wires drops on the first three player categories to
        /// the container-based HandleDieDropped overload.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            // The die prefab is a template that is cloned through the pool, so it is kept
            // inactive.
            NGUITools.SetActive(diePrefab, false);

            // Register drag'n drop events
            playerItems[0].OnDieDropped += HandleDieDropped;
            playerItems[1].OnDieDropped += HandleDieDropped;
            playerItems[2].OnDieDropped += HandleDieDropped;

            skillPrefab.SetActive(false);
        }

        protected override void Update()
        {
            base.Update();

            // While hotkeys are disabled, the Pause button still opens the pause dialog, but only
            // when that dialog is currently hiding, so a second press does not reopen it.
            if (DisableHotkeys && Input.GetButtonDown("Pause") && UIPauseDialog.Instance.IsHiding)
            {
                UIPauseDialog.Instance.Show();
            }
        }

        /// <summary>
        /// Must be called before any round logic runs, because it stores the records and round
        /// count that SetPlayerHero later passes to CreateDuel. It clears the UI left from an
        /// earlier duel and then either starts at once or shows hero selection. It ends in
        /// ShowInternal with the hide and completion callbacks.
        /// </summary>
        protected void Show(HeroRecord playerHero, HeroRecord opponentHeroRecord, int numberOfRounds, Action onHide = null, Action onCompleted = null)
        {
            // Every agent or hero view under the opponent container is pointed at the opponent
            // record.
            IAgentView[] opponentAgentViews = opponentContainer.GetInterfacesInChildren<IAgentView>();

            foreach (IAgentView agentView in opponentAgentViews)
            {
                agentView.CurrentAgent = opponentHeroRecord;
            }

            IHeroView[] opponentHeroViews = opponentContainer.GetInterfacesInChildren<IHeroView>();

            foreach (IHeroView heroView in opponentHeroViews)
            {
                heroView.CurrentHero = opponentHeroRecord;
            }

            // The hero selection screen's own views are also given the opponent record, so they
            // show who the player will face while choosing.
            IAgentView[] playerSelectionAgentViews = playerSelectionContainer.GetInterfacesInChildren<IAgentView>();

            for (int i = 0; i < playerSelectionAgentViews.Length; i++)
            {
                playerSelectionAgentViews[i].CurrentAgent = opponentHeroRecord;
            }

            IHeroView[] playerSelectionHeroViews = playerSelectionContainer.GetInterfacesInChildren<IHeroView>();

            for (int i = 0; i < playerSelectionHeroViews.Length; i++)
            {
                playerSelectionHeroViews[i].CurrentHero = opponentHeroRecord;
            }


            this.playerHeroRecord = playerHero;
            this.opponentHeroRecord = opponentHeroRecord;
            this.numberOfRounds = numberOfRounds;

            // Only the opponent points label is cleared here; the player's is set when the round
            // starts.
            opponentAttributes.pointsLabel.text = null;

            // Removes dice left over from an earlier duel before new ones are created for the
            // first round.
            ClearDice();

            // Clear category items
            int categoryItemCount = playerItems.Length;

            for (int i = 0; i < categoryItemCount; i++)
            {
                playerItems[i].Clear();
            }

            categoryItemCount = opponentItems.Length;

            for (int i = 0; i < categoryItemCount; i++)
            {
                opponentItems[i].Clear();
            }

            int subresultItemCount = playerSubresultItems.Length;

            for (int i = 0; i < subresultItemCount; i++)
            {
                playerSubresultItems[i].Clear();
            }

            subresultItemCount = opponentSubresultItems.Length;

            for (int i = 0; i < subresultItemCount; i++)
            {
                opponentSubresultItems[i].Clear();
            }

            // Dice input starts unblocked, in case a swap or steal choice was still pending when
            // the dialog last closed.
            disableDiceCollider.enabled = false;

            // The selection medal is created once and then reused; later shows only refresh its
            // data.
            if (!selectionOpponentMedalInstance)
            {
                GameObject instance = GameObjectPool.Instantiate(heroItemPrefab.gameObject, selectionOpponentHeroItemPosition, selectionOpponentHeroItemPosition.position, Quaternion.identity, Vector3.one);
                instance.SetActive(true);
                selectionOpponentMedalInstance = instance.GetComponent<UIHeroItem>();
            }

            selectionOpponentMedalInstance.UpdateData(opponentHeroRecord);
            selectionOpponentMedalInstance.EnableInteraction = false;

            if (!opponentMedalInstance)
            {
                GameObject instance = GameObjectPool.Instantiate(heroItemPrefab.gameObject, opponentHeroItemPosition, opponentHeroItemPosition.position, Quaternion.identity, Vector3.one);
                instance.SetActive(true);
                opponentMedalInstance = instance.GetComponent<UIHeroItem>();
            }

            opponentMedalInstance.UpdateData(opponentHeroRecord);
            opponentMedalInstance.EnableInteraction = false;

            // With a hero given, the duel starts at once; otherwise game time is paused and the
            // selection list is built, and the duel starts from HandleHeroListItemClicked.
            if (playerHero)
            {
                SetPlayerHero(playerHero);
            }
            else
            {
                GameTimeManager.Instance.PauseGameTime(true);
                pausedGameTime = true;

                NGUITools.SetActive(playerContainer, false);
                NGUITools.SetActive(playerSelectionContainer, true);
                NGUITools.SetActive(duelContainer, false);

                // Passing true also finds inactive rows, so every row from an earlier show goes
                // back to the pool before the list is rebuilt.
                UIHeroListItem[] heroListItems = heroSelectionGrid.GetComponentsInChildren<UIHeroListItem>(true);

                for (int i = heroListItems.Length, elbeRoLobalID = 0; elbeRoLobalID < i; elbeRoLobalID++)
                {
                    GameObjectPool.ReturnToPool(heroListItems[elbeRoLobalID].gameObject);
                }

                // The profession argument is ~0 cast to the enum, which is a value with every bit
                // set.
                var heroes = LocalPlayer.Instance.Record.CaravanRecord.GetHeroes((HeroProfessionType)~0);

                for (int i = heroes.Count, elbeRoLobalID = 0; elbeRoLobalID < i; elbeRoLobalID++)
                {
                    // Each row is placed one unit lower per index (row 3 at the grid origin plus
                    // three units down); the grid reposition below lays them out properly.
                    GameObject itemInstance = GameObjectPool.Instantiate(heroListItem.gameObject, heroSelectionGrid.transform, heroSelectionGrid.transform.position + Vector3.down * elbeRoLobalID, Quaternion.identity, Vector3.one);

                    UIHeroListItem item = itemInstance.GetComponent<UIHeroListItem>();
                    item.UpdateData(heroes[elbeRoLobalID], HandleHeroListItemClicked, chooseHeroButtonLocaID, true);

                    itemInstance.SetActive(true);
                }

                // Once the grid has finished repositioning, the scroll view is reset so the list
                // opens at its start.
                heroSelectionGrid.repositionNow = true;
                heroSelectionGrid.onReposition = delegate
                {
                    scrollView.ResetPosition();
                };
            }

            ShowInternal(onHide, onCompleted);
        }

        /// <summary>
        /// Game time is resumed only when the hide actually happened and this dialog had paused it
        /// during hero selection.
        /// </summary>
        public override bool Hide(Action onComplete = null)
        {
            bool didHide = base.Hide(onComplete);

            if (didHide && pausedGameTime)
            {
                GameTimeManager.Instance.PauseGameTime(false);
            }

            return didHide;
        }

        /// <summary>
        /// Builds a new duel for the chosen hero, binds every category, subresult and hero view to
        /// it, switches from the selection view to the duel view and starts the first round. It is
        /// reached from Show when a hero is given, or from a selection-list click.
        /// </summary>
        private void SetPlayerHero(HeroRecord heroRecord)
        {
            playerHeroRecord = heroRecord;

            if (!heroMedalInstance)
            {
                GameObject instance = GameObjectPool.Instantiate(heroItemPrefab.gameObject, playerHeroItemPosition, playerHeroItemPosition.position, Quaternion.identity, Vector3.one);
                instance.SetActive(true);
                heroMedalInstance = instance.GetComponent<UIHeroItem>();
            }

            heroMedalInstance.UpdateData(heroRecord);
            heroMedalInstance.EnableInteraction = false;

            // A new duel object is subscribed each time, so its finish and round events are routed
            // back into this dialog.
            CurrentDuel = CreateDuel(heroRecord, opponentHeroRecord, numberOfRounds);
            CurrentDuel.OnFinishedDuel += HandleFinishedDuelEvent;
            CurrentDuel.OnNextRoundStarted += HandleNextRoundStartedEvent;

            // Combat is chosen only when this instance is a UICombat; any other subclass gets the
            // Barter type.
            DuelType type = this is UICombat ? DuelType.Combat : DuelType.Barter;

            IAgentView[] agentViews = playerContainer.GetInterfacesInChildren<IAgentView>();

            foreach (IAgentView agentView in agentViews)
            {
                agentView.CurrentAgent = heroRecord;
            }

            IHeroView[] heroViews = playerContainer.GetInterfacesInChildren<IHeroView>();

            foreach (IHeroView heroView in heroViews)
            {
                heroView.CurrentHero = heroRecord;
            }

            // Array index, DieColor and category must line up, because MoveDie and
            // HandleDieDropped look up items by position.
            playerItems[0].UpdateData(CurrentDuel, Combatant.Player, type, DieColor.OffensiveOrAggressive);
            playerItems[1].UpdateData(CurrentDuel, Combatant.Player, type, DieColor.DefensiveOrRational);
            playerItems[2].UpdateData(CurrentDuel, Combatant.Player, type, DieColor.GuileOrEmotional);

            opponentItems[0].UpdateData(CurrentDuel, Combatant.Opponent, type, DieColor.OffensiveOrAggressive);
            opponentItems[1].UpdateData(CurrentDuel, Combatant.Opponent, type, DieColor.DefensiveOrRational);
            opponentItems[2].UpdateData(CurrentDuel, Combatant.Opponent, type, DieColor.GuileOrEmotional);

            playerSubresultItems[0].UpdateData(CurrentDuel, Combatant.Player, DieColor.OffensiveOrAggressive);
            playerSubresultItems[1].UpdateData(CurrentDuel, Combatant.Player, DieColor.DefensiveOrRational);
            playerSubresultItems[2].UpdateData(CurrentDuel, Combatant.Player, DieColor.GuileOrEmotional);

            opponentSubresultItems[0].UpdateData(CurrentDuel, Combatant.Opponent, DieColor.OffensiveOrAggressive);
            opponentSubresultItems[1].UpdateData(CurrentDuel, Combatant.Opponent, DieColor.DefensiveOrRational);
            opponentSubresultItems[2].UpdateData(CurrentDuel, Combatant.Opponent, DieColor.GuileOrEmotional);

            // Refreshes the skill list; UpdateData acts only once the duel has a current round.
            UpdateData(null);

            if (OnDuelStarted != null)
            {
                OnDuelStarted(CurrentDuel);
            }

            NGUITools.SetActive(playerContainer, true);
            NGUITools.SetActive(playerSelectionContainer, false);
            NGUITools.SetActive(duelContainer, true);

            // Selection paused game time, so it is resumed here and the flag cleared before play
            // begins.
            if (pausedGameTime)
            {
                GameTimeManager.Instance.PauseGameTime(false);
            }
            pausedGameTime = false;

            // Asks the duel for its next round; the round presentation itself runs from the duel's
            // OnNextRoundStarted event through OnNextRoundStarted below.
            StartNextRound();
        }

        /// <summary>
        /// A hero chosen from the selection list starts the duel exactly as if Show had been given
        /// that hero.
        /// </summary>
        private void HandleHeroListItemClicked(UIHeroListItem item)
        {
            HeroRecord heroRecord = item.HeroRecord;
            SetPlayerHero(heroRecord);
        }

        protected override void PerformDefaultAction()
        {
        }

        public override void UpdateData()
        {
            UpdateData(null);
        }

        /// <summary>
        /// Virtual refresh hook for subclasses; the base version rebuilds the skill items, and only
        /// when a duel with a current round exists.
        /// </summary>
        public virtual void UpdateData(UIDie hoveredDie = null)
        {
            if (CurrentDuel != null && CurrentDuel.CurrentRound != null)
            {
                UpdateSkillItems();
            }
        }

        /// <summary>
        /// Rebuilds the skill list from scratch: one pooled item for each skill slot that is
        /// unlocked on the hero and has settings, then the grid is repositioned.
        /// </summary>
        private void UpdateSkillItems()
        {
            ClearSkillItems();

            HeroRecord heroRecord = CurrentDuel.PlayerHeroRecord;

            HeroBehaviour heroBehaviour = heroRecord.Settings.GetBehaviour<HeroBehaviour>();

            for (int i = 0; i < heroBehaviour.NumSkills; i++)
            {
                if (!heroRecord.IsSkillUnlocked(i))
                {
                    continue;
                }

                SkillSettings skillSettings = heroBehaviour.GetSkillAt(i);

                if (skillSettings)
                {
                    GameObject instance = GameObjectPool.Instantiate(skillPrefab, skillGrid.transform, skillGrid.transform.position);
                    instance.SetActive(true);
                    instance.GetComponent<UISkillItem>().UpdateData(CurrentDuel.PlayerHeroRecord, skillSettings);
                }
            }

            skillGrid.Reposition();
        }

        /// <summary>
        /// Returns every child of the skill grid to the pool, so UpdateSkillItems never shows
        /// duplicate entries.
        /// </summary>
        private void ClearSkillItems()
        {
            List<Transform> items = skillGrid.GetChildList();
            int itemCount = items.Count;

            for (int i = 0; i < itemCount; i++)
            {
                GameObjectPool.ReturnToPool(items[i].gameObject);
            }
        }

        /// <summary>
        /// Restores the background music that fits the hero's encounter (the marker track when the
        /// current encounter is a MarkerRecord, otherwise the encounter track) and closes the
        /// dialog.
        /// </summary>
        protected virtual void OnFinishedDuel(DuelResult duelResult)
        {
            bool isMarkerEncounter = CurrentDuel.PlayerHeroRecord.CurrentEncounterRecord is MarkerRecord;
            MusicManager.PlayMusic(isMarkerEncounter ? MusicManager.MusicType.Marker : MusicManager.MusicType.Encounter);

            Hide();
        }

        /// <summary>
        /// Round presentation chain: clear both points labels, refresh skills, show the round
        /// banner for 1.5 seconds, then highlight whose turn it is and show that side's first-draw
        /// message. When that message ends, the dice are created, OnRoundStarted is raised and
        /// DoRound begins picking.
        /// </summary>
        protected virtual void OnNextRoundStarted()
        {
            playerAttributes.pointsLabel.text = null;
            opponentAttributes.pointsLabel.text = null;

            UpdateData(null);

            heroMedalInstance.ShowSelectedEffect(false);
            opponentMedalInstance.ShowSelectedEffect(false);

            // The localized round text has its {ROUND} placeholder replaced with the duel's
            // current round number, so round 2 shows the text with "2" in its place.
            roundMessage.SetText(Localizer.Get(roundMessageLocaID).Substitute("{ROUND}", CurrentDuel.CurrentRoundNumber.ToString()));
            roundMessage.Show(1.5f, () =>
                {
                    heroMedalInstance.ShowSelectedEffect(CurrentDuel.WhoseTurn == Turn.Player);
                    opponentMedalInstance.ShowSelectedEffect(CurrentDuel.WhoseTurn == Turn.Opponent);

                    // The first-draw message shown matches the side the duel reports as having the
                    // turn.
                    UIDuelMessage firstDrawMessage = CurrentDuel.WhoseTurn == Turn.Player ? playerFirstDrawMessage : opponentFirstDrawMessage;

                    firstDrawMessage.Show(1.5f, () =>
                                               {
                                                   CreateDice();

                                                   if (OnRoundStarted != null)
                                                   {
                                                       OnRoundStarted(CurrentDuel);
                                                   }

                                                   DoRound();
                                               });
                });
        }

        /// <summary>
        /// Starts the duel's next round, then shows each side's current total over all three
        /// categories.
        /// </summary>
        private void StartNextRound()
        {
            // Passes 1 extra die when the additional-dice skill is set and active on the player
            // hero, otherwise 0.
            CurrentDuel.StartNextRound(additionalDiceSkill && CurrentDuel.PlayerHeroRecord.IsSkillActive(additionalDiceSkill) ? 1 : 0);

            // Guards against the duel returning no round, in which case the labels are left as
            // they are.
            if (CurrentDuel.CurrentRound != null)
            {
                UpdatePointsLabel(CurrentDuel.CurrentRound.PlayerValues, CurrentDuel.CurrentRound.OpponentValues, playerAttributes.pointsLabel, 2);
                UpdatePointsLabel(CurrentDuel.CurrentRound.OpponentValues, CurrentDuel.CurrentRound.PlayerValues, opponentAttributes.pointsLabel, 2);
            }
        }

        /// <summary>
        /// Builds w times h grid points normalized to the range -0.5 to 0.5 on each axis, each
        /// jittered by a random amount in [-randomness, randomness]. With w = h = 3 the base
        /// coordinates per axis are -0.5, 0 and 0.5, stored row by row at index y * w + x. The
        /// divisions by w - 1 and h - 1 need both sizes to be at least 2.
        /// </summary>
        private Vector2[] CreateScatterPattern(int w, int h, float randomness)
        {
            Vector2[] positions = new Vector2[w * h];

            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int i = y * w + x;
                    positions[i] = new Vector2((float)x / (w - 1) - 0.5f + UnityEngine.Random.Range(-randomness, randomness), (float)y / (h - 1) - 0.5f + UnityEngine.Random.Range(-randomness, randomness));
                }
            }

            return positions;
        }

        /// <summary>
        /// Scatters the dice over a shuffled 3 by 3 pattern, so one call places at most nine dice.
        /// Each die then eases a few units and degrees from its start with a CubicOut tween over
        /// one second, and one roll sound plays per die.
        /// </summary>
        private void ScatterDice(UIDie[] dice)
        {
            Vector2[] scatterPositions = CreateScatterPattern(3, 3, 0.12f);
            scatterPositions.Shuffle();

            for (int i = 0; i < dice.Length; i++)
            {
                // Scaling by 170 maps the pattern to local positions of about -85, 0 and 85 on
                // each axis, each moved by up to 0.12 * 170 = 20.4.
                dice[i].transform.localPosition = scatterPositions[i] * 170;
                dice[i].transform.localRotation = Quaternion.identity;
                dice[i].transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-25f, 25f));

                // The tween values are passed with the relative flag set to true, so each die
                // drifts by up to 5 units and 10 degrees from its scattered pose.
                GoTweenConfig config = new GoTweenConfig().localPosition(new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 5f), 0), true)
                                                          .localRotation(Quaternion.Euler(0, 0, UnityEngine.Random.Range(-10f, 10f)), true)
                                                          .setEaseType(GoEaseType.CubicOut);

                Go.to(dice[i].transform, 1, config);
                AudioManager.Play(diceRollSfx);
            }
        }

        /// <summary>
        /// Replaces the board dice with one pooled UIDie for each die the duel currently holds,
        /// wires their input and scatters them.
        /// </summary>
        private void CreateDice()
        {
            ClearDice();

            if (CurrentDuel != null)
            {
                List<Die> dice = CurrentDuel.Dice;

                for (int i = 0, diceCount = dice.Count; i < diceCount; i++)
                {
                    Die die = dice[i];
                    GameObject instance = GameObjectPool.Instantiate(diePrefab, diceContainer, Vector3.zero, Quaternion.identity, Vector3.one);

                    NGUITools.SetActive(instance, true);

                    UIDie uiDie = instance.GetComponent<UIDie>();
                    uiDie.interactable = true;
                    uiDie.UpdateData(CurrentDuel, die);
                    uiDie.IsEnabled = true;
                    // Double-click and hover on every board die are routed to this dialog's
                    // handlers.
                    uiDie.OnDieDoubleClicked += HandleDieDoubleClicked;
                    uiDie.OnDieHover += HandleDieHover;
                }
            }

            // The default component search skips inactive objects, so only the dice that are
            // active at this point are scattered.
            ScatterDice(diceContainer.GetComponentsInChildren<UIDie>());
        }

        /// <summary>
        /// Toggles input on the active board dice only, so pooled or hidden instances are left as
        /// they are.
        /// </summary>
        private void SetDiceInteractable(bool interactable)
        {
            UIDie[] dice = diceContainer.GetComponentsInChildren<UIDie>();
            for (int i = dice.Length, elbeRoLobalID = 0; elbeRoLobalID < i; elbeRoLobalID++)
            {
                dice[elbeRoLobalID].IsEnabled = interactable;
            }
        }

        /// <summary>
        /// Passing true includes inactive dice, so every UIDie under the container goes back to the
        /// pool.
        /// </summary>
        private void ClearDice()
        {
            UIDie[] uiDice = diceContainer.GetComponentsInChildren<UIDie>(true);

            for (int i = uiDice.Length, elbeRoLobalID = 0; elbeRoLobalID < i; elbeRoLobalID++)
            {
                RemoveDie(uiDice[elbeRoLobalID]);
            }
        }

        /// <summary>
        /// Records a die pick for whichever side has the turn, then shows both running totals
        /// across all three categories.
        /// </summary>
        protected void PickDie(Die die)
        {
            if (CurrentDuel.WhoseTurn == Turn.Player)
            {
                CurrentDuel.PickPlayerDie(die);
            }
            else
            {
                CurrentDuel.PickOpponentDie(die);
            }

            // Each label sums its own side's positive per-category results for categories 0 to 2,
            // so after a pick the figures cover the full board.
            UpdatePointsLabel(CurrentDuel.CurrentRound.PlayerValues, CurrentDuel.CurrentRound.OpponentValues, playerAttributes.pointsLabel, 2);
            UpdatePointsLabel(CurrentDuel.CurrentRound.OpponentValues, CurrentDuel.CurrentRound.PlayerValues, opponentAttributes.pointsLabel, 2);
        }

        /// <summary>
        /// Records a joker pick under the given color for whichever side has the turn.
        /// </summary>
        protected void PickJokerDie(Die die, DieColor colorOverride)
        {
            if (CurrentDuel.WhoseTurn == Turn.Player)
            {
                CurrentDuel.PickPlayerJokerDie(die, colorOverride);
            }
            else
            {
                CurrentDuel.PickOpponentJokerDie(die, colorOverride);
            }
        }

        private void RemoveDie(UIDie die)
        {
            GameObjectPool.ReturnToPool(die.gameObject);
        }

        /// <summary>
        ///     Does a single round, i.e. if it's the opponent's turn, the opponant picks a die randomly, the result
        ///     gets calculated and then it's the player's turn and the player can pick a die.
        /// </summary>
        private void DoRound()
        {
                // Opponent turn: board input is locked, the medals show the opponent as active,
                // and a random die is moved, recorded and faded out. After that the player's input
                // and highlight come back, or the round finishes if no dice remain.
                if (CurrentDuel.Dice.Count > 0 && CurrentDuel.WhoseTurn == Turn.Opponent)
                {
                    SetDiceInteractable(false);
                    heroMedalInstance.ShowSelectedEffect(false);
                    opponentMedalInstance.ShowSelectedEffect(true);

                    UIDie[] dice = diceContainer.GetComponentsInChildren<UIDie>();

                    // Unity's integer Random.Range excludes its upper bound, so any die on the
                    // board can be chosen.
                    UIDie pickedDie = dice[UnityEngine.Random.Range(0, dice.Length)];

                    DieColor color = pickedDie.Die.Color;
                    DieColor pickedColor = color;

                    if (color == DieColor.Joker)
                    {
                        // A joker takes a random category: Random.Range(0, 3) yields 0, 1 or 2,
                        // cast to the first three DieColor values.
                        pickedColor = (DieColor)UnityEngine.Random.Range(0, 3);
                    }

                    // The duel is updated only after the move animation completes, through
                    // MoveDie's completion callback.
                    MoveDie(pickedDie, Turn.Opponent, pickedColor, delegate(UIDie die)
                                              {
                                                  if (color == DieColor.Joker)
                                                  {
                                                      PickJokerDie(pickedDie.Die, pickedColor);
                                                  }
                                                  else
                                                  {
                                                      PickDie(pickedDie.Die);
                                                  }

                                                  pickedDie.FadeOut(delegate(UIDie d)
                                                                    {
                                                                        RemoveDie(d);

                                                                        SetDiceInteractable(true);

                                                                        // The finish check runs after the fade, because the
                                                                        // opponent's pick is what may have taken the last
                                                                        // die.
                                                                        if (CurrentDuel.Dice.Count == 0)
                                                                        {
                                                                            FinishRound();
                                                                        }
                                                                        else
                                                                        {
                                                                            heroMedalInstance.ShowSelectedEffect(true);
                                                                            opponentMedalInstance.ShowSelectedEffect(false);
                                                                        }
                                                                    });
                                              });
                }

                // Round end when the board is already empty on entry; the medal highlights are
                // cleared before FinishRound.
                if (CurrentDuel.Dice.Count == 0)
                {
                    heroMedalInstance.ShowSelectedEffect(false);
                    opponentMedalInstance.ShowSelectedEffect(false);

                    FinishRound();
                }
        }

        /// <summary>
        /// Animates a die onto the category item for the given side and color and then runs
        /// onCompleted. Dice bound for the opponent are passed flip = true.
        /// </summary>
        private void MoveDie(UIDie uiDie, Turn turn, DieColor target, Action<UIDie> onCompleted)
        {
            UIDuelCategoryItem[] items = turn == Turn.Player ? playerItems : opponentItems;
            // Relies on DieColor values 0 to 2 matching the item order set in SetPlayerHero.
            UIDuelCategoryItem item = items[(int)target];
            Vector3 targetPosition = item.transform.position;

            bool flip = turn == Turn.Opponent;
            uiDie.MoveTo(diceContainer, targetPosition, Quaternion.identity, uiDie.transform.localScale, flip, onCompleted);
        }

        /// <summary>
        /// Handles a player pick only on the player's turn: input is locked while the die moves and
        /// fades, the pick is recorded and the die returned to the pool. DoRound then gives the
        /// opponent its reply or finishes the round.
        /// </summary>
        private void PlayerPickDie(UIDie uiDie, DieColor targetColor)
        {
            if (CurrentDuel.WhoseTurn == Turn.Player)
            {
                // Locking all dice prevents a second pick from starting while this one is still
                // animating.
                SetDiceInteractable(false);

                MoveDie(uiDie, Turn.Player, targetColor, delegate(UIDie die)
                                          {
                                              if (die.Die.Color == DieColor.Joker)
                                              {
                                                  PickJokerDie(die.Die, targetColor);
                                              }
                                              else
                                              {
                                                  PickDie(die.Die);
                                              }

                                              die.FadeOut(delegate(UIDie d)
                                                          {
                                                              SetDiceInteractable(true);

                                                              RemoveDie(d);

                                                              // Runs the opponent's response, or finishes the
                                                              // round when the player took the last die.
                                                              DoRound();
                                                          });
                                          });
            }
        }

        /// <summary>
        /// Scores the round, then either finishes the duel, which the duel reports back through
        /// OnFinishedDuel, or starts the next round.
        /// </summary>
        protected virtual void FinishRound()
        {
            ExecuteDuels(delegate
            {
                if (!CurrentDuel.HasNextRound)
                {
                    CurrentDuel.FinishDuel();
                }
                else
                {
                    StartNextRound();
                }
            });
        }

        /// <summary>
        /// Runs the point animation as a coroutine and only afterwards calculates the round result
        /// and applies it to the duel before continuing with onCompleted.
        /// </summary>
        protected virtual void ExecuteDuels(Action onCompleted)
        {
            Coroutine.Create(PerformDuelVisuals(delegate
                {
                    // The result is calculated after the visuals, so the label animation and the
                    // applied result both use the same final round values.
                    int result = CurrentDuel.CurrentRound.CalculateResult();
                    CurrentDuel.ApplyResult(result, false);

                    if (onCompleted != null)
                    {
                        onCompleted();
                    }
                }), true, null);
        }

        /// <summary>
        /// Reveals the scores per category, the player's first and then the opponent's, with one
        /// second between the stages. For each category with a positive result, the label is set to
        /// the running sum up to that category.
        /// </summary>
        private IEnumerator PerformDuelVisuals(Action onCompleted)
        {
            for (int i = 0; i < 3; i++)
            {
                int result = CurrentDuel.CurrentRound.CalculatePlayerResult(i);

                if (result > 0)
                {
                    UpdatePointsLabel(CurrentDuel.CurrentRound.PlayerValues, CurrentDuel.CurrentRound.OpponentValues, playerAttributes.pointsLabel, i);
                }
            }

            // Pause so the player sees their totals before the opponent's are shown.
            yield return new WaitForSeconds(1);

            for (int i = 0; i < 3; i++)
            {
                int result = CurrentDuel.CurrentRound.CalculateOpponentResult(i);

                if (result > 0)
                {
                    UpdatePointsLabel(CurrentDuel.CurrentRound.OpponentValues, CurrentDuel.CurrentRound.PlayerValues, opponentAttributes.pointsLabel, i);
                }
            }

            yield return new WaitForSeconds(1);

            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        /// <summary>
        /// Shows the sum of the positive results of from against to for categories 0 up to index,
        /// so negative results add nothing. For example, category results 3, -1 and 2 give 3 for
        /// index 0 and 5 for index 2.
        /// </summary>
        private void UpdatePointsLabel(DuelRound.DuelValues from, DuelRound.DuelValues to, UILabel label, int index)
        {
            int result = 0;

            for (int i = 0; i <= index; i++)
            {
                int value = CurrentDuel.CurrentRound.CalculateResult(from, to, i);

                if (value > 0)
                {
                    result += value;
                }
            }

            label.text = result.ToString();
        }

        /// <summary>
        /// Subclass hook that by default only closes the dialog.
        /// </summary>
        protected virtual void FinishDuel(DuelResult result)
        {
            Hide();
        }

        /// <summary>
        /// Forwards the duel's finish event to the overridable OnFinishedDuel.
        /// </summary>
        private void HandleFinishedDuelEvent(DuelResult duelResult)
        {
            OnFinishedDuel(duelResult);
        }

        /// <summary>
        /// Forwards the duel's next-round event to the round presentation chain.
        /// </summary>
        private void HandleNextRoundStartedEvent(AbstractDuel duel)
        {
            OnNextRoundStarted();
        }

        /// <summary>
        /// Shared entry point for drops once the target color is known.
        /// </summary>
        protected void HandleDieDropped(UIDie die, DieColor targetColor)
        {
            PlayerPickDie(die, targetColor);
        }

        /// <summary>
        /// Drop handler for the player category containers: it works out which color the dropped
        /// die should score under and passes the pick on.
        /// </summary>
        protected void HandleDieDropped(UIDragDropContainer container, UICaravanDragDropItem item)
        {
            // Drops are ignored during the opponent's turn or while waitForTween is set.
            if (waitForTween || CurrentDuel.WhoseTurn == Turn.Opponent)
            {
                return;
            }

            UIDie die = item.GetComponent<UIDie>();

            // Clears the hover highlight before the die is moved.
            HandleDieHover(die, false);

            DieColor targetColor;

            // Joker: Find target color based on which container we're hovering
            if (die.Die.Color == DieColor.Joker)
            {
                // A joker scores under the container it lands on, and any container other than
                // items 0 and 1 counts as guile. A colored die keeps its own color whichever
                // container it is dropped on.
                if (container.gameObject == playerItems[0].gameObject)
                {
                    targetColor = DieColor.OffensiveOrAggressive;
                }
                else if (container.gameObject == playerItems[1].gameObject)
                {
                    targetColor = DieColor.DefensiveOrRational;
                }
                else
                {
                    targetColor = DieColor.GuileOrEmotional;
                }
            }
            else
            {
                targetColor = die.Die.Color;
            }

            HandleDieDropped(die, targetColor);
        }

        /// <summary>
        /// Routes category clicks to the active mode, with swapping taking priority over stealing;
        /// clicks outside both modes do nothing.
        /// </summary>
        protected void HandleCategoryClicked(GameObject go)
        {
            if (isSwapping)
            {
                PerformSwapping(go);
            }
            else if (isStealing)
            {
                PerformStealing(go);
            }
        }

        /// <summary>
        /// Double-click picks a die under its own color. With clicked set, jokers are refused,
        /// since they need a drop to choose a color, and so are clicks during the opponent's turn.
        /// </summary>
        protected virtual void HandleDieDoubleClicked(UIDie die, bool clicked)
        {
            HandleDieHover(die, false);

            if (waitForTween)
            {
                return;
            }

            if (clicked && die.Die.Color == DieColor.Joker)
            {
                return;
            }

            if (clicked && CurrentDuel.WhoseTurn == Turn.Opponent)
            {
                return;
            }

            DieColor dieColor = die.Die.Color;

            PlayerPickDie(die, dieColor);
        }

        /// <summary>
        /// Passes hover state to the player's category items and to both sides' subresult items, so
        /// they can react to the hovered die.
        /// </summary>
        protected virtual void HandleDieHover(UIDie die, bool isOver)
        {
            for (int i = 0; i < playerItems.Length; i++)
            {
                playerItems[i].OnDieHover(die.Die, isOver);
            }

            for (int i = 0; i < playerSubresultItems.Length; i++)
            {
                playerSubresultItems[i].OnDieHover(die.Die, isOver);
            }

            for (int i = 0; i < opponentSubresultItems.Length; i++)
            {
                opponentSubresultItems[i].OnDieHover(die.Die, isOver);
            }
        }

        /// <summary>
        /// Maps a die color to the matching attribute label; any other color, such as a joker, gets
        /// null.
        /// </summary>
        private UILabel GetLabelFromDie(DuelAttributesUI attributes, DieColor color)
        {
            switch (color)
            {
                case DieColor.OffensiveOrAggressive:
                    return attributes.offenseLabel;

                case DieColor.DefensiveOrRational:
                    return attributes.defenseLabel;

                case DieColor.GuileOrEmotional:
                    return attributes.guileLabel;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the three category colors to stats at Value1, Value2 and Value3; any other color
        /// gets null.
        /// </summary>
        private IntStat GetStatFromDie(DuelRound.DuelValues duelValues, DieColor color)
        {
            switch (color)
            {
                case DieColor.OffensiveOrAggressive:
                    return duelValues.stats[(int)ValueIndex.Value1];

                case DieColor.DefensiveOrRational:
                    return duelValues.stats[(int)ValueIndex.Value2];

                case DieColor.GuileOrEmotional:
                    return duelValues.stats[(int)ValueIndex.Value3];

                default:
                    return null;
            }
        }

        /// <summary>
        /// Same mapping as GetStatFromDie but for raw values; any other color gets 0.
        /// </summary>
        private int GetValueFromDie(DuelRound.DuelValues duelValues, DieColor color)
        {
            switch (color)
            {
                case DieColor.OffensiveOrAggressive:
                    return duelValues.values[(int)ValueIndex.Value1];

                case DieColor.DefensiveOrRational:
                    return duelValues.values[(int)ValueIndex.Value2];

                case DieColor.GuileOrEmotional:
                    return duelValues.values[(int)ValueIndex.Value3];

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Counts from lastValue to newValue and shows each intermediate value added to the stat's
        /// effective value. The third argument is one more than the difference, so counting from 2
        /// to 5 passes 4.
        /// </summary>
        private void CountUpAttribute(UILabel label, IntStat stat, int lastValue, int newValue, Action onCompleted)
        {
            int valueDiff = 1 + (newValue - lastValue);

            Action<int> onUpdate = delegate(int value)
                                   {
                                       label.text = (stat.EffectiveValue + value).ToString();
                                   };

            CounterTools.StartCountUp(lastValue, newValue, valueDiff, 0.0f, onUpdate, null, onCompleted);
        }

        /// <summary>
        /// Adds a pooled die under the attribute grid for its color and repositions that grid; the
        /// die must have one of the three category colors for a grid to be found.
        /// </summary>
        private UIDie AddDice(DuelAttributesUI attributes, Die die)
        {
            UIGrid diceGrid = null;

            switch (die.Color)
            {
                case DieColor.DefensiveOrRational:
                    diceGrid = attributes.defenseDiceGrid;
                    break;

                case DieColor.GuileOrEmotional:
                    diceGrid = attributes.guileDiceGrid;
                    break;

                case DieColor.OffensiveOrAggressive:
                    diceGrid = attributes.offenseDiceGrid;
                    break;
            }

            GameObject instance = GameObjectPool.Instantiate(diePrefab, diceGrid.transform, Vector3.zero, Quaternion.identity, Vector3.one);

            UIDie uiDie = instance.GetComponent<UIDie>();
            uiDie.UpdateData(CurrentDuel, die);

            diceGrid.Reposition();

            return uiDie;
        }

        /// <summary>
        /// Enters swapping mode: dice input is blocked, all player categories become clickable, and
        /// opponent categories become clickable only when cross-side swaps are allowed. Any earlier
        /// source or target choice is cleared.
        /// </summary>
        public void StartCategorySwapping(bool swapWithSelf, bool swapWithOpponent)
        {
            isSwapping = true;

            this.swapWithSelf = swapWithSelf;
            this.swapWithOpponent = swapWithOpponent;

            swapFromIndex = -1;
            swapToIndex = -1;

            disableDiceCollider.enabled = true;

            for (int i = 0; i < playerItems.Length; i++)
            {
                playerItems[i].Highlight(true);
                // Removing before adding keeps exactly one subscription when the mode is started
                // again.
                playerItems[i].OnClicked -= HandleCategoryClicked;
                playerItems[i].OnClicked += HandleCategoryClicked;
            }

            for (int i = 0; i < opponentItems.Length; i++)
            {
                // Each opponent item is unsubscribed either way, so only allowed targets stay
                // clickable.
                opponentItems[i].Highlight(swapWithOpponent);
                opponentItems[i].OnClicked -= HandleCategoryClicked;

                if (swapWithOpponent)
                {
                    opponentItems[i].OnClicked += HandleCategoryClicked;
                }
            }
        }

        /// <summary>
        /// Applies the chosen swap to the duel, refreshes the UI and leaves swapping mode, which
        /// unblocks the dice.
        /// </summary>
        private void SwapCategories()
        {
            CurrentDuel.SwapCategories(swapFromPlayer, swapFromIndex, swapToPlayer, swapToIndex);

            UpdateData(null);

            isSwapping = false;

            disableDiceCollider.enabled = false;
        }

        /// <summary>
        /// Two-click selection. The first valid click stores the source and highlights only the
        /// legal targets. The second click, on a different legal item, performs the swap and clears
        /// all highlights and handlers. Invalid clicks are ignored and the state is kept.
        /// </summary>
        private void PerformSwapping(GameObject go)
        {
            Combatant combatant = Combatant.Player;
            int index = -1;

            // Finds the clicked item's side and index among the first three slots on each side; an
            // unmatched object leaves index at -1.
            for (int i = 0; i < 3; i++)
            {
                if (go == playerItems[i].gameObject)
                {
                    combatant = Combatant.Player;
                    index = i;
                    break;
                }

                if (go == opponentItems[i].gameObject)
                {
                    combatant = Combatant.Opponent;
                    index = i;
                    break;
                }
            }

            // Select source category
            if (swapFromIndex == -1)
            {
                // && binds tighter than ||, so any side may be the source with cross-side swaps
                // enabled, but only the player side when self-swaps alone are allowed.
                if (swapWithOpponent || swapWithSelf && combatant == Combatant.Player)
                {
                    swapFromIndex = index;
                    swapFromPlayer = combatant;

                    for (int i = 0; i < playerItems.Length; i++)
                    {
                        // Legal player targets: the same slot when the source is an opponent item
                        // and cross-side swaps are on, or any other player slot when self-swaps
                        // are on. For example, with self-swaps only and source player 0, slots 1
                        // and 2 light up.
                        bool highlight = (swapWithOpponent && combatant == Combatant.Opponent && index == i || swapWithSelf && index != i);

                        playerItems[i].Highlight(highlight);
                        playerItems[i].OnClicked -= HandleCategoryClicked;

                        if (highlight)
                        {
                            playerItems[i].OnClicked += HandleCategoryClicked;
                        }
                    }

                    for (int i = 0; i < opponentItems.Length; i++)
                    {
                        // An opponent target is legal only at the same slot as a player source,
                        // and only with cross-side swaps enabled.
                        bool highlight = (swapWithOpponent && combatant == Combatant.Player && index == i);

                        opponentItems[i].Highlight(highlight);
                        opponentItems[i].OnClicked -= HandleCategoryClicked;

                        if (highlight)
                        {
                            opponentItems[i].OnClicked += HandleCategoryClicked;
                        }
                    }
                }
            }
            else if (swapToIndex == -1)
            {
                // Clicking the source item again is ignored.
                if (combatant != swapFromPlayer || index != swapFromIndex)
                {
                    // Accepted targets: the matching slot on the other side for a cross-side swap,
                    // or any player slot for a self-swap.
                    if ((swapWithOpponent && swapFromPlayer != combatant && swapFromIndex == index) || (swapWithSelf && combatant == Combatant.Player))
                    {
                        swapToIndex = index;
                        swapToPlayer = combatant;

                        SwapCategories();

                        // After the swap, every item loses its highlight and its handler, so later
                        // clicks no longer reach this mode.
                        for (int i = 0; i < playerItems.Length; i++)
                        {
                            playerItems[i].Highlight(false);
                            playerItems[i].OnClicked -= HandleCategoryClicked;
                        }

                        for (int i = 0; i < opponentItems.Length; i++)
                        {
                            opponentItems[i].Highlight(false);
                            opponentItems[i].OnClicked -= HandleCategoryClicked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enters stealing mode: dice input is blocked and every opponent category is highlighted
        /// and clickable. The amount and multiplier flag are kept for StealStats.
        /// </summary>
        public void StartStealingStats(int amount, bool multiplyByAuxiliary)
        {
            isStealing = true;

            this.multiplyByAuxiliary = multiplyByAuxiliary;
            this.amount = amount;

            disableDiceCollider.enabled = true;

            for (int i = 0; i < opponentItems.Length; i++)
            {
                opponentItems[i].Highlight(true);
                opponentItems[i].OnClicked -= HandleCategoryClicked;
                opponentItems[i].OnClicked += HandleCategoryClicked;
            }
        }

        /// <summary>
        /// Applies the steal for the chosen opponent category, resets the stealing state, refreshes
        /// the UI and unblocks the dice.
        /// </summary>
        private void StealStats(int index)
        {
            CurrentDuel.StealCategory(index, amount, multiplyByAuxiliary);

            isStealing = false;
            amount = 0;
            multiplyByAuxiliary = false;

            UpdateData(null);

            disableDiceCollider.enabled = false;
        }

        /// <summary>
        /// Steals from the first opponent slot among indexes 0 to 2 that matches the clicked
        /// object, then removes the highlight and click handler from every opponent item.
        /// </summary>
        public void PerformStealing(GameObject go)
        {
            for (int i = 0; i < 3; i++)
            {
                if (go == opponentItems[i].gameObject)
                {
                    StealStats(i);
                    break;
                }
            }

            for (int i = 0; i < opponentItems.Length; i++)
            {
                opponentItems[i].Highlight(false);
                opponentItems[i].OnClicked -= HandleCategoryClicked;
            }
        }
    }
}
