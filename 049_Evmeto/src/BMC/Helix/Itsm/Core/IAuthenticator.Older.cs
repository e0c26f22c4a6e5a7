using System;

namespace Evmeto.Bmc.Helix.Itsm.Core
{
    /// <summary>
    /// Source of a valid access token for one server.
    /// </summary>
    public interface IAuthenticator
    {
        /// <summary>
        /// Each call may log in, so the result should not be held past its expiry.
        /// </summary>
        string GetAccessToken();
        Uri HelixServerUrl { get; }
    }

    /// <summary>
    /// Numbers follow the server's field option values; do not renumber.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// This enumeration describes corresponds to the REQUIRED property
        /// </summary>
        Required = 1,

        /// <summary>
        /// This enumeration describes corresponds to the OPTIONAL property
        /// </summary>
        Optional = 2,

        /// <summary>
        /// This enumeration describes corresponds to the SYSTEM property
        /// </summary>
        System = 3,

        /// <summary>
        /// This enumeration describes corresponds to the DISPLAY_ONLY property
        /// </summary>
        DisplayOnly = 4
    }
}
