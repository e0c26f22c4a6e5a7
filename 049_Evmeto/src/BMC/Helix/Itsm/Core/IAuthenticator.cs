using System;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Supplies tokens for requests to HelixServerUrl.
    /// </summary>
    public interface IAuthenticator
    {
        /// <summary>
        /// Gets a valid access token that can be used to initiate a user session as specified in username.
        /// </summary>
        /// <returns>Returns an authenticated access token</returns>
        string GetAccessToken();

        Uri HelixServerUrl { get; }
    }
}
