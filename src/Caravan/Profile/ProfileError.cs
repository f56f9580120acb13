/*
 * Profile error flags; None is zero and NameIsEmpty is the only set bit.
 */
using System;

namespace Caravan.Profile
{
	[Flags]
	public enum ProfileError
	{
		None = 0 << 0,
		NameIsEmpty = 1 << 0
	}
}
