using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Extensions
{
    /// <summary>
    /// Helpers that configure designer filters and outputs so each input or output shows an editor
    /// and variable selector matching its .NET type.
    /// </summary>
    public static class DesignerExtensions
    {
        /// <summary>
        /// A string-or-variable browser that presents an editor appropriate for the specified type, and adds filters
        /// to the variable selector to display only variables of a compatible type.
        /// </summary>
        /// <param name="filter">The <see cref="IActivityFilter"/> to extend</param>
        /// <param name="type">The type to provide in the browser.</param>
        public static IActivityFilter WithType(this IActivityFilter filter, Type type)
        {
            // special case: time of day is just date-time
            if (type == typeof(TimeSpan))
            {
                // A TimeSpan gets the same relation set as numbers and dates, but no date-time
                // browser, so only the comparison relations change.
                filter.WithRelations((Relation)126);
                return filter;
            }
            // Type.GetTypeCode returns TypeCode.Object for non-primitive types such as TimeSpan,
            // which is why TimeSpan is checked before this point.
            var code = Type.GetTypeCode(type);

            switch (code)
            {
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                case TypeCode.Int64:
                case TypeCode.Int32:
                case TypeCode.Int16:
                case TypeCode.SByte:
                case TypeCode.UInt64:
                case TypeCode.UInt32:
                case TypeCode.UInt16:
                case TypeCode.Byte:
                    // Every numeric type shares one relation set, so all numbers are filtered the
                    // same way whatever their width or sign.
                    return filter.WithRelations((Relation)126);

                case TypeCode.Boolean:
                    // Booleans get a smaller relation set than numbers, then a boolean browser in
                    // place of free text.
                    filter.WithRelations((Relation)6);
                    return filter.WithBooleanBrowser();

                case TypeCode.DateTime:
                    filter.WithRelations((Relation)126);
                    return filter.WithDateTimeBrowser();

                default:
                    // Strings, chars, enums and any other type fall through to this relation set
                    // and keep the plain string editor.
                    filter.WithRelations((Relation)30726);
                    return filter;
            }
        }

        /// <summary>
        /// A browser that provides a list of string values to the designer
        /// </summary>
        /// <param name="filter">The <see cref="IActivityFilter"/> to extend</param>
        /// <param name="values">
        /// The collection of string values to display. If no string values are provided,
        /// an empty browser will be populated.
        /// </param>
        public static IActivityFilter WithChoices(this IActivityFilter filter, IEnumerable<string> values)
        {
            // Count() enumerates the whole sequence; a null sequence throws here instead of
            // producing an empty browser.
            if (values.Count() != 0)
                filter.WithListBrowser(values);

            return filter;
        }

        /// <summary>
        /// Configures the <see cref="IActivityOutput"/> to value provided by the specified type.
        /// </summary>
        /// <param name="output">The <see cref="IActivityOutput"/> to extend</param>
        /// <param name="type">The type of value that the output will provide.</param>
        public static IActivityOutput WithType(this IActivityOutput output, Type type)
        {
            // Outputs have only three kinds, so booleans and TimeSpan values are published as
            // strings.
            var code = Type.GetTypeCode(type);

            switch (code)
            {
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                case TypeCode.Int64:
                case TypeCode.Int32:
                case TypeCode.Int16:
                case TypeCode.SByte:
                case TypeCode.UInt64:
                case TypeCode.UInt32:
                case TypeCode.UInt16:
                case TypeCode.Byte:
                    return output.AsNumber();

                case TypeCode.DateTime:
                    return output.AsDateTime();

                default:
                    return output.AsString();
            }
        }
    }
}
