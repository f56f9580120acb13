namespace Caravan.Agent
{
    /// <summary>
    /// The kind of a pack animal.
    /// </summary>
    public enum AnimalType
    {
        Goat,
        Donkey,
        Dromedary,
        Horse,
        FlyingCarpet
    }
}
