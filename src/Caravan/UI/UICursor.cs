/*
 * Switches the mouse cursor in response to NGUI pointer events. Each event maps to one flag: if
 * that flag is in the configured mask, the assigned cursor is set; otherwise the cursor manager's
 * default is restored. All handlers do nothing while the component is disabled.
 */
using UnityEngine;
using System;

namespace Caravan.UI
{
	[AddComponentMenu("Caravan/UI/Cursor")]
	public class UICursor : CachedMonoBehaviour
	{
		[Flags]
		public enum Type
		{
			OnPress = 1,
			OnRelease = 2,
			OnEnter = 4,
			OnLeave = 8,
			OnDrag = 0x10
		}

		[SerializeField]
		[EnumFlagMask]
		private Type type;

		[SerializeField]
		[CustomAsset(typeof(Cursor))]
		private Cursor cursor;

		protected virtual void OnPress(bool pressed)
		{
			if (!enabled)
				return;

			if (pressed)
			{
				CheckAndApplyCursor(Type.OnPress);
			}
			else
			{
				// Release checks OnRelease and then OnEnter, so the OnEnter result wins. With a
				// mask of OnPress only, a release sets the default cursor.
				CheckAndApplyCursor(Type.OnRelease);
				CheckAndApplyCursor(Type.OnEnter);
			}
		}

		protected virtual void OnHover(bool hover)
		{

			if (!enabled)
				return;

			if (hover)
			{
				CheckAndApplyCursor(Type.OnEnter);
			}
			else
			{
				CheckAndApplyCursor(Type.OnLeave);
			}
		}

		protected virtual void OnDragOver()
		{
			if (!enabled)
				return;

			CheckAndApplyCursor(Type.OnEnter);
		}

		protected virtual void OnDrag()
		{

			if (!enabled)
				return;

			CheckAndApplyCursor(Type.OnDrag);
		}

		protected virtual void OnDragOut()
		{

			if (!enabled)
				return;

			CheckAndApplyCursor(Type.OnLeave);
		}

		/// <summary>
		/// Each flag is matched exactly. A mask of 0x11 (OnPress|OnDrag) applies the cursor for
		/// presses and drags and restores the default for every other event.
		/// </summary>
		private void CheckAndApplyCursor(Type type)
		{
			if ((this.type & type) == type)
			{
				cursor.SetCursor(CursorMode.Auto);
			}
			else
			{
				MonoBehaviourSingleton<CursorManager>.Instance.SetDefaultCursor();
			}
		}

	}
}
