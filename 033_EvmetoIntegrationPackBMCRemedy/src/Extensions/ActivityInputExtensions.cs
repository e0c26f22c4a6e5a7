using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="IActivityInput"/>
    /// </summary>
    public static class ActivityInputExtensions
    {
        /// <summary>
        /// Marks all members of a sequence <see cref="IActivityInput"/> as not required
        /// </summary>
        /// <param name="source">The <see cref="IActivityInput"/> collection</param>
        /// <returns>The original <see cref="IActivityInput"/> collection</returns>
        public static IEnumerable<IActivityInput> NotRequired(this IEnumerable<IActivityInput> source)
        {
            // Deferred: inputs are marked only when the sequence is enumerated, and again on each
            // enumeration.
            return source.Select(x => x.NotRequired());
        }

        /// <summary>
        /// Adds a custom browser to an input, based on the <see cref="EnumFieldLimit.Items"/>
        /// </summary>
        /// <param name="source">The source activity input</param>
        /// <param name="field">The field to add a value browser for</param>
        /// <returns>The original activity input object</returns>
        public static IActivityInput WithFieldValueBrowser(this IActivityInput source, RemedyField field)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Mirrors the filter version; a null field throws NullReferenceException rather than
            // ArgumentNullException.
            switch (field.DataType)
            {
                case RemedyDataType.Enum:
                    // An enum field lacking an EnumFieldLimit gets an empty pick list rather than
                    // no browser.
                    source.WithListBrowser(field.GetBrowserValues());
                    break;
                case RemedyDataType.Date:
                case RemedyDataType.JulianDate:
                    source.WithDateTimeBrowser();
                    break;
            }

            return source;
        }
    }
}
