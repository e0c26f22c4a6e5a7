using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines the request send method
    /// </summary>
    [Serializable]
    public enum OutputMethod
    {
        /// <summary>
        /// Value is included as text
        /// </summary>
        [XmlEnum("text")]
        Text,

        /// <summary>
        /// Value is included as XML
        /// </summary>
        [XmlEnum("xml")]
        Xml,

        /// <summary>
        /// Value is included as HTML
        /// </summary>
        [XmlEnum("html")]
        Html,

        /// <summary>
        /// Value is included as JSON
        /// </summary>
        [XmlEnum("json")]
        Json
    }
}
