/*
 * Three artifact rarity tiers; Common is zero and so the default.
 */
namespace Caravan.ItemSystem
{
    public enum ArtifactRarity
    {
        Common,
        Rare,
        Unique
    }
}
