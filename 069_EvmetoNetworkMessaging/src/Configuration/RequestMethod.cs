using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Declares a list of HTTP methods that can be used to send a request to a resource
    /// </summary>
    [Serializable]
    public enum RequestMethod
    {
        /// <summary>
        /// HTTP GET method
        /// </summary>
        [XmlEnum("get")]
        Get,

        /// <summary>
        /// HTTP POST method
        /// </summary>
        [XmlEnum("post")]
        Post,

        /// <summary>
        /// HTTP DELETE method
        /// </summary>
        [XmlEnum("delete")]
        Delete,

        /// <summary>
        /// HTTP PUT method
        /// </summary>
        [XmlEnum("put")]
        Put
    }
}
