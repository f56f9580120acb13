using System;
using System.Security.Cryptography;
using System.Text;

namespace elbeRo
{
	/// <summary>
	/// DES encryption of strings with a secret, as Base64 text. Key and IV are taken from the MD5 hash of the secret.
	/// </summary>
	public class DESEncryption
	{
		public string Encrypt(string plain, string secret)
		{
			using (DES des = CreateDES(secret))
			{
				byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
				return Convert.ToBase64String(des.EncryptCbc(data, des.IV));
			}
		}

		public bool TryDecrypt(string cipher, string secret, out string plain)
		{
			plain = string.Empty;
			if (string.IsNullOrEmpty(cipher))
				return false;

			try
			{
				using (DES des = CreateDES(secret))
				{
					plain = Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromBase64String(cipher), des.IV));
					return true;
				}
			}
			catch (FormatException)
			{
				return false;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		private static DES CreateDES(string secret)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(secret ?? string.Empty));
			byte[] key = new byte[8];
			byte[] iv = new byte[8];
			Array.Copy(hash, 0, key, 0, 8);
			Array.Copy(hash, 8, iv, 0, 8);

			DES des = DES.Create();
			des.Key = key;
			des.IV = iv;
			return des;
		}
	}
}
