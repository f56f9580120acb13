namespace Caravan.Agent
{
    /// <summary>
    /// The people an agent belongs to.
    /// </summary>
    public enum Culture
    {
        Nabateans
    }
}
