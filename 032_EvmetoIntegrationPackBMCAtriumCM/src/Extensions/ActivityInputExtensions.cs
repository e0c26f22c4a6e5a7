/*
 * Configures an Orchestrator activity input from a Remedy attribute's data type and limits,
 * returning the same input so calls can be chained. Unlike the filter version, it sets no
 * relations, because an input only supplies a value.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class ActivityInputExtensions
    {
        public static IActivityInput WithDataType(this IActivityInput source, RemedyDataType dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // DateTime and DateOnly both get the date-time browser. Other types, Time included,
            // are left as plain text entry.
            if (dataType == RemedyDataType.DateTime ||
                dataType == RemedyDataType.DateOnly)
            {
                source.WithDateTimeBrowser();
            }

            return source;
        }

        public static IActivityInput WithLimits(this IActivityInput source, AttributeLimit attributeLimit)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (attributeLimit.DataType == RemedyDataType.Enum)
            {
                // The names are copied and sorted with the default string comparison, so the user
                // picks from an alphabetical list. ToRemedyValue later maps the chosen name back
                // through the EnumLimit.
                var items = ((EnumLimit)attributeLimit).Items.Select(x => x.Name).ToList();
                items.Sort();
                source.WithListBrowser(items);
            }

            return source;
        }
    }
}
