using UnityEngine;

namespace Caravan.ItemSystem.Extensions
{
	/// <summary>
	/// A trading good component that is designed specifically for waterskins. Allowing the player to carry water to sell it.
	/// </summary>
	[AddComponentMenu("Waterskin"), DisallowMultipleComponent(typeof(Waterskin))]
	public class Waterskin : TradingGood
	{
		[SerializeField]
		private int maxWaterAmount = 5;

		/// <summary>
		/// Gets the maximum amount of water this waterskin can carry.
		/// </summary>
		/// <value>The maximum water amount.</value>
		public int MaxWaterAmount { get { return maxWaterAmount; } }

		protected override void OnEnable()
		{
			// Base runs first to set hideFlags. The type is then forced on every enable, replacing
			// any value set in the inspector.
			base.OnEnable();

			// Waterskins are always water trading goods.
			type = TradingGoodType.Water;
		}
	}
}
