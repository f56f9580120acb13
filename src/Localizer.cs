using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the localized text of a key in the current language, from the <see cref="LocalizationAsset"/> at
/// Resources/Localization. Setting <see cref="CurrentLanguage"/> broadcasts the Unity message "OnLocalize" (with the
/// Localizer as argument) to every active object and raises <see cref="OnLanguageChangedEvent"/>.
/// </summary>
[AddComponentMenu("")]
public class Localizer : AutoCreatedMonoBehaviourSingleton<Localizer>
{
	/// <summary>
	/// Resources path of the localization table.
	/// </summary>
	public const string AssetPath = "Localization";

	/// <summary>
	/// Raised after the current language has changed.
	/// </summary>
	public static event Action OnLanguageChangedEvent;

	private LocalizationAsset asset;
	private bool loaded;
	private readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();
	private readonly List<string> languages = new List<string>();
	private string defaultLanguage;
	private string currentLanguage;

	/// <summary>
	/// The language that texts are given in. Only languages of the table can be set.
	/// </summary>
	public string CurrentLanguage
	{
		get
		{
			Load();
			return currentLanguage;
		}
		set
		{
			Load();
			if (string.IsNullOrEmpty(value) || value == currentLanguage)
			{
				return;
			}

			if (!languages.Contains(value))
			{
				Debug.LogWarning(string.Format("Localizer: the language \"{0}\" is not in the localization table.", value));
				return;
			}

			currentLanguage = value;

			foreach (GameObject root in FindObjectsOfType<GameObject>())
			{
				if (root.transform.parent == null)
				{
					root.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
				}
			}

			if (OnLanguageChangedEvent != null)
			{
				OnLanguageChangedEvent();
			}
		}
	}

	/// <summary>
	/// The localized text of key in the current language (or in language, when given).
	/// </summary>
	public static string Get(string key, string language = null)
	{
		return Instance.GetLocalizedString(key, language);
	}

	/// <summary>
	/// The localized text of key in the current language (or in language, when given). Falls back to the default
	/// language, then to any language that has the key, then to the key itself.
	/// </summary>
	public string GetLocalizedString(string key, string language = null)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		Load();

		string value;
		if (TryGet(language ?? currentLanguage, key, out value) || TryGet(defaultLanguage, key, out value))
		{
			return value;
		}

		for (int i = 0; i < languages.Count; i++)
		{
			if (TryGet(languages[i], key, out value))
			{
				return value;
			}
		}

		return key;
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		Load();
	}

	private bool TryGet(string language, string key, out string value)
	{
		Dictionary<string, string> table;
		value = null;
		return language != null && tables.TryGetValue(language, out table) && table.TryGetValue(key, out value);
	}

	/// <summary>
	/// Reads the table once: the languages (without the ignored ones), the default language and the start language.
	/// </summary>
	private void Load()
	{
		if (loaded)
		{
			return;
		}
		loaded = true;

		asset = Resources.Load<LocalizationAsset>(AssetPath);
		if (asset == null)
		{
			Debug.LogWarning("Localizer: no LocalizationAsset at Resources/" + AssetPath + "; keys are shown as they are.");
			return;
		}

		LocalizationSettings settings = asset.Settings;
		HashSet<string> ignored = new HashSet<string>();
		if (settings != null && settings.IgnoredLanguages != null)
		{
			ignored.UnionWith(settings.IgnoredLanguages);
		}

		LocalizationAsset.LocalizationData[] data = asset.Data;
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] == null || data[i].id == null || data[i].values == null)
				{
					continue;
				}

				for (int j = 0; j < data[i].values.Length; j++)
				{
					LocalizationAsset.LocalizationData.LanguageValue languageValue = data[i].values[j];
					if (languageValue == null || string.IsNullOrEmpty(languageValue.language) || ignored.Contains(languageValue.language))
					{
						continue;
					}

					Dictionary<string, string> table;
					if (!tables.TryGetValue(languageValue.language, out table))
					{
						table = new Dictionary<string, string>();
						tables.Add(languageValue.language, table);
						languages.Add(languageValue.language);
					}
					table[data[i].id] = languageValue.value ?? string.Empty;
				}
			}
		}

		defaultLanguage = settings != null && languages.Contains(settings.DefaultLanguage) ? settings.DefaultLanguage
			: languages.Count > 0 ? languages[0] : null;

		string systemLanguage = Application.systemLanguage.ToString();
		currentLanguage = (settings == null || settings.Automatic) && languages.Contains(systemLanguage) ? systemLanguage : defaultLanguage;
	}
}
