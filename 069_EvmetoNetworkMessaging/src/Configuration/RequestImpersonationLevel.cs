using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Defines how to impersonate the incoming user
    /// </summary>
    [Serializable]
    public enum RequestImpersonationLevel
    {
        /// <summary>
        /// Does not impersonate
        /// </summary>
        [XmlEnum("none")]
        None,

        /// <summary>
        /// Does not impersonate the incoming user, but checks whether the incoming user is authenticated
        /// </summary>
        [XmlEnum("anonymous")]
        Anonymous,

        /// <summary>
        /// Impersonates the incoming user, but in read-only mode
        /// </summary>
        [XmlEnum("identification")]
        Identification,

        /// <summary>
        /// Impersonates the incoming user, even if the user is on another machine
        /// </summary>
        [XmlEnum("impersonation")]
        Impersonation,

        /// <summary>
        /// Impersonates the incoming user and sending the impersonated token to other machines
        /// under the user's account
        /// </summary>
        [XmlEnum("delegation")]
        Delegation
    }
}
