/*
 * Builds the quest log dialog, which lists the player's active and succeeded quests and shows the
 * selected one in a details panel. Show stores the player record, marks the scroll for a reset and
 * subscribes to five quest events; Hide unsubscribes the same five, so each Show should be paired
 * with a Hide. Any of those events, and UpdateData, rebuild the whole list from pooled copies of a
 * hidden template row, move the dividers and the empty marker into place, and highlight the
 * selected quest again. Clicking a row moves the highlight and shows that quest in the details
 * view.
 */
using System.Collections.Generic;
using Caravan.Encounter;
using Caravan.ItemSystem;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.Dialogs.QuestLog
{
	[AddComponentMenu("Caravan//UI/Dialogs/QuestLog/Quest Log")]
	public class UIQuestLog : AbstractDialog<UIQuestLog>
	{
		//
		// Inspector
		//

		[HeaderAttribute("Quest List")]
		[VerifyNotNull, SerializeField]
		UITable questList;

		[VerifyNotNull, SerializeField]
		GameObject questListItem;

		[VerifyNotNull, SerializeField]
		UIScrollView scrollView;

		[VerifyNotNull, SerializeField]
		UIQuestLogDetailsView questDetailsView;

		[HeaderAttribute("Dividers")]
		[VerifyNotNull, SerializeField]
		GameObject activeQuestsDivider;

		[VerifyNotNull, SerializeField]
		GameObject completedQuestsDivider;

		[VerifyNotNull, SerializeField]
		GameObject emptyQuestList;

		//
		// Members
		//

		QuestRecord selectedQuest;
		bool resetScroll;

		//
		// MonoBehaviour
		//

		protected override void OnInitialized()
		{
			base.OnInitialized();
			// The template row stays hidden, and UpdateQuestList activates each copy it makes from
			// it.
			NGUITools.SetActive(questListItem, false);
		}

		public PlayerRecord PlayerRecord { get; private set; }

		//
		// Public
		//

		public void Show(PlayerRecord playerRecord)
		{
			PlayerRecord = playerRecord;
			// Makes the first reposition after opening jump the scroll view to its start instead
			// of keeping the previous scroll position.
			resetScroll = true;
			ShowInternal();

			// Listeners are added after the first build, and Hide removes them whether or not the
			// base hide was handled.
			EventSystem.Instance.AddListener<QuestStarted>(HandleQuestEvent);
			EventSystem.Instance.AddListener<QuestFailed>(HandleQuestEvent);
			EventSystem.Instance.AddListener<QuestSucceeded>(HandleQuestEvent);
			EventSystem.Instance.AddListener<QuestTrackChanged>(HandleQuestEvent);
			EventSystem.Instance.AddListener<SubQuestChanged>(HandleQuestEvent);
		}

		public override void UpdateData()
		{
			UpdateQuestList();

			// UpdateQuestList picks the first record whenever the list is non-empty, so details
			// are skipped only when there is no quest and none was picked before.
			if( selectedQuest )
			{
				questDetailsView.Show(selectedQuest);
			}
		}

		public override bool Hide(System.Action onComplete = null)
		{
			bool handled = base.Hide(onComplete);

			EventSystem.Instance.RemoveListener<QuestStarted>(HandleQuestEvent);
			EventSystem.Instance.RemoveListener<QuestFailed>(HandleQuestEvent);
			EventSystem.Instance.RemoveListener<QuestSucceeded>(HandleQuestEvent);
			EventSystem.Instance.RemoveListener<QuestTrackChanged>(HandleQuestEvent);
			EventSystem.Instance.RemoveListener<SubQuestChanged>(HandleQuestEvent);

			return handled;
		}

		//
		// Private
		//

		void UpdateQuestList()
		{
			questList.ClearItems<UIQuestLogListItem>();
			scrollView.ResetPosition();

			List<QuestRecord> questRecords = PlayerRecord.GetQuests(QuestStateType.Active | QuestStateType.Succeeded);

			// Select the first quest, if nothing is selected
			if( (!selectedQuest || !questRecords.Contains(selectedQuest)) && questRecords.Count > 0 )
			{
				// A selection that is no longer active or succeeded falls back to the first
				// record; with no records the old selection is kept.
				selectedQuest = questRecords[0];
			}

			UIQuestLogListItem selectedQuestListItem = null;

			// Sort the list so it has Active quests first.
			questRecords.Sort( (QuestRecord a, QuestRecord b) => {
				if (a.IsActive && !b.IsActive)
				{
					return -1;
				}
				else if (b.IsActive && !a.IsActive)
				{
					return 1;
				}

				return 0;
			} );

			// Move to top of sections
			// The empty section will be after the active header.
			activeQuestsDivider.transform.SetAsFirstSibling();
			emptyQuestList.transform.SetSiblingIndex(activeQuestsDivider.transform.GetSiblingIndex() + 1);

			bool allInactive = true;
			// Stays -1 until a visible succeeded quest is found, which decides whether the
			// completed divider is shown.
			int inactiveSectionIndex = -1;
			for( int i = 0, iMax = questRecords.Count; i < iMax; ++i )
			{
				var questRecord = questRecords[i];
				if( questRecord.GetQuest().ShowInQuestLog )
				{
					var instance = GameObjectPool.Instantiate(questListItem, questList.transform);
					NGUITools.SetActive(instance, true);

					var questListItemComponent = instance.GetComponent<UIQuestLogListItem>();
					questListItemComponent.UpdateData(questRecord);

					questListItemComponent.Click += HandleQuestLogItemClickEvent;

					if (selectedQuest == questRecord)
					{
						selectedQuestListItem = questListItemComponent;
					}

					// The inactive section will go after the last sub quest of active.
					if (questRecord.State == QuestStateType.Succeeded && inactiveSectionIndex == -1)
					{
						// Only the first visible succeeded row sets this, one below its sibling
						// index, so the completed divider is placed just ahead of that row.
						inactiveSectionIndex = instance.transform.GetSiblingIndex() - 1;
					}

					// Update empty indicator
					if (questRecord.State == QuestStateType.Active)
					{
						// allInactive stays true when no visible quest is active, so the empty
						// marker shows even if succeeded quests are listed.
						allInactive = false;
					}
				}
			}

			emptyQuestList.SetActive(allInactive);

			if (inactiveSectionIndex >= 0)
			{
				completedQuestsDivider.SetActive(true);
				completedQuestsDivider.transform.SetSiblingIndex(inactiveSectionIndex);
			}
			else
			{
				completedQuestsDivider.SetActive(false);
			}

			// Runs after the table lays out the new rows; clearing resetScroll means rebuilds
			// caused by quest events keep the current scroll position.
			questList.onReposition = delegate {
				if (resetScroll)
				{
					scrollView.ResetPosition();
				}
				else
				{
					scrollView.UpdatePosition();
				}
				resetScroll = false;
			};
			questList.repositionNow = true;

			if(selectedQuestListItem)
			{
				selectedQuestListItem.Highlight(true);
			}
		}

		/// <summary>
		/// Linear search through the rows; returns null when no row matches, such as for a quest
		/// hidden by ShowInQuestLog.
		/// </summary>
		UIQuestLogListItem GetSelectedQuest(QuestRecord record)
		{
			var allQuestListItems = questList.GetComponentsInChildren<UIQuestLogListItem>();
			for( int i = 0, iMax = allQuestListItems.Length; i < iMax; ++i )
			{
				var item = allQuestListItems[i];
				if( item.QuestRecord == record )
				{
					return item;
				}
			}

			return null;
		}

		//
		// EventListeners
		//

		void HandleQuestEvent(QuestEvent e)
		{
			// Every quest event rebuilds the entire list rather than updating a single row.
			UpdateQuestList();
		}

		void HandleQuestLogItemClickEvent(UIQuestLogListItem logItem)
		{
			// The old highlight is removed first, because only the clicked row is highlighted
			// afterwards.
			var prevQuestListItem = GetSelectedQuest(selectedQuest);
			if(prevQuestListItem)
			{
				prevQuestListItem.Highlight(false);
			}

			selectedQuest = logItem.QuestRecord;
			logItem.Highlight(true);
			questDetailsView.Show(selectedQuest);
		}
	}
}
