/*
 * Gives runtime access to build-time player values stored in a ScriptableObject, loaded from a
 * Resources asset named "build". Each of the four static properties returns its dedicated
 * serialized field when that field is non-empty. Otherwise it looks up the same name in the
 * key/value list. Get and HasKey expose that list by key. The asset is loaded on first use and
 * cached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace elbeRo
{
	public class RuntimePlayerSettings : ScriptableObject 
	{
		[SerializeField]
		private string companyName;
		[SerializeField]
		private string productName;
		[SerializeField]
		private string bundleVersion;
		[SerializeField]
		private string bundleIdentifier;
		
		[System.Serializable]
		private class Pair
		{
			public string key;
			public string value;
		}
		
		[SerializeField]
		private List<Pair> data = new List<Pair>();
		
		private static RuntimePlayerSettings instance;
		
		public static string CompanyName
		{
			get
			{
				if(!string.IsNullOrEmpty(Instance.companyName))
					return Instance.companyName;
				return Get("companyName", string.Empty);
			}
		}
		
		public static string ProductName
		{
			get
			{
				if(!string.IsNullOrEmpty(Instance.productName))
					return Instance.productName;
				return Get("productName", string.Empty);
			}
		}
		
		public static string BundleIdentifier
		{
			get
			{
				if(!string.IsNullOrEmpty(Instance.bundleIdentifier))
					return Instance.bundleIdentifier;
				return Get("bundleIdentifier", string.Empty);
				
			}
		}
		
		public static string BundleVersion
		{
			get
			{
				if(!string.IsNullOrEmpty(Instance.bundleVersion))
					return Instance.bundleVersion;
				return Get("bundleVersion", string.Empty);
			}
		}
		
		private string GetData(string key, string defaultData)
		{
			// A key present with an empty value falls back to the default, so HasKey can be true
			// while Get returns the default.
			Pair pair = GetData(key);
			if( pair !=null && !string.IsNullOrEmpty(pair.value))
				return pair.value;
			return defaultData;
		}
		
		private Pair GetData(string key)
		{
			var count = data.Count;
			for(int i = 0; i < count; ++i)
			{
				var pair = data[i];
				// The first entry with an exactly matching (ordinal) key wins.
				if(pair.key.Equals(key))
					return pair;
			}
			return null;
		}
		
		
		private bool HasKeyInternal(string key)
		{
			var count = data.Count;
			for(int i = 0; i < count; ++i)
			{
				var pair = data[i];
				if(pair.key.Equals(key))
					return true;
			}
			return false;
		}
		
		public static string Get(string key, string defaultValue = "")
		{
			return Instance.GetData(key, defaultValue);
		}
		
		public static bool HasKey(string key)
		{
			return Instance.HasKeyInternal(key);
		}
		
		private static string fileName = "build";
		
		private static RuntimePlayerSettings Instance
		{
			get
			{
				if(instance == null)
				{					
					// If the asset is missing, instance stays null and loading is retried on the
					// next access; callers such as CompanyName then dereference null.
					instance = Resources.Load(fileName, typeof(RuntimePlayerSettings)) as RuntimePlayerSettings;
				}
				return instance;
			}
		}	
	}
}
