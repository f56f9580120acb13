using System.Security.Cryptography;
using System.Text;

namespace elbeRo
{
	public static class MD5StringExtension
	{
		/// <summary>
		/// The MD5 hash of the UTF-8 bytes of the string, as 32 lower-case hex digits.
		/// </summary>
		public static string ToMD5(this string value)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty));
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++)
				builder.Append(hash[i].ToString("x2"));
			return builder.ToString();
		}
	}
}
