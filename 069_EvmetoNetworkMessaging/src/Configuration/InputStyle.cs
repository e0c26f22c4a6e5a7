using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines configurations for inputs into an XML configuration
    /// </summary>
    [Serializable]
    public enum InputStyle
    {
        /// <summary>
        /// Value is a text string
        /// </summary>
        [XmlEnum("string")]
        String,

        /// <summary>
        /// Value is a list
        /// </summary>
        [XmlEnum("list")]
        List,

        /// <summary>
        /// Value is a date
        /// </summary>
        [XmlEnum("date")]
        Date,

        /// <summary>
        /// Value is a file
        /// </summary>
        [XmlEnum("file")]
        File,

        /// <summary>
        /// Value is a Boolean
        /// </summary>
        [XmlEnum("boolean")]
        Boolean,

        /// <summary>
        /// Value is a computer
        /// </summary>
        [XmlEnum("computer")]
        Computer,

        /// <summary>
        /// Value is a folder
        /// </summary>
        [XmlEnum("folder")]
        Folder
    }
}
