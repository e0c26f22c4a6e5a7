using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines the parser that is used to filter the HTTP response
    /// </summary>
    [Serializable]
    public enum ParserStyle
    {
        /// <summary>
        /// Only the full response is returned
        /// </summary>
        [XmlEnum("none")]
        None,

        /// <summary>
        /// Uses a regular expression filter to return only matching responses
        /// </summary>
        [XmlEnum("regex")]
        Regex,

        /// <summary>
        /// Parses the response as XML and uses an XPath statement to filter the response
        /// </summary>
        [XmlEnum("xpath")]
        Xpath
    }
}
