/*
 * Renders tags as one display string of key=value pairs, and gives an empty string for null input.
 */
using Amazon.EC2.Model;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Extensions
{
    public static class TagExtensions
    {
        public static string GetDisplayValue(this IEnumerable<Tag> source)
        {
            if (source == null) return string.Empty;
            return source.Select(x => "{0}={1}".FormatWith(x.Key, x.Value)).ToCsv();
        }
    }
}
