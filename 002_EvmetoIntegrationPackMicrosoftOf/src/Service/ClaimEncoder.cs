/*
 * Base for claim encoders that holds the service config and logger for subclasses; its static
 * factory returns an OnlineClaimEncoder on every call.
 */
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public abstract class ClaimEncoder : IClaimEncoder
    {
        public SharePointServiceConfig Config { get; private set; }
        public IActivityLogger Logger { get; private set; }

        public static IClaimEncoder Create(SharePointServiceConfig config, IActivityLogger logger)
        {
            return new OnlineClaimEncoder(config, logger);
        }

        /// <summary>
        /// Protected, so instances come only through subclasses or the factory.
        /// </summary>
        protected ClaimEncoder(SharePointServiceConfig config, IActivityLogger logger)
        {
            Config = config;
            Logger = logger;
        }

        public abstract string EncodeClaim(string idToEncode);
        
        public abstract string DecodeClaim(string encodedClaim);
    }
}
