/*
 * Encodes and decodes claim login names through the SharePoint Online tenant administration API.
 * Each call opens a new context on the tenant admin URL, queues the tenant request, runs it with a
 * logged ExecuteQuery and returns the string result, and the context is disposed when the using
 * block ends.
 */
using Evmeto.Common.Integration.Activity.Log;
using Microsoft.Online.SharePoint.TenantAdministration;
using Microsoft.SharePoint.Client;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class OnlineClaimEncoder : ClaimEncoder
    {
        public OnlineClaimEncoder(SharePointServiceConfig config, IActivityLogger logger) : base(config, logger)
        {
        }

        public override string EncodeClaim(string idToEncode)
        {
            using (var ctx = new SharePointContext(Config.TenantAdminUrl, Config, Logger))
            {
                // The request is only queued here; the ClientResult has no value until
                // ExecuteQuery sends it.
                ClientResult<string> encodedClaimResult = new Tenant(ctx).EncodeClaim(idToEncode);
                ctx.ExecuteQuery("Tenant encode claim.");
                // Reading Value after ExecuteQuery returns the server's encoded string.
                return encodedClaimResult.Value;
            }
        }

        public override string DecodeClaim(string encodedClaim)
        {
            using (var ctx = new SharePointContext(Config.TenantAdminUrl, Config, Logger))
            {
                // Same pattern as encoding: queue the request, execute it, then read the result.
                ClientResult<string> decodedClaimResult = new Tenant(ctx).DecodeClaim(encodedClaim);
                ctx.ExecuteQuery("Tenant decode claim.");
                return decodedClaimResult.Value;
            }
        }
    }
}
