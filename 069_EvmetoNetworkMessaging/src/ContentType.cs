using System.Linq;

namespace Evmeto.NetworkMessaging
{
    /// <summary>
    /// Defines content types that can be read from or assigned to a request or response
    /// </summary>
    public static class ContentType
    {
        /// <summary>
        /// Defines the content type as a URL-encoded form
        /// </summary>
        public const string FormEncoded = "application/x-www-form-urlencoded";

        /// <summary>
        /// Defines the content type as text-based XML
        /// </summary>
        public const string TextXml = "text/xml";
    }
}
