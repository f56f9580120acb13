using System;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.Dialogs.QuestLog
{
	/// <summary>
	/// A quest in the quest log's list: its name with the log lines of its sub quests below it. A click selects
	/// it; the selected quest is highlighted.
	/// </summary>
	[AddComponentMenu("Caravan//UI/Dialogs/QuestLog/Quest Log List Item")]
	public class UIQuestLogListItem : CachedMonoBehaviour
	{
		//
		// Inspector
		//

		[VerifyNotNull, SerializeField]
		UILabel nameLabel;

		[VerifyNotNull, SerializeField]
		GameObject highlight;

		[VerifyNotNull, SerializeField, Header("Sub Quests")]
		GameObject subItemPrefab;

		[VerifyNotNull, SerializeField]
		UITable subItemTable;

		//
		// Events
		//

		public event Action<UIQuestLogListItem> Click;

		//
		// Properties
		//

		public QuestRecord QuestRecord { get; private set; }

		//
		// MonoBehaviour
		//

		protected override void Awake()
		{
			base.Awake();

			NGUITools.SetActive(subItemPrefab, false);
			NGUITools.SetActive(highlight, false);
		}

		//
		// Public
		//

		public void UpdateData(QuestRecord questRecord)
		{
			QuestRecord = questRecord;

			nameLabel.text = questRecord.GetLocalizedName();

			subItemTable.ClearItems<UIQuestLogListSubItem>();

			for (int i = 0, iMax = questRecord.NumSubQuestStates; i < iMax; ++i)
			{
				var stateRecord = questRecord.GetSubQuestStateRecordAt(i);
				var state = questRecord.GetSubQuestState(stateRecord);
				if (state && state.HasQuestLog && stateRecord.status != SubQuestStateStatus.Pending)
				{
					var item = GameObjectPool.Instantiate(subItemPrefab, subItemTable.transform);
					NGUITools.SetActive(item, true);

					item.GetComponent<UIQuestLogListSubItem>().UpdateData(questRecord, stateRecord);
				}
			}

			subItemTable.Reposition();
		}

		public void Highlight(bool highlighted)
		{
			NGUITools.SetActive(highlight, highlighted);
		}

		//
		// Private
		//

		void OnClick()
		{
			if (Click != null)
			{
				Click(this);
			}
		}

		void OnReturnedToPool()
		{
			Highlight(false);
			QuestRecord = null;
			Click = null;
		}
	}
}
