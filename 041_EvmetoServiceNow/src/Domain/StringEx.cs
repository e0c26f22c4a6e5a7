/*
 * Adds an IsValidUri string extension that is true when the single-argument Uri constructor
 * accepts the value, and false for null or a format error; other exceptions propagate.
 */
using System;

namespace Evmeto.ServiceNow.Domain
{
    public static class StringEx
    {
        public static bool IsValidUri(this string value)
        {
            try
            {
                new Uri(value);
                return true;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
            catch (UriFormatException)
            {
                return false;
            }
        }
    }
}
