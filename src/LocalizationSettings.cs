/*
 * Plain serialized localization settings: a default language, languages to ignore, an automatic
 * flag and per-language font replacements, all read-only from code.
 */
using UnityEngine;

[System.Serializable]
public class FontReference
{
    public string language;
    public UIFont reference;
}

[System.Serializable]
public class FontLocalization
{
    /// <summary>
    /// Each mapping pairs a base font with the font to use for each language listed in
    /// replacements.
    /// </summary>
    public UIFont font;
    public FontReference[] replacements;
}

[System.Serializable]
public class LocalizationSettings
{
    [SerializeField]
    private string defaultLanguage;
    [SerializeField]
    private FontLocalization[] languageFontMapping;
    [SerializeField]
    private string[] ignoredLanguages;
    /// <summary>
    /// Starts as true for newly created instances.
    /// </summary>
    [SerializeField]
    private bool automatic = true;

    public bool Automatic
    {
        get
        {
            return automatic;
        }
    }

    public string DefaultLanguage
    {
        get
        {
            return defaultLanguage;
        }
    }

    public FontLocalization[] LanguageFontMapping
    {
        get
        {
            return languageFontMapping;
        }
    }

    public string[] IgnoredLanguages
    {
        get
        {
            return ignoredLanguages;
        }
    }
}
