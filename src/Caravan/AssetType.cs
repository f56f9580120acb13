namespace Caravan
{
    /// <summary>
    /// Where the <see cref="AssetManager"/> loads an asset from.
    /// </summary>
    public enum AssetType
    {
        Default,
        Resource,
        WWW
    }
}
