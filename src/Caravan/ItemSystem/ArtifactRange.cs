/*
 * Artifact range targets; Self is zero and therefore the default value.
 */
namespace Caravan.ItemSystem
{
    public enum ArtifactRange
    {
        Self,
        Caravan
    }
}
