/*
 * Sets or clears a Spine skeleton's slot attachments from a skin's entries. The string overloads
 * look the skin up by name and do nothing if it isn't found. One static list collects each slot's
 * attachments in turn.
 */
using System.Collections.Generic;
using Spine;

namespace Caravan.Graphics
{
	public static class SpineSkeletonRendererExtensions
	{
		/// <summary>
		/// Shared by every call and cleared before each slot is queried, so its contents only hold
		/// for the current slot.
		/// </summary>
		static List<Attachment> tempAttachments = new List<Attachment>();
		public static void AddSkin (this Skeleton skeleton, Skin skin)
		{

			SkeletonData sd = skeleton.Data;
			int n = sd.Slots.Count;
			for (int i = 0; i < n; ++i) {
				tempAttachments.Clear();
				skin.FindAttachmentsForSlot(i, tempAttachments);
				int m = tempAttachments.Count;
				for (int j = 0; j < m; ++j) {
					// Each match overwrites the previous one, so if the skin has several
					// attachments for slot i, the last one found stays.
					skeleton.Slots.Items[i].Attachment = tempAttachments[j];
				}
			}
		}

		public static void AddSkin (this Skeleton skeleton, string skinName)
		{
			Skin skin = skeleton.Data.FindSkin(skinName);
			if (skin != null) {
				skeleton.AddSkin (skin);
			}
		}

		public static void RemoveSkin (this Skeleton skeleton, Skin skin)
		{ 
			SkeletonData sd = skeleton.Data;
			int n = sd.Slots.Count;
			for (int i = 0; i < n; ++i) {
				tempAttachments.Clear();
				skin.FindAttachmentsForSlot(i, tempAttachments);
				int m = tempAttachments.Count;
				for (int j = 0; j < m; ++j) {
					// Clears the slot whenever the skin has any attachment for it, even if the
					// slot currently shows an attachment from elsewhere.
					skeleton.Slots.Items[i].Attachment = null;
				}
			}
		}

		public static void RemoveSkin (this Skeleton skeleton, string skinName)
		{
			Skin skin = skeleton.Data.FindSkin(skinName);
			if (skin != null) {
				skeleton.RemoveSkin (skin);
			}
		}
	}
}
