using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Adds extension methods for <see cref="IActivityFilter"/>
    /// </summary>
    public static class ActivityFilterExtensions
    {
        /// <summary>
        /// Adds a custom browser to a filter, populated with the <see cref="EnumFieldLimit.Items"/> associated with the field
        /// </summary>
        /// <param name="source">The source filter</param>
        /// <param name="field">The field to add a value browser for</param>
        /// <returns>The original filter object</returns>
        public static IActivityFilter WithFieldValueBrowser(this IActivityFilter source, RemedyField field)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Only enum and date or date-time fields get a browser; every other type leaves the
            // filter unchanged but still returns it for chaining. A null field throws
            // NullReferenceException here, not ArgumentNullException.
            switch (field.DataType)
            {
                case RemedyDataType.Enum:
                    // An enum field with no EnumFieldLimit yields an empty list, so the browser is
                    // still added but offers no choices.
                    source.WithListBrowser(field.GetBrowserValues());
                    break;
                case RemedyDataType.Date:
                case RemedyDataType.JulianDate:
                    source.WithDateTimeBrowser();
                    break;
            }

            return source;
        }

        /// <summary>
        /// Adds the relations associated with the data type to the filter
        /// </summary>
        /// <param name="source">The source filter</param>
        /// <param name="dataType">The data type of the field</param>
        /// <returns>The original filter object</returns>
        public static IActivityFilter WithRelations(this IActivityFilter source, RemedyDataType dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The relations come from the data type alone, so types without a specific mapping get
            // only equal and not equal.
            source.WithRelations(dataType.GetFilterRelations());
            return source;
        }
    }
}
