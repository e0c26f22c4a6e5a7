/*
 * Parses optional date text, passes null through, and throws on text that DateTime.Parse rejects.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Extensions
{
    using System;
    public static class StringExtensions
    {
        public static DateTime? ParseDateTime(this string source)
        {
            if (source == null) return null;
            return DateTime.Parse(source);
        }
    }
}
