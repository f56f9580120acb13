namespace Caravan.Duel
{
	/// <summary>
	/// The result of accepting a shopping cart through <see cref="Barter.AcceptShoppingCart"/>.
	/// </summary>
	public enum BarterError
	{
		OK,
		NotEnoughCredits,
		TraderNotEnoughCredits
	}
}
