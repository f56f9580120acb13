using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs.QuestLog
{
	/// <summary>
	/// A reward value of the quest log (experience, credits) shown in its label.
	/// </summary>
	[AddComponentMenu("Caravan//UI/Dialogs/QuestLog/Quest Log Reward Text")]
	public class UIQuestLogRewardText : CachedMonoBehaviour
	{
		//
		// Inspector
		//

		[VerifyNotNull, SerializeField]
		UILabel label;

		//
		// Public
		//

		public void SetText(string text)
		{
			label.text = text;
		}
	}
}
