/*
 * Route quality bits 1, 2 and 4; shifting by zero leaves each value unchanged.
 */
using System;

namespace Caravan.Route
{
	[Flags]
	public enum RouteQuality
	{
		Low = 1 << 0,
		Medium = 2 << 0,
		High = 4 << 0
	}
}
