/*
 * Shows an item's sprite as a reward icon and keeps a reference to the item until the pooled
 * object is returned, when the reference is cleared.
 */
using Caravan.Extensions;
using Caravan.ItemSystem;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs.QuestLog
{
	[AddComponentMenu("Caravan//UI/Dialogs/QuestLog/Quest Log Reward Item")]
	public class UIQuestLogRewardItem : CachedMonoBehaviour
	{
		//
		// Inspector
		//

		[VerifyNotNull, SerializeField]
		UISprite image;

		//
		// Properties
		//

		public Item Item { get; private set; }

		//
		// Public
		//

		public void UpdateData(Item item)
		{
			Item = item;

			image.ApplySerializedSprite(item.Image, false, true);
		}

		//
		// Private
		//

		void OnReturnedToPool()
		{
			Item = null;
		}
	}
}
