/*
 * Holds a serialized localization id and returns its translated text through Localizer each time
 * it is read.
 */
using UnityEngine;
// ReSharper disable once CheckNamespace
namespace elbeRo.Localization
{
    [System.Serializable]
    public class LocalizationSelector
    {
        [VerifyLocalizationAvailable] [SerializeField] string locaID = string.Empty;
        [SerializeField] string filter = string.Empty;

        public LocalizationSelector(string filter = null)
        {
            // Calling without an argument stores null, replacing the empty initial value.
            this.filter = filter;
        }

        public string LocaID
        {
            get
            {
                return locaID;
            }
        }

        public string LocalizedString
        {
            get
            {
                // The text is looked up again on every access; nothing is cached.
                return Localizer.Get(LocaID);
            }
        }
    }
}
