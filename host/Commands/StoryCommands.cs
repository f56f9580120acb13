using System;
using System.Collections.Generic;
using System.Globalization;
using Caravan.Agent;
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.Extensions;
using Caravan.ItemSystem;
using Caravan.QuestSystem;
using Caravan.UI.Dialogs;
using elbeRo.Graphs;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// Encounters, quests and dialogs (jobs F2-F4): the quest point of an encounter (InteractablePoint.TryInteraction for
    /// InteractablePointType.GetQuest), the dialog box it opens (UIDialogBox, whose RunDialog drives a DialogRuntime), the
    /// quest log (UIQuestLog, UIQuestLogDetailsView) and the quest tracker (UIQuestTracker). The dialog box is a screen of
    /// the scene: its plainest prefab is put into the scene; the quest log and tracker are not built, their commands print
    /// the data those screens read. The quest messages of the game messages overlay are printed as they come.
    /// </summary>
    public static class StoryCommands
    {
        public static void Register()
        {
            Host.Register("talk", "talk <point|agent> - interacts with a quest point (number or name) or its agent: the dialog box opens", Talk);
            Host.Register("dialog", "dialog - the dialog box: the current line, its speaker and the answers", args => PrintDialog());
            Host.Register("answer", "answer <n> - the dialog box: clicks the n-th answer", Answer);
            Host.Register("quests", "quests - the quest log (active, then completed quests) and the quest tracker", Quests);
            Host.Register("quest", "quest <name|n> - the quest log's details of a quest: sub-quests and reward", QuestDetails);

            // The dialog box is a screen of the scene that InteractablePoint.TryInteraction opens
            if (!MonoBehaviourSingleton<UIDialogBox>.Instance)
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Story/UI/DialogBox")).name = "DialogBox";
            }

            // UIGameMessageOverlay: the quest messages
            EventSystem.Instance.AddListener<QuestStarted>(e => Host.Print("Quest started: " + e.Quest.GetLocalizedName() + "."));
            EventSystem.Instance.AddListener<QuestSucceeded>(e => Host.Print("Quest succeeded: " + e.Quest.GetLocalizedName() + "."));
            EventSystem.Instance.AddListener<QuestFailed>(e => Host.Print("Quest failed: " + e.Quest.GetLocalizedName() + "."));
            EventSystem.Instance.AddListener<SubQuestChanged>(e =>
            {
                if (e.SubQuestState && e.SubQuestState.HasShortDescription)
                {
                    Host.Print("Quest " + e.Quest.GetLocalizedName() + ": " + Localizer.Get(e.SubQuestState.ShortDescription) + ".");
                }
            });
        }

        #region Dialog

        // UIInteractablePointIndicator (the agent's button) / InteractablePoint.OnClick -> InteractablePoint.TryInteraction(agent),
        // which at a quest point shows UIDialogBox.Show(agent, avatar, agent's first dialog)
        private static void Talk(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            AbstractEncounter encounter = LocalPlayer.Instance.CaravanController.CurrentEncounter;
            if (!encounter || !encounter.IsActive)
            {
                Host.Print("The caravan is not at an encounter.");
                return;
            }

            // The numbers are those of 'points': the interactable points of the encounter
            List<InteractablePoint> points = new List<InteractablePoint>();
            foreach (InteractablePoint candidate in encounter.InteractablePoints)
            {
                if (candidate.IsInteractable)
                {
                    points.Add(candidate);
                }
            }

            string key = string.Join(" ", args);
            if (key.Length == 0)
            {
                throw new ArgumentException("point");
            }
            InteractablePoint point = null;
            AgentRecord agent = null;
            int number;
            if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                point = number >= 1 && number <= points.Count ? points[number - 1] : null;
            }
            foreach (InteractablePoint candidate in points)
            {
                if (point)
                {
                    break;
                }
                if (string.Equals(candidate.name, key, StringComparison.OrdinalIgnoreCase))
                {
                    point = candidate;
                }
                agent = candidate.AgentRecords.Find(a => string.Equals(a.GetLocalizedAgentName(), key, StringComparison.OrdinalIgnoreCase));
                if (agent)
                {
                    point = candidate;
                }
            }
            if (!point)
            {
                Host.Print("No point or agent '" + key + "' here. Type 'points'.");
                return;
            }
            if (point.InteractablePointSettings.Type != InteractablePointType.GetQuest)
            {
                Host.Print("Nobody gives quests there ('trade' or 'refill' for the other points).");
                return;
            }

            // OnClick: a single agent is interacted with directly
            if (!agent && point.AgentRecords.Count > 0)
            {
                agent = point.AgentRecords[0];
            }
            point.TryInteraction(agent);
            // RunDialog starts the dialog runtime in the box's coroutine
            Engine.Step();

            if (!MonoBehaviourSingleton<UIDialogBox>.Instance.CurrentDialogState)
            {
                Host.Print(agent.GetLocalizedAgentName() + " has nothing to say.");
                return;
            }
            PrintDialog();
        }

        // UIDialogBoxAnswerButton: a click -> UIDialogBox.HandleAnswerClickEvent -> DialogRuntime.SetState(answer)
        private static void Answer(string[] args)
        {
            int number = int.Parse(args[0], CultureInfo.InvariantCulture);
            List<UIDialogBoxAnswerButton> answers = GetAnswerButtons();
            if (answers == null)
            {
                Host.Print("No dialog is shown.");
                return;
            }
            if (number < 1 || number > answers.Count)
            {
                Host.Print("No answer " + number + ". Type 'dialog'.");
                return;
            }

            UIDialogBoxAnswerButton answer = answers[number - 1];
            Host.Print("You: " + answer.textLabel.text);
            answer.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            // The dialog follows the answer's transitions in the box's coroutine
            Engine.Step();
            Engine.Step();
            PrintDialog();
        }

        /// <summary>
        /// Prints what the dialog box shows: the speaker, the line and the answer buttons (or that it is closed).
        /// </summary>
        public static void PrintDialog()
        {
            UIDialogBox box = MonoBehaviourSingleton<UIDialogBox>.Instance;
            List<UIDialogBoxAnswerButton> answers = GetAnswerButtons();
            if (answers == null)
            {
                Host.Print("The dialog box is closed.");
                return;
            }

            // Headline and text (UIDialogBox.UpdateDialog)
            UILabel[] labels = box.GetComponentsInChildren<UILabel>(true);
            UILabel headline = Array.Find(labels, l => l.name == "Headline");
            UILabel text = Array.Find(labels, l => l.name == "Text");
            DialogController dialog = box.CurrentDialogInstance;
            Host.Print((headline.gameObject.activeSelf ? headline.text : "-") + " (to " + (dialog.Listener ? dialog.Listener.GetLocalizedAgentName() : "-") + "): " + text.text);
            for (int i = 0; i < answers.Count; i++)
            {
                Host.Print("  " + (i + 1) + ". " + answers[i].textLabel.text);
            }
            if (answers.Count == 0)
            {
                Host.Print("  (no answers)");
            }
        }

        /// <summary>
        /// The answer buttons of the shown dialog line, in the order of the line's transitions; null when no line is shown.
        /// </summary>
        private static List<UIDialogBoxAnswerButton> GetAnswerButtons()
        {
            UIDialogBox box = MonoBehaviourSingleton<UIDialogBox>.Instance;
            DialogLine line = box && !box.IsHiding ? box.CurrentDialogState as DialogLine : null;
            if (line == null)
            {
                return null;
            }

            UIDialogBoxAnswerButton[] buttons = box.GetComponentsInChildren<UIDialogBoxAnswerButton>();
            List<UIDialogBoxAnswerButton> answers = new List<UIDialogBoxAnswerButton>();
            foreach (ITransition transition in box.CurrentDialogInstance.RootStatemachine.GetTransitionsFromNode(line))
            {
                UIDialogBoxAnswerButton button = Array.Find(buttons, b => b.Answer == transition.Destination as DialogAnswer);
                if (button)
                {
                    answers.Add(button);
                }
            }
            return answers;
        }

        #endregion

        #region Quest log and tracker

        // UIQuestLog.UpdateQuestList (active quests first, then the succeeded ones) and UIQuestTracker.UpdateQuestList
        private static void Quests(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            List<QuestRecord> quests = GetLogQuests();
            Host.Print("Quest log:");
            for (int i = 0; i < quests.Count; i++)
            {
                Host.Print("  " + (i + 1) + ". " + quests[i].GetLocalizedName() + " (" + quests[i].State + ")");
            }
            if (quests.Count == 0)
            {
                Host.Print("  (no quests)");
            }

            Host.Print("Quest tracker:");
            bool empty = true;
            foreach (QuestRecord quest in LocalPlayer.Instance.Record.GetQuests(QuestStateType.Active))
            {
                // UIQuestTrackItem: the running sub quests with a quest log text, by priority
                List<SubQuestStateRecord> running = quest.FindSubQuestStateRecords(r =>
                {
                    SubQuestState state = quest.GetSubQuestState(r);
                    return state && state.HasQuestLog && r.status == SubQuestStateStatus.Running;
                });
                if (!quest.TrackOnMap || running.Count == 0)
                {
                    continue;
                }
                running.Sort((a, b) => quest.GetSubQuestState(a).Priority.CompareTo(quest.GetSubQuestState(b).Priority));
                empty = false;
                Host.Print("  " + quest.GetLocalizedName());
                foreach (SubQuestStateRecord record in running)
                {
                    Host.Print("    - " + Localizer.Get(quest.GetSubQuestState(record).QuestLog));
                }
            }
            if (empty)
            {
                Host.Print("  (nothing to track)");
            }
        }

        // UIQuestLog.HandleQuestLogItemClickEvent -> UIQuestLogDetailsView.Show(quest): name, description, giver, the
        // quest log entries of the sub quests that are not pending (succeeded ones struck through), the marker, the reward
        private static void QuestDetails(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            string key = string.Join(" ", args);
            if (key.Length == 0)
            {
                throw new ArgumentException("quest");
            }
            List<QuestRecord> quests = GetLogQuests();
            QuestRecord quest;
            int number;
            if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                quest = number >= 1 && number <= quests.Count ? quests[number - 1] : null;
            }
            else
            {
                quest = quests.Find(q => string.Equals(q.GetLocalizedName(), key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(q.GetQuest().name, key, StringComparison.OrdinalIgnoreCase));
            }
            if (quest == null)
            {
                Host.Print("No quest '" + key + "' in the quest log. Type 'quests'.");
                return;
            }

            Host.Print(quest.GetLocalizedName() + " (" + quest.State + "), given by " + (quest.QuestGiver ? quest.QuestGiver.GetLocalizedAgentName() : "-") + ":");
            Host.Print("  " + quest.GetLocalizedDescription());

            SubQuestState current = quest.GetQuest().GetSubQuestState(quest.CurrentStateUniqueHash);
            if (current && current.Marker)
            {
                Host.Print("  Show on map: " + Localizer.Get(current.Marker.Name));
            }

            List<SubQuestStateRecord> records = new List<SubQuestStateRecord>();
            for (int i = 0; i < quest.NumSubQuestStates; i++)
            {
                SubQuestStateRecord record = quest.GetSubQuestStateRecordAt(i);
                SubQuestState state = quest.GetSubQuestState(record);
                if (state && state.HasQuestLog && record.status != SubQuestStateStatus.Pending)
                {
                    records.Add(record);
                }
            }
            records.Sort((a, b) => quest.GetSubQuestState(a).Priority.CompareTo(quest.GetSubQuestState(b).Priority));
            foreach (SubQuestStateRecord record in records)
            {
                Host.Print("  [" + (record.status == SubQuestStateStatus.Succeeded ? "x" : " ") + "] " + Localizer.Get(quest.GetSubQuestState(record).QuestLog));
            }

            // UIQuestLogDetailsView.UpdateQuestReward
            QuestReward reward = quest.GetQuest().HasReward ? quest.GetQuestReward() : null;
            if (reward != null)
            {
                List<string> parts = new List<string>();
                if (reward.Experience > 0)
                {
                    parts.Add(reward.Experience + " " + Localizer.Get("XP"));
                }
                if (reward.Credits > 0)
                {
                    parts.Add(reward.Credits.ToCredits());
                }
                if (reward.Items != null)
                {
                    foreach (InventoryItem item in reward.Items.Items)
                    {
                        parts.Add(item.Item.name);
                    }
                }
                Host.Print("  Reward: " + string.Join(", ", parts));
            }
        }

        // UIQuestLog.UpdateQuestList: the active and succeeded quests shown in the log, the active ones first
        private static List<QuestRecord> GetLogQuests()
        {
            List<QuestRecord> quests = LocalPlayer.Instance.Record.GetQuests(QuestStateType.Active | QuestStateType.Succeeded);
            quests.RemoveAll(q => !q.GetQuest().ShowInQuestLog);
            List<QuestRecord> sorted = quests.FindAll(q => q.IsActive);
            sorted.AddRange(quests.FindAll(q => !q.IsActive));
            return sorted;
        }

        #endregion

        private static bool RequirePlayer()
        {
            if (LocalPlayer.Instance == null || !LocalPlayer.Instance.IsInitialized)
            {
                Host.Print("No game is running: start a new game or load one.");
                return false;
            }
            return true;
        }
    }
}
