/*
 * Adds an EnsureThat string check that parses a value as a relative or absolute URI and returns
 * the parsed Uri.
 */
using System;

using EnsureThat;
using EnsureThat.Enforcers;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    internal static class EnsureThatExtensions
    {
        public static Uri IsUri(
            this StringArg? x, string value, string? paramName = null)
        {
            if (!Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out var result))
            {
                // If parsing fails, this throws through EnsureThat's exception factory and names
                // the parameter when one is given.
                throw Ensure.ExceptionFactory.ArgumentException(
                    $"Value '{value}' is not a valid URI",
                    paramName);
            }

            return result;
        }
    }
}
