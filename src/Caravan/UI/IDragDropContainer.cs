/*
 * Contract for UI drop targets: events pass the container and the item on drop, drag over and drag
 * out, CanDropItem decides acceptance, and a Transform is exposed for reparenting.
 */
using System;
using UnityEngine;

namespace Caravan.UI
{
	public interface IDragDropContainer
	{
		event Action<IDragDropContainer, UICaravanDragDropItem> ItemDropped;
		event Action<IDragDropContainer, UICaravanDragDropItem> ItemDragOver;
		event Action<IDragDropContainer, UICaravanDragDropItem> ItemDragOut;
		bool CanDropItem(UICaravanDragDropItem item);
		void OnItemDropped(UICaravanDragDropItem item);
		Transform ReparentTarget { get; }
	}

}
