/*
 * Shows short localized notices for game events in a dialog overlay, and plays sounds for quest
 * progress and for deaths in the local player's caravan. Each event handler fills placeholders in
 * a localization key and passes the text to ShowMessage, which queues it. At most maxMessages
 * texts are on screen at once. Each pooled message item stays for a time that grows with its slot,
 * and its completion callback frees the slot, pulls the next queued text and hides the dialog once
 * nothing is showing. Listeners are added in OnInitialized and removed in OnShutdown, and a player
 * shutdown clears every queue and item.
 */
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.GameTime;
using Caravan.QuestSystem;
using Caravan.UI.Dialogs;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.GameMessages
{
    [AddComponentMenu("Caravan/UI/GameMessages/Game Message Overlay")]
    public class UIGameMessageOverlay : AbstractDialog<UIGameMessageOverlay>
    {
        /// <summary>
        /// Template for each message line; it is kept inactive and cloned from the object pool into
        /// the table.
        /// </summary>
        [SerializeField]
        [VerifyNotNull]
        private GameObject messagePrefab;
        /// <summary>
        /// Lays out the message items; it is asked to reposition whenever an item is added or
        /// finishes.
        /// </summary>
        [VerifyNotNull]
        [SerializeField]
        private UITable table;
        /// <summary>
        /// Played with quest starts and sub quest changes, but not with quest success or failure.
        /// </summary>
        [SerializeField]
        [VerifyNotNull]
        private AudioObject questProgress;

        [SerializeField]
        [Header("Sound Effects")]
        private AudioObject auxiliaryDiedSound;
        [SerializeField]
        private AudioObject heroDiedSound;

        /// <summary>
        /// Base time per message, multiplied by the item's slot number in ShowInternal.
        /// </summary>
        [SerializeField]
        [Clamp(0f, 10f)]
        private float displayTime = 3f;
        /// <summary>
        /// Cap on items shown at the same time; further texts wait in messageQueue.
        /// </summary>
        [SerializeField]
        private int maxMessages = 3;
        /// <summary>
        /// Texts waiting for a free slot, in arrival order.
        /// </summary>
        private Queue<string> messageQueue = new Queue<string>();
        /// <summary>
        /// Texts currently on screen. Only its count is used, to size the next item's duration and
        /// to decide when to hide, and each finished item removes the oldest entry.
        /// </summary>
        private Queue<string> activeMessages = new Queue<string>();


        protected override void OnAwake()
        {
            base.OnAwake();
            // Deactivates the template so it never shows itself; ShowInternal activates each
            // clone.
            NGUITools.SetActive(messagePrefab,false);
        }
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Every listener added here has a matching removal in OnShutdown; a handler added in
            // one place and not the other would keep firing after shutdown.
            EventSystem.Instance.AddListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
            EventSystem.Instance.AddListener<QuestStarted>(HandleQuestStartedEvent);
            EventSystem.Instance.AddListener<QuestFailed>(HandleQuestFailedEvent);
            EventSystem.Instance.AddListener<QuestSucceeded>(HandleQuestSucceededEvent);
            EventSystem.Instance.AddListener<SubQuestChanged>(HandleSubQuestChangedEvent);
            EventSystem.Instance.AddListener<Events.Agent.AgentDiedEvent>(HandleAgentDiedEvent);
            EventSystem.Instance.AddListener<Events.Agent.HeroSkillActivated>(HandleHeroSkillActivatedEvent);
            EventSystem.Instance.AddListener<Events.Agent.HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
            EventSystem.Instance.AddListener<Events.Game.GameLoadedEvent>(HandleGameLoadedEvent);
            EventSystem.Instance.AddListener<Events.Caravan.ItemAddedEvent>(HandleItemAddedEvent);
            EventSystem.Instance.AddListener<Events.Caravan.ItemRemovedEvent>(HandleItemRemovedEvent);
            EventSystem.Instance.AddListener<Events.Encounter.MarkerReputationChangedEvent>(HandleMarkerReputationChangedEvent);
        }

        protected override void OnShutdown()
        {
            EventSystem.Instance.RemoveListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
            EventSystem.Instance.RemoveListener<QuestStarted>(HandleQuestStartedEvent);
            EventSystem.Instance.RemoveListener<QuestFailed>(HandleQuestFailedEvent);
            EventSystem.Instance.RemoveListener<QuestSucceeded>(HandleQuestSucceededEvent);
            EventSystem.Instance.RemoveListener<SubQuestChanged>(HandleSubQuestChangedEvent);
            EventSystem.Instance.RemoveListener<Events.Agent.AgentDiedEvent>(HandleAgentDiedEvent);
            EventSystem.Instance.RemoveListener<Events.Agent.HeroSkillActivated>(HandleHeroSkillActivatedEvent);
            EventSystem.Instance.RemoveListener<Events.Agent.HeroSkillDeactivated>(HandleHeroSkillDeactivatedEvent);
            EventSystem.Instance.RemoveListener<Events.Game.GameLoadedEvent>(HandleGameLoadedEvent);
            EventSystem.Instance.RemoveListener<Events.Caravan.ItemAddedEvent>(HandleItemAddedEvent);
            EventSystem.Instance.RemoveListener<Events.Caravan.ItemRemovedEvent>(HandleItemRemovedEvent);
            EventSystem.Instance.RemoveListener<Events.Encounter.MarkerReputationChangedEvent>(HandleMarkerReputationChangedEvent);
            // Listeners are removed before the base shutdown runs.
            base.OnShutdown();
        }
        public void ShowMessage(string text)
        {
            // The text is always queued first, so a full overlay only delays it.
            messageQueue.Enqueue(text);
            // A free slot takes the oldest queued text, which is this one when the queue was
            // empty.
            if (activeMessages.Count < maxMessages)
            {
                ShowInternal();
            }

            // This is the base dialog's two-argument show, not the queue method of the same name;
            // it reopens the overlay while it is hiding, such as after the last item finished and
            // called Hide.
            if (isHiding)
            {
                base.ShowInternal(null, null);
            }
        }

        public override void UpdateData()
        {
            // intentionally left blank
        }

        public void EmptyQueue()
        {
            // Clears both queues and the table's message items together, so no slot count is left
            // over from items that were removed.
            messageQueue.Clear();
            activeMessages.Clear();
            table.ClearItems<UIGameMessage>();
            table.repositionNow = true;
            // Skips Hide when the dialog is already hiding.
            if (!isHiding)
            {
                Hide();
            }
        }

        /// <summary>
        /// Moves the oldest queued text into a new item and returns whether any item is still
        /// active afterwards, which the completion callback uses to decide on hiding. With an empty
        /// queue it only reports the active count.
        /// </summary>
        private bool ShowInternal()
        {
            if (messageQueue.Count > 0)
            {
                var message = messageQueue.Dequeue();
                activeMessages.Enqueue(message);
                var go = GameObjectPool.Instantiate(messagePrefab, table.transform);
                NGUITools.SetActive(go, true);
                var item = go.GetComponent<UIGameMessage>();
                // The duration is displayTime times the number of active items including this one,
                // so with 3 seconds the first, second and third items last 3, 6 and 9 seconds and
                // leave one after another.
                item.Show(message,
                            displayTime * activeMessages.Count,
                            () =>
                            {

                                // Frees the slot of the oldest active text, then refills it from
                                // the queue; when the queue is empty and no item remains, the
                                // overlay hides.
                                activeMessages.Dequeue();
                                table.repositionNow = true;
                                if (!ShowInternal())
                                {
                                    Hide();
                                }

                            });
                table.repositionNow = true;
            }

            return activeMessages.Count > 0;
        }

        protected override void HandlePlayerShutdownEvent(PlayerShutdownEvent @event) 
        {
            // Queued texts and items are dropped before the base handler runs, so nothing from the
            // ended session is shown afterwards.
            EmptyQueue();
            base.HandlePlayerShutdownEvent(@event);
        }
        private void HandleGameTimeCycleEvent(GameTimeCycleEvent @event)
        {
            UIGameMessageOverlay.Instance.ShowMessage(Localizer.Get("GameMessage.Text.EconomyRefreshed"));
        }

        private void HandleSubQuestChangedEvent(SubQuestChanged @event)
        {
            var quest = @event.Quest.GetQuest();
            // Sub quest changes are gated by the state having a short description, not by the
            // quest's NotifyProgress flag.
            if(@event.SubQuestState.HasShortDescription)
            {
                // QUEST gets the quest's localized name and SUBQUEST the localized short
                // description of the new state.
                var message = Localizer.Get("GameMessage.Text.QuestChanged")
                                        .Substitute("QUEST", @event.Quest.GetLocalizedName())
                                        .Substitute("SUBQUEST", Localizer.Get(@event.SubQuestState.ShortDescription));
                UIGameMessageOverlay.Instance.ShowMessage(message);
                // The implicit bool test skips the sound when no clip is assigned.
                if (questProgress)
                {
                    AudioManager.Play(questProgress);
                }
            }
        }

        private void HandleQuestStartedEvent(QuestStarted @event)
        {
            var quest = @event.Quest.GetQuest();
            // Quests without NotifyProgress start silently and show no text.
            if (quest.NotifyProgress)
            {
                var message = Localizer.Get("GameMessage.Text.QuestStarted")
                                        .Substitute("QUEST", @event.Quest.GetLocalizedName());
                UIGameMessageOverlay.Instance.ShowMessage(message);
                if (questProgress)
                {
                    AudioManager.Play(questProgress);
                }
            }
        }

        private void HandleQuestFailedEvent(QuestFailed @event)
        {
            var quest = @event.Quest.GetQuest();
            if (quest.NotifyProgress)
            {
                var message = Localizer.Get("GameMessage.Text.QuestFailed")
                                        .Substitute("QUEST", @event.Quest.GetLocalizedName());
                UIGameMessageOverlay.Instance.ShowMessage(message);
            }
        }

        private void HandleAgentDiedEvent(Events.Agent.AgentDiedEvent @event)
        {
            // Deaths outside the local player's caravan are ignored; the caravan itself is tested
            // first, so a missing one skips the rest.
            if (@event.CaravanBeforeDeath && @event.CaravanBeforeDeath.IsLocalPlayerCaravan)
            {

                // HeroRecord agents get the hero sound and all others the auxiliary sound; the
                // sound plays whatever the cause.
                if (@event.AgentRecord is HeroRecord)
                {
                    if (heroDiedSound)
                    {
                        AudioManager.Play(heroDiedSound);
                    }
                }
                else
                {
                    if (auxiliaryDiedSound)
                    {
                        AudioManager.Play(auxiliaryDiedSound);
                    }
                }

                switch (@event.Cause)
                {
                    // An unknown cause uses a text without a CAUSE placeholder.
                    case CauseOfDeath.Unknown:
                        {
                            var message = Localizer.Get("GameMessage.Text.AgentDied")
                                        .Substitute("AGENT", @event.AgentRecord.GetLocalizedAgentName())
                                        .Substitute("AGENTCLASS", @event.AgentRecord.GetLocalizedAgentClass());
                            UIGameMessageOverlay.Instance.ShowMessage(message);
                        }
                        break;
                    default:
                        {
                            // Localization keys indexed by the cause's integer value, so the entry
                            // at each index must match the enum member with that value.
                            var causes = new[] {
                                                   "CauseOfDeath.Unknown",
                                                   "CauseOfDeath.Dehydrated",
                                                   "CauseOfDeath.KilledInBattle"
                                               };
                            var message = Localizer.Get("GameMessage.Text.AgentDiedCause")
                                        .Substitute("AGENT", @event.AgentRecord.GetLocalizedAgentName())
                                        .Substitute("CAUSE", Localizer.Get(causes[(int)@event.Cause]))
                                        .Substitute("AGENTCLASS", @event.AgentRecord.GetLocalizedAgentClass());
                            UIGameMessageOverlay.Instance.ShowMessage(message);
                        }
                        break;
                }
            }
        }

        private void HandleHeroSkillActivatedEvent(Events.Agent.HeroSkillActivated @event)
        {
            // Skill changes are reported only when the event asks for it.
            if (@event.Notify)
            {
                var message = Localizer.Get("GameMessage.Text.ActivatedSkill")
                                        .Substitute("AGENT", @event.AgentRecord.GetLocalizedAgentName())
                                        .Substitute("SKILL", Localizer.Get(@event.Skill.GetSkill().Name));
                UIGameMessageOverlay.Instance.ShowMessage(message);
            }
        }

        private void HandleHeroSkillDeactivatedEvent(Events.Agent.HeroSkillDeactivated @event)
        {
            if (@event.Notify)
            {
                var message = Localizer.Get("GameMessage.Text.DeactivatedSkill")
                                        .Substitute("AGENT", @event.AgentRecord.GetLocalizedAgentName())
                                        .Substitute("SKILL", Localizer.Get(@event.Skill.GetSkill().Name));
                UIGameMessageOverlay.Instance.ShowMessage(message);
            }
        }

        private void HandleQuestSucceededEvent(QuestSucceeded @event)
        {
            var quest = @event.Quest.GetQuest();
            if (quest.NotifyProgress)
            {
                var message = Localizer.Get("GameMessage.Text.QuestSucceeded")
                                        .Substitute("QUEST", @event.Quest.GetLocalizedName());
                UIGameMessageOverlay.Instance.ShowMessage(message);
            }
        }

        private void HandleGameLoadedEvent(Events.Game.GameLoadedEvent @event)
        {
            UIGameMessageOverlay.Instance.ShowMessage(Localizer.Get("GameMessage.Text.LastCheckpointLoaded"));
        }

        private void HandleItemAddedEvent(Events.Caravan.ItemAddedEvent @event)
        {
            // IsInitialized is tested before Record is read, and only items added to the local
            // player's own caravan are announced.
            if (@event.Notify && LocalPlayer.Instance.IsInitialized && @event.CaravanRecord == LocalPlayer.Instance.Record.CaravanRecord)
            {
                var item = @event.Item;
                var message = Localizer.Get("GameMessage.Text.QuestItemAdded")
                                        .Substitute("ITEM", Localizer.Get(item.Item.Name));
                UIGameMessageOverlay.Instance.ShowMessage(message);
            }
        }

        private void HandleItemRemovedEvent(Events.Caravan.ItemRemovedEvent @event)
        {
            // Same gate as for added items.
            if (@event.Notify && LocalPlayer.Instance.IsInitialized && @event.CaravanRecord == LocalPlayer.Instance.Record.CaravanRecord)
            {
                var item = @event.Item;
                var message = Localizer.Get("GameMessage.Text.QuestItemRemoved")
                                        .Substitute("ITEM", Localizer.Get(item.Item.Name));
                UIGameMessageOverlay.Instance.ShowMessage(message);
            }
        }
        private void HandleMarkerReputationChangedEvent(Events.Encounter.MarkerReputationChangedEvent @event)
        {
        }
    }
}
