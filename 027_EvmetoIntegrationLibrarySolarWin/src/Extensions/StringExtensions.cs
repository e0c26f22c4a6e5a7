/*
 * Wraps String.IsNullOrEmpty as an extension, so a null receiver yields true instead of throwing.
 */
using System;

namespace Evmeto.IntegrationLibrary.SolarWinds.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string source)
        {
            return String.IsNullOrEmpty(source);
        }
    }
}
