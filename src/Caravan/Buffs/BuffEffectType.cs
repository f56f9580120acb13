using System;

namespace Caravan.Buffs
{
    /// <summary>
    /// Whether a buff is good or bad for whom it is placed on.
    /// </summary>
    [Flags]
    public enum BuffEffectType
    {
        Positive = 1 << 0,
        Negative = 1 << 1,
        All = Positive | Negative
    }
}
