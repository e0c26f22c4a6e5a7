/*
 * Renders EC2 filters as one display string, one name=values entry per filter, and gives an empty
 * string for null input.
 */
using Amazon.EC2.Model;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Extensions
{
    public static class FilterExtensions
    {
        public static string GetDisplayValue(this IEnumerable<Filter> source)
        {
            if (source == null) return string.Empty;
            return source.Select(x => "{0}={1}".FormatWith(x.Name, x.Values.ToCsv())).ToCsv();
        }
    }
}
