/*
 * Combinable reasons an item cannot be equipped; None is zero, so any set bit marks a failure.
 */
using System;

namespace Caravan.ItemSystem
{
	[Flags]
	public enum ItemEquipError
	{
		None = 0 << 0,
        NotEquipable = 1 << 0,
        WrongProfession = 1 << 1,
        LevelToLow = 1 << 2,
        SameArtifact = 1 << 3,
        IsNull = 1 << 4,
        NotAnArtifact = 1 << 5,
        DoesNotOwnItem = 1 << 6
	}
}
