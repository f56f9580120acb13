namespace elbeRo.Statemachine
{
    /// <summary>
    /// Comparisons by <see cref="Comparer"/> for the conditions.
    /// </summary>
    public static class StatemachineUtils
    {
        public static bool CompareFloat(float a, float b, Comparer comparer)
        {
            switch (comparer)
            {
                case Comparer.NotEqual: return a != b;
                case Comparer.Equal: return a == b;
                case Comparer.Less: return a < b;
                case Comparer.LessOrEqual: return a <= b;
                case Comparer.Greater: return a > b;
                case Comparer.GreaterOrEqual: return a >= b;
                default: return false;
            }
        }

        public static bool CompareInt(int a, int b, Comparer comparer)
        {
            switch (comparer)
            {
                case Comparer.NotEqual: return a != b;
                case Comparer.Equal: return a == b;
                case Comparer.Less: return a < b;
                case Comparer.LessOrEqual: return a <= b;
                case Comparer.Greater: return a > b;
                case Comparer.GreaterOrEqual: return a >= b;
                default: return false;
            }
        }

        /// <summary>
        /// Compares two strings ordinally.
        /// </summary>
        public static bool CompareString(string a, string b, Comparer comparer)
        {
            return CompareInt(string.CompareOrdinal(a, b), 0, comparer);
        }
    }
}
