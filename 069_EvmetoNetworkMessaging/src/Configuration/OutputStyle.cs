using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines configurations for Opalis variables as a response to a HTTP send activity
    /// </summary>
    [Serializable]
    public enum OutputStyle
    {
        /// <summary>
        /// Value is a string
        /// </summary>
        [XmlEnum("string")]
        String,

        /// <summary>
        /// Value is a number
        /// </summary>
        [XmlEnum("number")]
        Number,

        /// <summary>
        /// Value is a date
        /// </summary>
        [XmlEnum("date")]
        Date
    }
}
