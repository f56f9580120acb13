namespace Caravan.Agent
{
    /// <summary>
    /// What a merchant trades, like the trade types of the interactable points.
    /// </summary>
    public enum MerchantType
    {
        Goods
    }
}
