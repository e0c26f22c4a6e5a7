using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using System;
using System.Linq;
using System.Globalization;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Adds extension methods for the <see cref="EnumFieldLimit"/> class
    /// </summary>
    public static class EnumFieldLimitExtensions
    {
        /// <summary>
        /// Converts an enum name to its ID value
        /// </summary>
        /// <param name="source">The enum field limit</param>
        /// <param name="value">Name of the value</param>
        /// <returns>Value of the named item</returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">value</exception>
        public static uint ConvertToNumber(this EnumFieldLimit source, string value)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Names match exactly and case-sensitively; with duplicate names the first item wins.
            var item = source.Items.FirstOrDefault(x => x.Name == value);

            if (item != null)
            {
                return item.Number;
            }

            uint convertedNumber;
            // Falls back to a raw number so callers can pass an ID that is not in the list;
            // negative, fractional or out-of-range text is rejected.
            if (uint.TryParse(value, out convertedNumber))
            {
                return convertedNumber;
            }

            // A null value also ends here, since TryParse fails on null.
            throw new ArgumentOutOfRangeException("value", "The value '{0}' is not a valid selection".FormatWith(value));
        }

        /// <summary>
        /// Converts an enum ID to its name value
        /// </summary>
        /// <param name="source">The enum field limit</param>
        /// <param name="value">Value of the item</param>
        /// <returns>Name of the named item</returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static string ConvertToName(this EnumFieldLimit source, uint value)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var item = source.Items.FirstOrDefault(x => x.Number == value);
            // Unknown IDs round-trip as their invariant decimal text, the same form
            // ConvertToNumber accepts back.
            return item == null ? value.ToString(CultureInfo.InvariantCulture) : item.Name;
        }
    }
}
