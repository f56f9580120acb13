/*
 * Persists the chosen localisation language in player prefs. At Start, a stored non-empty language
 * is pushed into the localizer, and only afterwards is the change event subscribed, so that first
 * push is not written back. Each later language change is saved at once.
 */
using UnityEngine;

namespace Caravan.Localization
{
    [AddComponentMenu("Caravan/Localization/LanguageSettings")]
    public sealed class LanguageSettings : CachedMonoBehaviour
    {
        private string CurrentLanguage
        {
            get
            {
                return PlayerPrefsManager.GetString("Options.Language");
            }
            set
            {
                PlayerPrefsManager.SetString("Options.Language", value);
                PlayerPrefsManager.Save();
            }
        }

        private void Start()
        {
            if (string.IsNullOrEmpty(CurrentLanguage) == false)
            {
                Localizer.Instance.CurrentLanguage = CurrentLanguage;
            }

            Localizer.OnLanguageChangedEvent += HandleLanguageChangedEvent;
        }

        private void HandleLanguageChangedEvent()
        {
            CurrentLanguage = Localizer.Instance.CurrentLanguage;
        }
    }
}
