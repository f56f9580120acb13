/*
 * Wraps Unity PlayerPrefs with optional encryption and change notification. Without a secret,
 * values go straight to PlayerPrefs under the plain key. With a non-empty secret, each value is
 * turned into a string, encrypted with the shared DESEncryption instance, and stored as a string
 * under key.ToMD5(). Every setter ends in NotifyKeyHasChanged. Getters that take a default fall
 * back to it on a missing key, failed decryption or failed parse; the others fall back to zero,
 * false or null. Objects are stored as strings made by CustomSerializer.
 */
using UnityEngine;
using System;
using elbeRo;


public static class PlayerPrefsManager
{
	public static event Action<string> OnChanged;
	public static event Action<string> OnDeleteKey;
	public static event Action OnDeleteAll;

	static DESEncryption desEncryption = new DESEncryption();
	
	/// <summary>
	/// 全PlayerPrefs消去
	/// </summary>
	public static void DeleteAll()
	{
		// Written to disk at once. Only OnDeleteAll is raised; no per-key OnChanged or
		// PlayerPrefsEvent follows.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();

		//キー値を再度活かす対策としてノーティフィケーションする
		if (OnDeleteAll != null)
			OnDeleteAll();
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// キーの値削除
	/// </summary>
	/// <param name="key">Key.</param>
	public static void DeleteKey(string key)
	{
		// Removes only the entry under the key as given, then raises OnDeleteKey before OnChanged;
		// no PlayerPrefsEvent is sent.
		PlayerPrefs.DeleteKey(key);

		if (OnDeleteKey != null)
			OnDeleteKey(key);
		
		if (OnChanged != null)
			OnChanged(key);
	}

	public static bool HasKey(string key, bool isEncrypted = false)
	{
		// Encrypted values are stored under key.ToMD5(), so the flag selects which stored key is
		// tested.
		return isEncrypted ? PlayerPrefs.HasKey(key.ToMD5()) : PlayerPrefs.HasKey(key);
	}
	
	public static void NotifyKeyHasChanged(string key)
	{
		// Listeners on EventSystem, such as PerformanceDisplay for ShowFPS, hear the change before
		// OnChanged subscribers do.
		EventSystem.Instance.SendEvent(
			ObjectPoolManager.CreateObject<PlayerPrefsEvent>(e => e.Key = key)
			);

		if (OnChanged != null)
			OnChanged(key);
	}


	public static void SetInt(string key, int value, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			PlayerPrefs.SetInt(key, value);
		}
		else
		{
			var encKey = desEncryption.Encrypt(value.ToString(), encryptionSecret);
			PlayerPrefs.SetString(key.ToMD5(), encKey);
		}

		NotifyKeyHasChanged(key);
	}

	public static void SetFloat(string key, float value, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			PlayerPrefs.SetFloat(key, value);
		}
		else
		{
			var encKey = desEncryption.Encrypt(value.ToString(), encryptionSecret);
			PlayerPrefs.SetString(key.ToMD5(), encKey);
		}
		
