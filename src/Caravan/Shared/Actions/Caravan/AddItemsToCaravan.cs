/*
 * Adds the items from an inventory settings asset to the local player's caravan inventory when the
 * state is entered.
 */
using Caravan.ItemSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Add Items")]
	public class AddItemsToCaravan : CaravanAction
	{
		#region Parameters

		[SerializeField]
		private InventorySettings items;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			LocalPlayer.Instance.Record.CaravanRecord.Inventory.AddItems(this.items, true);
		}

		#endregion
	}
}
