/*
 * Shows one sub-quest's log text as a sub-row in the quest list, struck through and recoloured
 * once that sub-quest has succeeded. It keeps the quest and sub-quest records it was given for
 * later lookups and drops them when returned to the pool.
 */
using Caravan.QuestSystem;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs.QuestLog
{
	[AddComponentMenu("Caravan//UI/Dialogs/QuestLog/Quest Log List Sub-Item")]
	public class UIQuestLogListSubItem : CachedMonoBehaviour
	{
		//
		// Inspector
		//

		[VerifyNotNull, SerializeField]
		UILabel label;

		[SerializeField]
		Color normalTextColor;

		[SerializeField]
		Color completedTextColor;

		//
		// Properties
		//

		public QuestRecord QuestRecord { get; private set; }

		public SubQuestStateRecord SubQuestStateRecord { get; private set; }

		//
		// Public
		//

		public void UpdateData(QuestRecord questRecord, SubQuestStateRecord subQuestStateRecord)
		{
			QuestRecord = questRecord;
			SubQuestStateRecord = subQuestStateRecord;

			var subQuestState = questRecord.GetSubQuestState(subQuestStateRecord);
			if(subQuestStateRecord.status == SubQuestStateStatus.Succeeded)
			{
				// The [s] prefix is NGUI markup that draws the text struck through.
				label.text = "[s]" + Localizer.Get(subQuestState.QuestLog, null) + "[-]";
				label.color = completedTextColor;
			}
			else
			{
				label.text = Localizer.Get(subQuestState.QuestLog, null);
				label.color = normalTextColor;
			}
		}

		//
		// Private
		//

		void OnReturnedToPool()
		{
			// Drops the records so a reused sub-row holds no stale references until UpdateData
			// runs again.
			QuestRecord = null;
			SubQuestStateRecord = null;
		}
	}
}
