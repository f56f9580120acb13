/*
 * Stores translated strings as entries, each an id with per-language values, together with the
 * localization settings, and can list every language those entries use.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class LocalizationAsset : ScriptableObject
{
    [System.Serializable]
    public class LocalizationData
    {
        [System.Serializable]
        public class LanguageValue
        {
            public string language;
            public string value;
        }

        public string id;
        /// <summary>
        /// One entry per id, where each value pairs a language name with its text.
        /// </summary>
        public LanguageValue[] values;
    }

    [HideInInspector]
    [SerializeField]
    private LocalizationData[] localizationData;

    [SerializeField]
    private LocalizationSettings settings;

    [SerializeField]
    private Object localizationTable;

    public LocalizationData[] Data
    {
        get
        {
            return localizationData;
        }
    }

    public LocalizationSettings Settings
    {
        get
        {
            return settings;
        }
    }

    public string[] GetAllLanguages()
    {
        // A set is used so a language shared by many entries appears only once; the array follows
        // the set's order, not the data's.
        HashSet<string> result = new HashSet<string>();

        // With no data at all, the result is an empty array.
        if (localizationData != null)
        {
            for (int i = 0, n = localizationData.Length; i < n; i++)
            {
                LocalizationData data = localizationData[i];

                for (int j = 0, m = data.values.Length; j < m; j++)
                {
                    LocalizationData.LanguageValue lang = data.values[j];
                    result.Add(lang.language);
                }
            }
        }

        return result.ToArray<string>();
    }
}
