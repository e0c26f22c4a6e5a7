namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers
{
    /// <summary>
    /// Provides helper methods for list values.
    /// Lists can be used in a number of ImpactManager calls;
    /// this allows values to be passed in the from <c>[one,two,three]</c>.
    /// </summary>
    public sealed class ListValueUtils
    {
        /// <summary>
        /// Determines if the value starts with [ and ends with ]
        /// </summary>
        /// <param name="inputValue">The value to check.</param>
        /// <returns><c>True</c> if the values starts and ends with square brackets,
        /// otherwise <c>false</c></returns>
        public static bool IsList(string inputValue)
        {
            // Both checks trim first, so "  [a,b] " counts as a list. A null input throws rather
            // than returning false.
            return inputValue.Trim().StartsWith("[", System.StringComparison.OrdinalIgnoreCase)
                && inputValue.Trim().EndsWith("]", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Removes the leading and trailing square brackets from the list.
        /// If the list does not start and end with square brackets, it is 
        /// returned unchanged.
        /// </summary>
        /// <param name="listValue">The list value</param>
        /// <returns>The list value without the leading and trailing
        /// square brackets</returns>
        public static string StripDelimiters(string listValue)
        {
            if (IsList(listValue))
            {
                var trimmed = listValue.Trim();
                // Drops the two brackets and keeps the inner text untouched, spaces included: "
                // [one, two] " gives "one, two", and "[]" gives an empty string.
                return trimmed.Substring(1, trimmed.Length - 2);
            }
            else
            {
                // A non-list value comes back as given, without trimming.
                return listValue;
            }
        }

        private ListValueUtils()
        { }
    }
}
