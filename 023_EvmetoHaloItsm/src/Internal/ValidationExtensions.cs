/*
 * Provides guard helpers that return the value unchanged when it passes and otherwise throw the
 * exception built by the supplied factory. The factory is called only on failure.
 */
using System;

namespace Evmeto.HaloItsm.Internal
{
    public static class ValidationExtensions
    {
        public static object ThrowIfNull(this object value, Func<Exception> exceptionFunc)
        {
            return value ?? throw exceptionFunc();
        }

        public static string ThrowIfNullOrEmpty(this string value, Func<Exception> exceptionFunc)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            throw exceptionFunc();
        }

        /// <summary>
        /// A whitespace-only value such as "  " fails here but passes ThrowIfNullOrEmpty.
        /// </summary>
        public static string ThrowIfNullOrWhiteSpace(this string value, Func<Exception> exceptionFunc)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            throw exceptionFunc();
        }
    }
}
