namespace Evmeto.IntegrationLibrary.DalnoVik.Extensions
{
    // ReSharper disable once InconsistentNaming
    public static class StringExtensions
    {
        /// <summary>
        /// Lets call sites write value.IsNullOrEmpty() and returns true for a null receiver,
        /// because extension methods can be invoked on null.
        /// </summary>
        public static bool IsNullOrEmpty(this string source)
        {
            return string.IsNullOrEmpty(source);
        }
    }
}
