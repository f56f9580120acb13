namespace Caravan.Trading
{
    /// <summary>
    /// This enumeration describes what can go wrong during a business.
    /// </summary>
    public enum TradeError
    {
        /// <summary>
        /// None is zero, so a default-initialized result reads as no error.
        /// </summary>
        None,
        NotEnoughCredits,
        TraderNotEnoughCredits
    }
}
