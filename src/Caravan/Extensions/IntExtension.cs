using System.Globalization;



namespace Caravan.Extensions
{
    public static class IntExtension
    {
        /// <summary>
        /// Converts <paramref name="i"/> to a string with included currency symbol.
        /// </summary>
        public static string ToCredits(this int i, string cultureString = null)
        {
            // A null culture falls back to the localized "CultureInfo" entry.
            cultureString = cultureString ?? Localizer.Get("CultureInfo");

            // global:: is required because this class shares the name IntExtension; the number is
            // followed by a space and the symbol.
            return ((global::IntExtension.IntToStringCulture(i, cultureString)) + " ₯");
        }
    }
}
