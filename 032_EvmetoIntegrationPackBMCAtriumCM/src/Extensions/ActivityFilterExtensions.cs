/*
 * Configures an Orchestrator filter from a Remedy attribute's data type and limits. Date types get
 * a date-time browser, each type gets its allowed comparison relations, and enum attributes get a
 * pick list of their names. Both methods return the same filter, so calls can be chained.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class ActivityFilterExtensions
    {
        public static IActivityFilter WithDataType(this IActivityFilter source, RemedyDataType dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (dataType == RemedyDataType.DateTime ||
                dataType == RemedyDataType.DateOnly)
            {
                source.WithDateTimeBrowser();
            }

            // Relations come from GetFilterRelations, so the comparisons offered depend on the
            // type: Character gets StartsWith and Contains, while Integer gets the ordering
            // operators.
            source.WithRelations(dataType.GetFilterRelations());

            return source;
        }

        public static IActivityFilter WithLimits(this IActivityFilter source, AttributeLimit attributeLimit)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (attributeLimit.DataType == RemedyDataType.Enum)
            {
                // A DataType of Enum is taken to mean the limit object is an EnumLimit. Names are
                // sorted into a new list before being shown, so the browser order need not match
                // the order the limit stores them in.
                var items = ((EnumLimit) attributeLimit).Items.Select(x => x.Name).ToList();
                items.Sort();
                source.WithListBrowser(items);
            }

            return source;
        }
    }
}
