using System.Linq;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Provides extensions to the <see cref="System.Enum"/>-derived types.
    /// </summary>
    public static class EnumExtensions
    {
        #region Extensions

        /// <summary>
        /// Indicates whether an enumerated instance is one of the specified values.
        /// </summary>
        /// <typeparam name="T">
        /// The type of enumeration to consider
        /// </typeparam>
        /// <param name="enum">
        /// The enumeration instance.
        /// </param>
        /// <param name="values">
        /// The enuemration values to evaluate.
        /// </param>
        /// <returns>
        /// <c>true</c> if the enumeration is one of the specified values, <c>false</c> if otherwise.
        /// </returns>
        public static bool IsOneOf<T>(this T @enum, params T[] values) where T : System.Enum
        {
            // Contains uses default equality, so a flags value matches only an identical value,
            // not a member that it includes. A null values array throws.
            return values.Contains(@enum);
        }

        #endregion
    }
}
