/*
 * Times of day as combinable bits, so one value may hold several periods.
 */
using System;

namespace Caravan.GameTime
{
	[Flags]
	public enum DayPeriod
	{
		Morning = 1 << 0,
		Noon = 1 << 1,
		Evening = 1 << 2,
		Night = 1 << 3
	}
}
