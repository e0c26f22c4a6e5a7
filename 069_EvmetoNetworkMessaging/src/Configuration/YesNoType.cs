using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines whether an option is off or on
    /// </summary>
    [Serializable]
    public enum YesNoType
    {
        /// <summary>
        /// The option is off
        /// </summary>
        [XmlEnum("no")]
        No,

        /// <summary>
        /// The option is on
        /// </summary>
        [XmlEnum("yes")]
        Yes
    }
}
