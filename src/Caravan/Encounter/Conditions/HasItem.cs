/*
 * Passes when looking up the item asset in the caravan inventory finds something and hasItem is
 * true, or finds nothing and hasItem is false; with the default of false, it tests that the item
 * is absent.
 */
using Caravan.ItemSystem;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Caravan/Has Item")]
	public class HasItem : CaravanCondition
	{
		[SerializeField]
		[Tooltip("The item that should be possessed or not")]
		private Item item = null;
		
		[SerializeField]
		[Tooltip("Whether the caravan possesses the item or not.")]
		private bool hasItem = false;
		
		public override bool Validate(ConditionContext context = null)
		{
			return (LocalPlayer.Instance.Record.CaravanRecord.Inventory.GetItemOfAssetType(item) != null) == hasItem;
		}
	}
}
