/*
 * Normalizes a timestamp by trimming milliseconds and turning a zero-tick result into null, so an
 * unset date reads as absent.
 */
using System;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.HaloItsm.Core.Internal
{
    internal static class DateTimeExtensions
    {
        public static DateTimeOffset? Clean(this DateTimeOffset value)
        {
            var trimmedValue = value.TrimMilliseconds();

            if (trimmedValue.Ticks == 0)
                return null;

            return trimmedValue;
        }
    }
}
