/// <summary>
/// Fills placeholders of localized texts.
/// </summary>
public static class StringSubstituteExtension
{
	/// <summary>
	/// Replaces the placeholder {KEY} with value. The key may be given with or without its braces.
	/// </summary>
	public static string Substitute(this string text, string key, object value)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(key))
		{
			return text;
		}

		string placeholder = key.StartsWith("{") && key.EndsWith("}") ? key : "{" + key + "}";
		return text.Replace(placeholder, value == null ? string.Empty : value.ToString());
	}
}
