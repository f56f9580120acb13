using System;

namespace Caravan.Agent
{
    /// <summary>
    /// The profession of a hero: the professions of the player's heroes and those of the enemies.
    /// Flags, so that items, consumables and trainers can name several professions.
    /// </summary>
    [Flags]
    public enum HeroProfessionType
    {
        CaravanMaster = 1 << 0,
        Merchant = 1 << 1,
        Scout = 1 << 2,
        Sage = 1 << 3,
        Mercenary = 1 << 4,
        Thief = 1 << 5,
        Bandit = 1 << 6,
        Assassin = 1 << 7,
        WildAnimal = 1 << 8,
        Djinn = 1 << 9,
        Ghoul = 1 << 10,
        Trainer = 1 << 11
    }
}
