using Caravan.Agent;
using Caravan.Buffs;
using Caravan.Trading;
using UnityEngine;

namespace Caravan.Duel
{
	/// <summary>
	/// A haggle over a shopping cart: the heroes duel with their barter stats (aggressive, rational, emotional).
	/// The final result becomes a discount on the cart (see <see cref="GetDiscount"/>).
	/// </summary>
	public class Barter : AbstractDuel
	{
		/// <summary>
		/// The largest discount, in percent, that a barter can win or lose.
		/// </summary>
		private const int MaxDiscount = 50;

		private ShoppingCart shoppingCart;

		public Barter(HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, int numberOfRounds, ShoppingCart shoppingCart)
			: base(playerHeroRecord, opponentHeroRecord, numberOfRounds)
		{
			this.shoppingCart = shoppingCart;
		}

		public override DuelType Type => DuelType.Barter;

		public ShoppingCart ShoppingCart => shoppingCart;

		public override IntStat[] GetStats(HeroRecord heroRecord)
		{
			HeroAttributes attributes = heroRecord.Attributes;
			return new IntStat[3] { attributes.aggressive, attributes.rational, attributes.emotional };
		}

		/// <summary>
		/// The discount in percent that a barter's final result gives: one percent per point, positive in favour
		/// of the player, at most <see cref="MaxDiscount"/> either way.
		/// </summary>
		public static int GetDiscount(int finalResult)
		{
			return Mathf.Clamp(finalResult, -MaxDiscount, MaxDiscount);
		}

		/// <summary>
		/// Performs the trade of the shopping cart with the given discount in percent.
		/// </summary>
		public static BarterError AcceptShoppingCart(ShoppingCart shoppingCart, int discountPercentage = 0)
		{
			TradeError tradeError = shoppingCart.Accept(discountPercentage);

			if (tradeError == TradeError.None)
			{
				return BarterError.OK;
			}

			return (tradeError & TradeError.NotEnoughCredits) == TradeError.NotEnoughCredits ? BarterError.NotEnoughCredits : BarterError.TraderNotEnoughCredits;
		}
	}
}
