/*
 * Fills the quest details panel for one quest record: name, description, portrait, the sub-quest
 * log entries that have started, and the reward with its experience, credits and items. Show stops
 * running tweens, activates the panel and calls UpdateData, which clears the old pooled rows,
 * builds new ones, repositions the tables and scrolls back to the top. A null record clears the
 * labels and hides the reward. The show-on-map button opens the map or recentres it on the current
 * sub-quest's marker, then closes the quest log.
 */
using System.Collections.Generic;
using Caravan.Encounter;
using Caravan.Extensions;
using Caravan.ItemSystem;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.Dialogs.QuestLog
{
	public class UIQuestLogDetailsView : CachedMonoBehaviour
	{
		//
		// Inspector
		//

		[VerifyNotNull, SerializeField]
		UIPanel scrollPanel;

		[VerifyNotNull, SerializeField]
		UIScrollView scrollView;

		[VerifyNotNull, SerializeField, Header("Quest Details")]
		UILabel questDetailsLabel;

		[VerifyNotNull, SerializeField]
		UISprite questGiverPortrait;

		[VerifyNotNull, SerializeField]
		UILabel questNameLabel;

		[VerifyNotNull, SerializeField]
		GameObject questDetailsItem;

		[VerifyNotNull, SerializeField]
		UITable questDetailsTable;

		[VerifyNotNull, SerializeField]
		GameObject questDetailsSection;

		[VerifyNotNull, SerializeField, Header("Quest Reward")]
		UIQuestLogRewardText rewardExperienceLabel;

		[VerifyNotNull, SerializeField]
		GameObject rewardContainer;

		[VerifyNotNull, SerializeField]
		UIQuestLogRewardText rewardCreditsLabel;

		[VerifyNotNull, SerializeField]
		GameObject rewardItemPrefab;

		[VerifyNotNull, SerializeField]
		UIGrid rewardItemGrid;

		[VerifyNotNull, SerializeField]
		UITable layoutTable;

		[VerifyNotNull, SerializeField]
		GameObject showOnMapButton;

		//
		// Members
		//

		Vector3 startPosition;

		//
		// Properties
		//

		public QuestRecord CurrentQuestRecord { get; private set; }

		//
		// MonoBehaviour
		//

		protected override void Awake()
		{
			base.Awake();

			// Both templates stay hidden; only the pooled copies are activated.
			NGUITools.SetActive(questDetailsItem, false);
			NGUITools.SetActive(rewardItemPrefab, false);

			UIEventListener.Get(showOnMapButton).onClick = HandleShowOnMapButtonClickEvent;

			startPosition = cachedTransform.localPosition;

			// Sort by priority
			questDetailsTable.onCustomSort = (Transform t1, Transform t2) => {
				var item1 = t1.GetComponent<UIQuestLogDetailsItem>();
				var item2 = t2.GetComponent<UIQuestLogDetailsItem>();
				var questRecord = item1.QuestRecord;
				var state1 = questRecord.GetSubQuestState(item1.SubQuestStateRecord);
				var state2 = questRecord.GetSubQuestState(item2.SubQuestStateRecord);

				return state1.Priority.CompareTo(state2.Priority);
			};
		}

		//
		// Public
		//

		public void UpdateData(QuestRecord questRecord)
		{
			scrollView.ResetPosition();

			questDetailsTable.ClearItems<UIQuestLogDetailsItem>();

			// A null record blanks both labels and skips the portrait, entries and map button
			// below.
			questNameLabel.text = questRecord ? questRecord.GetLocalizedName() : null;
			questDetailsLabel.text = questRecord ? questRecord.GetLocalizedDescription() : null;

			if (questRecord)
			{
				SerializedSprite portraitSerialized = null;
				// The quest giver's portrait is preferred and the quest's own image is the
				// fallback; if neither exists, the previous sprite stays.
				if (questRecord.QuestGiver && questRecord.QuestGiver.Settings.PortraitImage)
				{
					portraitSerialized = questRecord.QuestGiver.Settings.PortraitImage;
				}
				else
				{
					portraitSerialized = questRecord.GetQuest().Image;
				}

				if (portraitSerialized)
				{
					questGiverPortrait.ApplySerializedSprite(portraitSerialized, false, true);
				}

				var questState = questRecord.GetQuest().GetSubQuestState(questRecord.CurrentStateUniqueHash);
				// The map button is shown only when the current sub-quest state exists and has a
				// marker.
				NGUITools.SetActive(showOnMapButton, questState && questState.Marker);

				// List the quest state log entries in priority order
				int numStates = questRecord.NumSubQuestStates;
				bool hasQuestDetails = false;
				for (int i = 0; i < numStates; ++i)
				{
					var stateRecord = questRecord.GetSubQuestStateRecordAt(i);
					var state = questRecord.GetSubQuestState(stateRecord);
					// Pending sub-quests and states without log text get no row; if no row is
					// made, the whole details section is hidden.
					if (state && state.HasQuestLog && stateRecord.status != SubQuestStateStatus.Pending)
					{
						var item = GameObjectPool.Instantiate(questDetailsItem, questDetailsTable.transform);
						NGUITools.SetActive(item, true);

						var component = item.GetComponent<UIQuestLogDetailsItem>();
						component.UpdateData(questRecord, stateRecord);

						hasQuestDetails = true;
					}
				}

				NGUITools.SetActive(questDetailsSection, hasQuestDetails);
			}

			// Reward
			UpdateQuestReward(questRecord);

			questDetailsTable.Reposition();
			layoutTable.Reposition();

			// The scroll bar and position are reset after both tables are repositioned, so the
			// view starts at the top of the new content.
			scrollView.verticalScrollBar.value = 0.0f;
			scrollView.ResetPosition();
			scrollPanel.Refresh();
		}

		void UpdateQuestReward(QuestRecord questRecord)
		{
			rewardItemGrid.ClearItems<UIInventoryItem>();

			// The reward is null when there is no record or the quest has no reward, which hides
			// the whole reward container.
			QuestReward reward = questRecord && questRecord.GetQuest().HasReward ? questRecord.GetQuestReward() : null;
			NGUITools.SetActive(rewardContainer, reward != null);
			NGUITools.SetActive(rewardExperienceLabel.cachedGameObject, reward != null && reward.Experience > 0);
			NGUITools.SetActive(rewardCreditsLabel.cachedGameObject, reward != null && reward.Credits > 0);

			if (reward != null)
			{
				// These checks rely on the activeSelf values set just above, so a label is filled
				// only when its amount is above zero.
				if (rewardExperienceLabel.cachedGameObject.activeSelf)
				{
					rewardExperienceLabel.SetText(reward.Experience.ToString());
				}

				if (rewardCreditsLabel.cachedGameObject.activeSelf)
				{
					rewardCreditsLabel.SetText(reward.Credits.ToCredits(null));
				}

				var rewardItems = reward.Items.Items;
				for( int i = 0, iMax = rewardItems.Count; i < iMax; ++i )
				{
					var rewardItem = rewardItems[i];
					// Each reward entry becomes a new ItemRecord for display, with its marker
					// record and, only when OverrideAttributes is set, its own attributes.
					var item = new ItemRecord(rewardItem.Item, null, null, EncounterUtility.CreateOrLoadRecord(rewardItem.Marker) as MarkerRecord, rewardItem.OverrideAttributes ? rewardItem.Attributes : null);

					var itemObject = GameObjectPool.Instantiate(rewardItemPrefab, rewardItemGrid.transform);
					itemObject.SetActive(true);

					var itemComponent = itemObject.GetComponent<UIInventoryItem>();
					itemComponent.UpdateData(item, null, false);

					// Disable interactivity
					itemComponent.interactable = false;
				}

				rewardItemGrid.Reposition();
			}
		}

		public void Show(QuestRecord questRecord)
		{
			CurrentQuestRecord = questRecord;
			// Stops tweens on the panel and transform so a running animation does not overwrite
			// the newly shown state.
			Go.killAllTweensWithTarget(scrollPanel);
			Go.killAllTweensWithTarget(cachedTransform);

			NGUITools.SetActive(cachedGameObject, true);
			UpdateData(questRecord);
		}

		void HandleShowOnMapButtonClickEvent(GameObject button)
		{
			// Uses the record from the last Show call and resolves its current sub-quest state,
			// the same lookup that decides whether the button is visible.
			var targetState = CurrentQuestRecord.GetQuest().GetSubQuestState(CurrentQuestRecord.CurrentStateUniqueHash);
			if (targetState && targetState.Marker)
			{
				var markerRecord = EncounterUtility.CreateOrLoadRecord(targetState.Marker) as MarkerRecord;

				// Show the map dialog otherwise just update the map
				if (UIMap.Instance.IsHiding)
				{
					UIMap.Instance.Show(markerRecord);
				}
				else
				{
					UIMap.Instance.CenterOnMarker(targetState.Marker, true);
				}

				// The quest log closes in both cases so the map is not covered.
				UIQuestLog.Instance.Hide();
			}
		}
	}
}
