// Stand-in for the XRM Tooling connector's CrmServiceClient (Microsoft.Xrm.Tooling.Connector), which NuGet does not
// serve here. Only the members library 055 calls: the client-secret connection string, IsReady/LastCrmError after a
// failed login, the organization service calls, and global discovery with a user name and password. Every call goes
// to the in-memory Organization registered for the connection's Url (see Organizations).
using System;
using System.Linq;
using System.ServiceModel.Description;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Discovery;
using Microsoft.Xrm.Sdk.Query;

namespace Microsoft.Xrm.Tooling.Connector
{
    public class CrmServiceClient : IOrganizationService, IDisposable
    {
        private Organization _org;

        public CrmServiceClient(string connectionString)
        {
            var parts = (connectionString ?? "").Split(';').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            parts.TryGetValue("AuthType", out var authType);
            parts.TryGetValue("Url", out var url);
            parts.TryGetValue("ClientId", out var clientId);
            parts.TryGetValue("ClientSecret", out var clientSecret);
            try
            {
                // Only ClientSecret logins work in this stub; the real client also accepts other
                // AuthType values, such as OAuth and Office365.
                if (!string.Equals(authType, "ClientSecret", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("AuthType " + authType + " is not supported");
                var org = Organizations.Find(url) ?? throw new InvalidOperationException("No organization answers at " + url);
                if (org.ClientId != clientId || org.ClientSecret != clientSecret)
                    throw new UnauthorizedAccessException("AADSTS7000215: Invalid client secret provided.");
                _org = org;
            }
            catch (Exception e)
            {
                LastCrmException = e;
                LastCrmError = "Unable to Login to Dynamics CRM: " + e.Message;
            }
        }

        public bool IsReady => _org != null;

        public string LastCrmError { get; } = "";

        public Exception LastCrmException { get; }

        private Organization Org => _org ?? throw new ObjectDisposedException(nameof(CrmServiceClient));

        public Guid Create(Entity entity) => Org.Create(entity);

        public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet) => Org.Retrieve(entityName, id, columnSet);

        public void Update(Entity entity) => Org.Update(entity);

        public void Delete(string entityName, Guid id) => Org.Delete(entityName, id);

        public OrganizationResponse Execute(OrganizationRequest request) => Org.Execute(request);

        /// <summary>
        /// Association always throws NotSupportedException here, unlike the real client, which
        /// links the records.
        /// </summary>
        public void Associate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities) => throw new NotSupportedException();

        public void Disassociate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities) => throw new NotSupportedException();

        public EntityCollection RetrieveMultiple(QueryBase query) => Org.RetrieveMultiple(query);

        public void Dispose() => _org = null;

        /// <summary>Lists the organizations that the discovery URL's registry holds for this user and password.</summary>
        public static OrganizationDetailCollection DiscoverGlobalOrganizations(Uri discoveryServiceUri, ClientCredentials clientCredentials,
            UserIdentifier user, string clientId, Uri redirectUri, string tokenCachePath, bool isOnPrem, string authority,
            PromptBehavior promptBehavior = PromptBehavior.Auto, bool useDefaultCreds = false)
        {
            var userName = clientCredentials?.UserName.UserName;
            var password = clientCredentials?.UserName.Password;
            var found = Organizations.Discover(discoveryServiceUri.ToString(), userName, password);
            if (found == null) throw new UnauthorizedAccessException("AADSTS50126: Invalid username or password for " + userName + ".");
            var result = new OrganizationDetailCollection();
            foreach (var org in found) result.Add(org.Detail());
            return result;
        }
    }
}
