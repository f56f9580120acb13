/*
 * Picks a Unity quality level at runtime from the hardware and screen size, then applies per-level
 * custom settings from a Resources asset named "qualitySettings". AutoChooseQualityLevel scores
 * the device, sets the level, and if the asset loads, writes its shaderLOD value into
 * Shader.globalMaximumLOD. Per-level key/value pairs live in customQualitySettings, indexed by
 * quality level, with values stored as strings and read back through CustomSerializer.
 * GetCustomData reads them for the current or a given level, and falls back to the supplied
 * default when the asset is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using Zallelia.Dbtool.Client;
using elbeRo.Attributes;

namespace elbeRo.Rendering
{
	[QualitySetting(DefaultValue=300, Key="shaderLOD", Type=typeof(int))]
	public class RuntimeQualitySettings : ScriptableObject 
	{
		[System.Serializable]
		public class CustomQualitySettings
		{
			[SerializeField]
			List<Pair> data = new List<Pair>();

			[HideInInspector]
			[SerializeField]
			int enableBuildTargetGroups = -1;

			/// <summary>
			/// Returns the default when the key is absent or its stored string is null or empty;
			/// otherwise the deserialized object is cast to T, so a stored value of another type
			/// throws an InvalidCastException.
			/// </summary>
			T GetData<T>(string key, T defaultData)
			{
				Pair tmp = GetData(key);
				if(tmp != null && !string.IsNullOrEmpty(tmp.value))
				{
					return (T)CustomSerializer.DeserializeFromString(tmp.value);
				}
				else
				{
					return defaultData;
				}
			}
			
			/// <summary>
			/// Linear scan that returns the first matching pair, so with duplicate keys the
			/// earliest entry wins.
			/// </summary>
			Pair GetData(string key)
			{
				var count = data.Count;
				for (var i = 0; i < count; i++)
				{
					Pair pair = data[i];
					if (pair.key.Equals(key))
					{
						return pair;
					}
				}

				return null;
			}
			
			bool HasKeyInternal(string key)
			{
				var count = data.Count;
				for (var i = 0; i < count; i++)
				{
					Pair pair = data[i];
					if (pair.key.Equals(key))
					{
						return true;
					}
				}
				
				return false;
			}

			/// <summary>
			/// The Optional attribute lets callers omit defaultValue, in which case default(T) is
			/// passed.
			/// </summary>
			public T Get<T>(string key, [System.Runtime.InteropServices.Optional] T defaultValue)
			{
				return GetData(key, defaultValue);
			}

			public bool HasKey(string key)
			{
				return HasKeyInternal(key);
			}

			[System.Serializable]
			class Pair
			{
				[SerializeField]
				public string key;
				
				[SerializeField]
				public string value;				
			}
		}

		static RuntimeQualitySettings instance;
		[SerializeField, HideInInspector]
		CustomQualitySettings[] customQualitySettings = new CustomQualitySettings[]{};

		static string fileName = "qualitySettings";

		static RuntimeQualitySettings Instance
		{
			get
			{
				if(!instance)
				{
					instance = Resources.Load(fileName, typeof(RuntimeQualitySettings)) as RuntimeQualitySettings;
				}
				return instance;
			}
		}

		void OnEnable()
		{
			name = "qualitySettings";
		}

		public static void AutoChooseQualityLevel ()
		{
			int comp = SystemInfo.graphicsShaderLevel;
			int perf = -1;
			int gpu = SystemInfo.graphicsMemorySize;
			int cpu = SystemInfo.processorCount;

			//Performance
			if (perf < 0)
			{
				// Worked example: shader level 30 gives 3000, 4 cores doubles it to 6000, and 1024
				// MB of graphics memory doubles it again to 12000.
				if (comp < 10)		perf = 1000;
				else if (comp < 20)	perf = 1300;
				else if (comp < 30)	perf = 2000;
				else				perf = 3000;

				if (cpu >= 6)		perf *= 3;
				else if (cpu >= 3)	perf *= 2;

				if (gpu >= 512)			perf *= 2;
				else if (gpu <= 128)	perf /= 2;				
			}

			//Content size
			var x = Screen.width;
			var y = Screen.height;
			// For 1920x1080 this is (2073600 + 120000) * 0.00003 = about 65.8.
			var size = ((x * y + 120000) * 0.00003f);

			//Quality levels
			float[] competitiveness = new float[]
			 { 5, 30, 80, 130, 200, 320 };

			//Setup
			var count = QualitySettings.names.Length - 1;
			var  level = 0;
			// The level rises while perf beats size times the next threshold: with perf 12000 and
			// size 65.8, the thresholds are 1974, 5264 and 8554 (passed) and then 13160 (not
			// passed), so the level ends at 3. It never exceeds the last quality-name index.
			while(level < count && perf > size * competitiveness[level + 1])
			{
				++level;
			}

			Debug.Log(string.Format("{0}x{1} need {2} has {3} = {4} level", x, y, size, perf, QualitySettings.names[level]) );

			QualitySettings.SetQualityLevel(level);

			if(Instance)
			{
				Instance.UpdateAllSettings();
			}
		}

		void UpdateAllSettings()
		{
			Shader.globalMaximumLOD = Get<int>("shaderLOD", 300);
		}

		public static T GetCustomData<T>(string key, [System.Runtime.InteropServices.Optional] T defaultValue, int level = -1)
		{
			if(Instance)
			{
				return Instance.Get(key, defaultValue, level);
			}

			return defaultValue;
		}

		T Get<T>(string key, [System.Runtime.InteropServices.Optional] T defaultValue, int level = -1)
		{
			if(Instance)
			{
				// A negative level means the active quality level; either way
				// customQualitySettings must hold an entry for that index.
				return customQualitySettings[level < 0 ? QualitySettings.GetQualityLevel() : level].Get(key, defaultValue);
			}

			return defaultValue;
		}	
	}
}
