using System.Globalization;

/// <summary>
/// Helpers on integers.
/// </summary>
public static class IntExtension
{
	/// <summary>
	/// Formats the integer with the digit grouping of the given culture (e.g. "en-US": 1,234).
	/// </summary>
	public static string IntToStringCulture(this int i, string cultureString)
	{
		return i.ToString("N0", CultureInfo.GetCultureInfo(cultureString));
	}
}
