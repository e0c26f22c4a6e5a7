/*
 * Extension shorthand for HttpUtility.UrlEncode, which encodes a space as a plus sign.
 */
namespace Evmeto.NetworkMessaging
{
    public static class StringExtensions
    {
        public static string UrlEncode(this string value)
        {
            return System.Web.HttpUtility.UrlEncode(value);
        }
    }
}
