/*
 * Item quality levels as distinct bits, so several can combine.
 */
using System;

namespace Caravan.ItemSystem
{
	[Flags]
	public enum ItemQuality
	{
		Low = 1 << 0,
		Average = 1 << 1,
		High = 1 << 2
	}
}
