using System;
using UnityEngine;

namespace Caravan.UI
{
	/// <summary>
	/// An NGUI drop surface of the game's screens: it reports the <see cref="UICaravanDragDropItem"/>s dragged over
	/// it, out of it and dropped on it, so that the screen can show whether it takes them and apply the drop.
	/// </summary>
	[AddComponentMenu("Caravan/UI/Drag Drop Container")]
	public class UICaravanDragDropContainer : UIDragDropContainer, IDragDropContainer
	{
		#region Events

		public event Action<IDragDropContainer, UICaravanDragDropItem> ItemDropped;
		public event Action<IDragDropContainer, UICaravanDragDropItem> ItemDragOver;
		public event Action<IDragDropContainer, UICaravanDragDropItem> ItemDragOut;

		#endregion

		#region Properties

		/// <summary>
		/// Where dropped items go: the reparent target, or the container itself.
		/// </summary>
		public Transform ReparentTarget
		{
			get { return reparentTarget != null ? reparentTarget : transform; }
		}

		#endregion

		#region IDragDropContainer

		/// <summary>
		/// Whether the item may be dropped here.
		/// </summary>
		public virtual bool CanDropItem(UICaravanDragDropItem item)
		{
			return true;
		}

		/// <summary>
		/// Called by the item dropped here.
		/// </summary>
		public virtual void OnItemDropped(UICaravanDragDropItem item)
		{
			if (ItemDropped != null)
			{
				ItemDropped(this, item);
			}
		}

		#endregion

		#region NGUI

		private void OnDragOver(GameObject draggedObject)
		{
			UICaravanDragDropItem item = draggedObject ? draggedObject.GetComponent<UICaravanDragDropItem>() : null;
			if (item && ItemDragOver != null)
			{
				ItemDragOver(this, item);
			}
		}

		private void OnDragOut(GameObject draggedObject)
		{
			UICaravanDragDropItem item = draggedObject ? draggedObject.GetComponent<UICaravanDragDropItem>() : null;
			if (item && ItemDragOut != null)
			{
				ItemDragOut(this, item);
			}
		}

		#endregion
	}
}
