using System;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Holds information required to connect to the database.
    /// </summary>
    [Serializable] 
    public sealed class ConnectionInfo
    {
        /// <summary>
        /// Gets or sets the authorization URL.
        /// </summary>
        public string AuthorizationUrl { get; set; }

        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the client secret.
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// Gets or sets the path to a JSON configuration file.
        /// </summary>
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Gets or sets the resource URL.
        /// </summary>
        public string ResourceUrl { get; set; }

        /// <inheritdoc/>
        public override string ToString() => ResourceUrl;
    }
}
