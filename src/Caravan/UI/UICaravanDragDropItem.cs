using System;
using UnityEngine;

namespace Caravan.UI
{
	/// <summary>
	/// An NGUI drag and drop item of the game's screens (inventory items, auxiliaries, dice). A drop on an
	/// <see cref="IDragDropContainer"/> that accepts the item tells the container, and a drop on another item raises
	/// that item's <see cref="ItemDropped"/>; the game logic behind those events moves the data and the screens
	/// rebuild themselves, so by default the dragged item goes back to where it was taken from.
	/// </summary>
	[AddComponentMenu("Caravan/UI/Drag Drop Item")]
	public class UICaravanDragDropItem : UIDragDropItem
	{
		#region Inspector

		[SerializeField]
		[Tooltip("Played when the item is dropped on a container that takes it")]
		protected AudioObject dropSfx;

		[SerializeField]
		[Tooltip("Whether the item goes back to its place after a drop")]
		protected bool resetPositionOnDrop = true;

		#endregion

		private Transform dragStartParent;
		private Vector3 dragStartPosition;

		#region Events

		/// <summary>
		/// Raised when the item starts being dragged.
		/// </summary>
		public event Action<UICaravanDragDropItem> DragDropStart;

		/// <summary>
		/// Raised when the dragged item is released over the surface (null if over nothing).
		/// </summary>
		public event Action<UICaravanDragDropItem, GameObject> DragDropRelease;

		/// <summary>
		/// Raised when another item is dropped on this one; the container is the one this item lies in, if any.
		/// </summary>
		public event Action<IDragDropContainer, UICaravanDragDropItem> ItemDropped;

		#endregion

		#region Properties

		/// <summary>
		/// What a drop at the current place would do; set by the containers the item is dragged over.
		/// </summary>
		public DragDropVisualMode VisualMode { get; set; }

		#endregion

		#region Public

		/// <summary>
		/// Starts dragging the item at once, as if the pointer had started the drag on it.
		/// </summary>
		public void InitializeDragDrop()
		{
			mPressed = true;
			StartDragging();
		}

		/// <summary>
		/// Plays the sound of a drop.
		/// </summary>
		public virtual void PlayDropFx()
		{
			if (dropSfx)
			{
				AudioManager.Play(dropSfx);
			}
		}

		#endregion

		#region NGUI

		/// <summary>
		/// Called by NGUI when the item is clicked.
		/// </summary>
		protected virtual void OnClick()
		{
		}

		private void OnDoubleClick()
		{
			if (interactable)
			{
				HandleDoubleClick();
			}
		}

		/// <summary>
		/// Called when the item is double-clicked.
		/// </summary>
		protected virtual void HandleDoubleClick()
		{
		}

		protected override void OnDragDropStart()
		{
			dragStartParent = mTrans.parent;
			dragStartPosition = mTrans.localPosition;

			base.OnDragDropStart();

			if (DragDropStart != null)
			{
				DragDropStart(this);
			}
		}

		protected override void OnDragDropRelease(GameObject surface)
		{
			IDragDropContainer container = surface ? surface.GetComponentInParent<IDragDropContainer>() : null;
			UICaravanDragDropItem targetItem = surface ? surface.GetComponent<UICaravanDragDropItem>() : null;

			base.OnDragDropRelease(surface);

			if (resetPositionOnDrop && dragStartParent)
			{
				mTrans.parent = dragStartParent;
				mTrans.localPosition = dragStartPosition;
				NGUITools.MarkParentAsChanged(gameObject);

				UIGrid grid = NGUITools.FindInParents<UIGrid>(dragStartParent);
				if (grid)
				{
					grid.repositionNow = true;
				}

				UITable table = NGUITools.FindInParents<UITable>(dragStartParent);
				if (table)
				{
					table.repositionNow = true;
				}
			}

			VisualMode = DragDropVisualMode.None;

			if (targetItem && targetItem != this)
			{
				targetItem.OnItemDropped(container, this);
			}
			else if (container != null && container.CanDropItem(this))
			{
				PlayDropFx();
				container.OnItemDropped(this);
			}

			if (DragDropRelease != null)
			{
				DragDropRelease(this, surface);
			}
		}

		#endregion

		#region Pool

		/// <summary>
		/// Called by the GameObjectPool when the item is given back: the item forgets its listeners.
		/// </summary>
		protected virtual void OnReturnedToPool()
		{
			DragDropStart = null;
			DragDropRelease = null;
			ItemDropped = null;
			VisualMode = DragDropVisualMode.None;
		}

		#endregion

		private void OnItemDropped(IDragDropContainer container, UICaravanDragDropItem item)
		{
			if (ItemDropped != null)
			{
				item.PlayDropFx();
				ItemDropped(container, item);
			}
		}
	}
}
