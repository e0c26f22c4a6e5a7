/*
 * IsValidUri returns true only when System.Uri can parse the string as an absolute URI. A null
 * string, or text without a scheme such as "instance/api", gives false instead of throwing.
 */
using System;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class StringExtensions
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
