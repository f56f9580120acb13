namespace Caravan.Utilities
{
    /// <summary>
    /// Unit conversions.
    /// </summary>
    public static class MathUtilities
    {
        /// <summary>
        /// Converts a speed in kilometres per hour to metres per second.
        /// </summary>
        public static float ConvertKMHToMPS(this float kmh)
        {
            return kmh / 3.6f;
        }
    }
}
