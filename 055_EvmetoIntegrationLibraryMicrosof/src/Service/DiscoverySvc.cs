/*
 * Finds the web application URL of one organization through global discovery. It signs in with the
 * configured user name, password and ClientId and lists every organization visible to that
 * account. It then picks the one whose unique name matches the configuration and reads its
 * WebApplication endpoint. A missing organization, missing endpoints or an empty URL each raise
 * DynamicsServiceException.
 */
using System;
using System.Linq;
using System.ServiceModel.Description;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk.Discovery;
using Microsoft.Xrm.Sdk.WebServiceClient;
using Microsoft.Xrm.Tooling.Connector;
using EndpointType = Microsoft.Xrm.Sdk.Discovery.EndpointType;
using PromptBehavior = Microsoft.IdentityModel.Clients.ActiveDirectory.PromptBehavior;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class DiscoverySvc : IDiscoverySvc
    {
        private readonly DynamicsServiceConfig _config;

        private readonly DynamicsServiceLogger _logger;

        public DiscoverySvc(DynamicsServiceConfig config, DynamicsServiceLogger logger)
        {
            _config = config;
            _logger = logger;
        }

        /// <summary>
        /// Used by DynamicsServiceBase when no ServiceUrl is configured; the returned URL becomes
        /// the connection target.
        /// </summary>
        public string GetOrgServiceUrl()
        {
            var orgs = DiscoverGlobalOrganizations();
            var orgDetails = GetOrganization(_config.OrganizationUniqueName, orgs.ToArray());
            // Checked before the indexer below, so an organization without endpoint data fails
            // with a clear message.
            if (orgDetails.Endpoints == null) throw new DynamicsServiceException("Unable to find organization URL.");
            var orgServiceUrl = orgDetails.Endpoints[EndpointType.WebApplication];
            if (string.IsNullOrEmpty(orgServiceUrl)) throw new DynamicsServiceException("Unable to find organization URL.");
            return orgServiceUrl;
        }

        private OrganizationDetailCollection DiscoverGlobalOrganizations()
        {
            var serverAddress = new Uri(_config.DiscoveryServiceUrl);
            // User name and password credentials are passed to discovery, unlike the client-secret
            // login that CrmServiceProxy uses afterwards.
            var credentials = new ClientCredentials();
            credentials.UserName.UserName = _config.UserName;
            credentials.UserName.Password = _config.Password;
            try
            {
                // PromptBehavior.Never prevents any interactive sign-in prompt, so discovery fails
                // instead of waiting for a user.
                return CrmServiceClient.DiscoverGlobalOrganizations(serverAddress, credentials, null, _config.ClientId, null, null, false, string.Empty, PromptBehavior.Never, false);
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "DiscoverGlobalOrganizations"));
            }
        }

        private OrganizationDetail GetOrganization(string orgUniqueName, OrganizationDetail[] orgs)
        {
            var result = FindOrganization(orgUniqueName, orgs);
            if (result == null) throw new DynamicsServiceException($"Unable to find organization with unique name {orgUniqueName}.");
            return result;
        }

        private static OrganizationDetail FindOrganization(string orgUniqueName, OrganizationDetail[] orgs)
        {
            if (orgs == null) throw new ArgumentNullException(nameof(orgs));
            // Matches case-insensitively, so "MyOrg" finds "myorg"; the first match wins, and no
            // match returns null for GetOrganization to reject.
            return orgs.FirstOrDefault(org => string.Compare(org.UniqueName, orgUniqueName, StringComparison.InvariantCultureIgnoreCase) == 0);
        }
    }
}
