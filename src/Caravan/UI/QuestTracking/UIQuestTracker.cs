/*
 * Shows a collapsible panel listing the local player's tracked active quests, each as a
 * UIQuestTrackItem with its running sub quests. While enabled it listens to quest and player
 * events. Each of those events, as well as enabling and localization, rebuilds the whole list from
 * the player's record. A button toggles the panel; the hidden state is stored in player prefs,
 * applied without animation in Awake and tweened on each toggle. A placeholder object is shown
 * when no quest qualifies.
 */
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Extensions;
using elbeRo.UI.Transition;
using UnityEngine;

namespace Caravan.UI.QuestTracking
{
    [AddComponentMenu("Caravan/UI/QuestTracking/QuestTracker")]
    public class UIQuestTracker : CachedMonoBehaviour
    {
        [SerializeField]
        [VerifyNotNull]
        private GameObject itemPrefab;
        [VerifyNotNull]
        [SerializeField]
        private UITable table;
        [SerializeField]
        [VerifyNotNull]
        private GameObject button;
        [SerializeField]
        [VerifyNotNull]
        private Transform tweenRoot;
        [VerifyNotNull]
        [SerializeField]
        private UIScrollView scrollView;
        [VerifyNotNull]
        [SerializeField]
        private GameObject emptyQuestList;

        private bool tweenedIn = true;
        private bool resetScrollView = true;

        /// <summary>
        /// Read and written straight through player prefs, so the collapsed state survives restarts
        /// and has no cached copy here.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return PlayerPrefsManager.GetBool("UI.State.QuestTracker.Hidden");
            }
            set
            {
                PlayerPrefsManager.SetBool("UI.State.QuestTracker.Hidden", value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            UIEventListener.Get(button).onClick = HandleButtonClickEvent;
            NGUITools.SetActive(itemPrefab, false);
            // Sets the transition to 1 when hidden and 0 when shown, so the saved state applies at
            // start without playing the toggle tween.
            tweenRoot.GetComponent<AbstractTransition>().GoTo(Hidden ? 1f : 0f);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EventSystem.Instance.AddListener<QuestStarted>(HandleQuestStartedEvent);
            EventSystem.Instance.AddListener<QuestFailed>(HandleQuestFailedEvent);
            EventSystem.Instance.AddListener<QuestSucceeded>(HandleQuestSucceededEvent);
            EventSystem.Instance.AddListener<QuestTrackChanged>(HandleQuestTrackChangedEvent);
            EventSystem.Instance.AddListener<SubQuestChanged>(HandleSubQuestChangedEvent);
            EventSystem.Instance.AddListener<PlayerInitializedEvent>(HandlePlayerInitializedEvent);
            // Rebuilds right away, since events sent while the tracker was disabled were not
            // received.
            UpdateData();
        }

        private void OnDisable()
        {
            EventSystem.Instance.RemoveListener<QuestStarted>(HandleQuestStartedEvent);
            EventSystem.Instance.RemoveListener<QuestFailed>(HandleQuestFailedEvent);
            EventSystem.Instance.RemoveListener<QuestSucceeded>(HandleQuestSucceededEvent);
            EventSystem.Instance.RemoveListener<QuestTrackChanged>(HandleQuestTrackChangedEvent);
            EventSystem.Instance.RemoveListener<SubQuestChanged>(HandleSubQuestChangedEvent);
            EventSystem.Instance.RemoveListener<PlayerInitializedEvent>(HandlePlayerInitializedEvent);
        }

        private void UpdateData()
        {
            UpdateQuestList();
        }


        private void Toggle()
        {
            // The stored flag is flipped first, then the tween follows its new value.
            Hidden = !Hidden;
            if (Hidden)
            {
                tweenRoot.GetComponent<AbstractTransition>().TweenOut();
            }
            else
            {
                tweenRoot.GetComponent<AbstractTransition>().TweenIn();
            }
        }

        private void UpdateQuestList()
        {
            // The list is always rebuilt from scratch rather than patched.
            table.ClearItems<UIQuestTrackItem>();
            scrollView.ResetPosition();
            bool emptyQuestListActive = true;
            // Before the player is initialized no quests are read, and the empty placeholder stays
            // on.
            if (LocalPlayer.Instance.IsInitialized)
            {
                var records = LocalPlayer.Instance.Record.GetQuests(QuestStateType.Active);
                for (int i = 0, n = records.Count; i < n; ++i)
                {
                    var quest = records[i];
                    // A quest needs TrackOnMap and at least one running sub quest with a quest
                    // log; UIQuestTrackItem applies the same filter, so every entry created here
                    // has at least one line.
                    if (quest.TrackOnMap)
                    {
                        var stateRecords = quest.FindSubQuestStateRecords(stateRecord =>
                        {
                            var state = quest.GetSubQuestState(stateRecord);
                            return state && state.HasQuestLog && stateRecord.status == SubQuestStateStatus.Running;
                        });
                        if (stateRecords.Count > 0)
                        {
                            var go = GameObjectPool.Instantiate(itemPrefab, table.transform);
                            NGUITools.SetActive(go, true);
                            var item = go.GetComponent<UIQuestTrackItem>();
                            item.UpdateData(quest);
                            // The item hands this callback to its inner table when it rebuilds;
                            // calling it marks the outer table for relayout.
                            item.onRepositon = () =>
                                    {
                                        table.repositionNow = true;
                                    };
                            emptyQuestListActive = false;
                        }
                    }
                }
            }

            // After the outer table lays out, the scroll view is reset so it fits the new content
            // height.
            table.onReposition = () =>
                {
                    scrollView.ResetPosition();
                    resetScrollView = false;
                };
            table.repositionNow = true;
            // The placeholder is shown only when no entry was created.
            NGUITools.SetActive(emptyQuestList, emptyQuestListActive);
        }
        private void HandleButtonClickEvent(GameObject go)
        {
            Toggle();
        }

        private void HandleQuestStartedEvent(QuestStarted @event)
        {
            UpdateData();
        }

        private void HandleQuestFailedEvent(QuestFailed @event)
        {
            UpdateData();
        }

        private void HandleQuestSucceededEvent(QuestSucceeded @event)
        {
            UpdateData();
        }

        private void HandleQuestTrackChangedEvent(QuestTrackChanged @event)
        {
            UpdateData();
        }

        private void HandleSubQuestChangedEvent(SubQuestChanged @event)
        {
            UpdateData();
        }

        private void HandlePlayerInitializedEvent(PlayerInitializedEvent @event)
        {
            UpdateData();
        }

        /// <summary>
        /// Rebuilds so that quest names and sub quest texts are fetched again in the new language.
        /// </summary>
        private void OnLocalize(Localizer localizer)
        {
            UpdateData();
        }

    }
}