		NotifyKeyHasChanged(key);
	}

	public static void SetString(string key, string value, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			PlayerPrefs.SetString(key, value);
		}
		else
		{
			var encKey = desEncryption.Encrypt(value, encryptionSecret);
			PlayerPrefs.SetString(key.ToMD5(), encKey);
		}
		
		NotifyKeyHasChanged(key);
	}

	public static void SetBool(string key, bool value, string encryptionSecret = null)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			// Plain bools are stored as 1 or 0, and GetBool treats only 1 as true.
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
		else
		{
			// Encrypted bools are stored as the text from bool.ToString, which bool.TryParse reads
			// back.
			var encKey = desEncryption.Encrypt(value.ToString(), encryptionSecret);
			PlayerPrefs.SetString(key.ToMD5(), encKey);
		}
		
		NotifyKeyHasChanged(key);
	}

	public static int GetInt(string key, int defaultValue, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}
		else
		{
			var md5 = key.ToMD5();
			// md5 is already the stored key, so HasKey is told not to hash it again.
			if (HasKey(md5, false))
			{
				var encKey = PlayerPrefs.GetString(md5);
				string result = string.Empty;
				if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
				{
					int val = defaultValue;
					// A decrypted string that is not an int, such as "abc", falls through to
					// defaultValue.
					if (int.TryParse(result, out val))
					{
						return val;
					}
				}
			}
		}
		return defaultValue;
	}

	public static bool GetBool(string key, bool defaultValue, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}
		else
		{
			var md5 = key.ToMD5();
			if (HasKey(md5, false))
			{
				var encKey = PlayerPrefs.GetString(md5);
				string result = string.Empty;
				if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
				{
					bool val = defaultValue;
					if (bool.TryParse(result, out val))
					{
						return val;
					}
				}
			}
		}
		return defaultValue;
	}

	public static float GetFloat(string key, float defaultValue, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}
		else
		{
			var md5 = key.ToMD5();
			if (HasKey(md5, false))
			{
				var encKey = PlayerPrefs.GetString(md5);
				string result = string.Empty;
				if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
				{
					float val = defaultValue;
					if (float.TryParse(result, out val))
					{
						return val;
					}
				}
			}
		}
		return defaultValue;
	}

	public static string GetString(string key, string defaultValue, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}
		else
		{
			var md5 = key.ToMD5();
			if (HasKey(md5, false))
			{
				var encKey = PlayerPrefs.GetString(md5);
				string result = string.Empty;
				if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
				{
					return result;
				}
			}
		}
		return defaultValue;
	}

	/// <summary>
	/// Unlike the overload with a default, this one has no HasKey check. Whatever PlayerPrefs
	/// returns goes straight to TryDecrypt, and any failure yields 0.
	/// </summary>
	public static int GetInt(string key, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetInt(key);
		}
		else
		{
			var encKey = PlayerPrefs.GetString(key.ToMD5());
			string result = string.Empty;
			if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
			{
				int val = 0;
				if (int.TryParse(result, out val))
				{
					return val;
				}
			}
		}
		return 0;
	}

	public static float GetFloat(string key, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetFloat(key);
		}
		else
		{
			var encKey = PlayerPrefs.GetString(key.ToMD5());
			string result = string.Empty;
			if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
			{
				float val = 0.0f;
				if (float.TryParse(result, out val))
				{
					return val;
				}
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// A call with two strings binds here rather than to the overload with defaultValue, because C#
	/// prefers the candidate that needs no omitted optional argument. The second string is then
	/// read as a secret.
	/// </summary>
	public static string GetString(string key, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetString(key);
		}
		else
		{
			var encKey = PlayerPrefs.GetString(key.ToMD5());
			string result = string.Empty;
			if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
			{
				return result;
			}
		}
		// Reached only when decryption fails.
		return null;
	}

	public static bool GetBool(string key, string encryptionSecret = null)
	{
		if (string.IsNullOrEmpty(encryptionSecret))
		{
			return PlayerPrefs.GetInt(key) == 1;
		}
		else
		{
			var encKey = PlayerPrefs.GetString(key.ToMD5());
			string result = string.Empty;
			if (desEncryption.TryDecrypt(encKey, encryptionSecret, out result))
			{
				bool val = false;
				if (bool.TryParse(result, out val))
				{
					return val;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 値の保存取得含めデフォルト値も設定出来る
	/// ただし指定のデフォルト値が初めて設定されるケースの場合、クラスのDefaultConstructorがあること
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	/// <param name="encryptionSecret">Encryption secret.</param>
	public static T GetObject<T>(string key, T defaultValue, string encryptionSecret = null)
		where T : class
	{	
		//存在しない場合にはデフォルト値設定、
		if (!HasKey(key, !string.IsNullOrEmpty(encryptionSecret)))
		{
			// On a missing key the default is serialized and stored, so a first read writes to
			// PlayerPrefs and fires the change notifications.
			SetObject(key, defaultValue, encryptionSecret);
		}
		else
		{
			var ret = GetObject<T>(key, encryptionSecret);
			// An empty or undecryptable stored string comes back as null, and defaultValue is then
			// returned without being written back.
			if (ret == default(T))
			{
				return defaultValue;
			}
			else
			{
				return ret;
			}
		}
		
		return defaultValue;
	}

	public static T GetObject<T>(string key, string encryptionSecret = null)
	{
		// Two string arguments select GetString(key, encryptionSecret), so an empty or missing
		// value becomes default(T) instead of being deserialized.
		string json = GetString(key, encryptionSecret);
		if (!string.IsNullOrEmpty(json))
		{
			return CustomSerializer.DeserializeFromString<T>(json);
		} 
		else
		{
			return default(T);
		}
	}

	public static void SetObject(string key, object value, string encryptionSecret = null)
	{
		string buff = CustomSerializer.SerializeToString(value);
		// Goes through SetString, so objects get the same encryption, key.ToMD5() storage and
		// notifications as strings.
		SetString(key, buff, encryptionSecret);
	}


}
