/*
 * Returns the string unchanged when it has content, and otherwise throws the exception built by
 * the factory, which is called only on failure.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public static class StringExtensions
    {
        public static string ThrowIfNullOrEmpty(this string source, Func<Exception> exceptionFunc)
        {
            if (!string.IsNullOrEmpty(source))
            {
                return source;
            }

            throw exceptionFunc();
        }
    }
}
