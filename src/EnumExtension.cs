using System;

/// <summary>
/// Helpers on enums.
/// </summary>
public static class EnumExtension
{
	/// <summary>
	/// Whether all bits of flag are set in value.
	/// </summary>
	public static bool EnumHasFlag<T>(this T value, T flag) where T : struct, Enum
	{
		long bits = Convert.ToInt64(flag);
		return (Convert.ToInt64(value) & bits) == bits;
	}
}
