using System;

namespace Caravan.Buffs
{
    /// <summary>
    /// Whom a buff component affects, seen from the hero the buff is placed on.
    /// </summary>
    [Flags]
    public enum BuffRange
    {
        Hero = 1 << 0,
        SubCaravan = 1 << 1,
        Caravan = 1 << 2,
        Opponent = 1 << 3
    }
}
