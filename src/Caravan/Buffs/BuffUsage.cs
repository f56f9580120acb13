using System;

namespace Caravan.Buffs
{
    /// <summary>
    /// Where a status effect component is used: in the world (caravan stats) or in the encounters (hero stats).
    /// </summary>
    [Flags]
    public enum BuffUsage
    {
        World = 1 << 0,
        Encounter = 1 << 1
    }
}
