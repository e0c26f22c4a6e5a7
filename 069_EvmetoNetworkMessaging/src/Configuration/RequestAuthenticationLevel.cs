using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines the authentication level to apply when sending a request
    /// </summary>
    public enum RequestAuthenticationLevel
    {
        /// <summary>
        /// Requests and attempts to use any authentication supported by the endpoint
        /// </summary>
        [XmlEnum("requested")]
        Requested,

        /// <summary>
        /// Requests and requires the use of authentication supported by the endpoint
        /// </summary>
        [XmlEnum("required")]
        Required
    }
}
