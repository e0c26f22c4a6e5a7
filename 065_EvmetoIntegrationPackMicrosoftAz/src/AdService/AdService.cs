/*
 * Synchronous facade over the asynchronous GraphService for Azure AD user, group, membership and
 * license operations. The constructor obtains an access token from the configuration at once and
 * builds the GraphService with it, so an instance uses that single token for its whole lifetime.
 * Every public operation runs the matching Graph call on the thread pool and blocks for its
 * result. On failure it logs the operation name with the exception, then rethrows the same
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService
{
    public class AdService : IAdService
    {
        /// <summary>
        /// Created once in the constructor with the token; every operation goes through it.
        /// </summary>
        private readonly GraphService _graphService;
        private readonly IActivityLogger _logger;

        public AdService(AdServiceConfiguration configuration, IActivityLogger logger)
        {
            Configuration = configuration;
            _logger = logger;
            // The token is acquired here, so an authentication error is thrown from the
            // constructor before any operation can run.
            _graphService = new GraphService(GetToken(configuration));
        }

        /// <summary>
        /// Chooses the OAuth flow. A non-empty client secret selects client credentials with
        /// tenant, client ID and secret; otherwise the username-and-password overload is used with
        /// the same tenant and client ID. Example: if both a secret and a username are set, the
        /// first branch is taken and the username is ignored.
        /// </summary>
        public static string GetToken(AdServiceConfiguration configuration)
        {   
            // Password based authentication only works with delegated permissions. 
            // This is not good as the admin may leave the company, or the permissions sets might not align with the activities.
            // However some features of AD are not available using application permissions - e.g. assigning group memberships to users.

            // You can not use client credentials flow AND provide a username and password at the same time.
            // If you use credentials flow you must only provide the client id and client secret because in this flow client credentials are used in place of user credentials. 
            // You must also use application permissions.

            if (!string.IsNullOrEmpty(configuration.ClientSecret))
            {
                return TokenService.GetToken(configuration.TenantId, configuration.ClientId, configuration.ClientSecret);
            }

            // Reached only when the secret is null or empty; when called through the activity
            // base, ValidateConfiguration has already required a username and password for this
            // case.
            return TokenService.GetToken(configuration.TenantId, configuration.ClientId, configuration.Username, configuration.Password);
        }

        /// <summary>
        /// The same object passed to the constructor.
        /// </summary>
        public AdServiceConfiguration Configuration { get; }

        public User AddUser(User user)
        {
            try
            {
                // Task.Run moves the await onto the thread pool, so blocking here does not wait on
                // a captured synchronization context. GetAwaiter().GetResult() rethrows the
                // original exception rather than an AggregateException.
                return Task.Run(async () => { return await _graphService.AddUser(user); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // This only logs; the bare throw then rethrows the same exception with its stack
                // trace, so the caller still sees the failure.
                HandleGraphException("AddUser", ex);
                throw;
            }
        }

        public User AddUserLicense(string userId, IEnumerable<AssignedLicense> assignedLicenses)
        {
            try
            {
                // The license list is handed to GraphService as received, without any checks here.
                return
                    Task.Run(async () => { return await _graphService.AddUserLicense(userId, assignedLicenses); })
                        .GetAwaiter()
                        .GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("AddUserLicense", ex);
                throw;
            }
        }

        public Group GetGroup(string groupId)
        {
            try
            {
                return Task.Run(async () => { return await _graphService.GetGroup(groupId); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetGroup", ex);
                throw;
            }
        }
        public void AddGroupMember(string groupId, string directoryObjectId)
        {
            try
            {
                // There is no result to return; the lambda awaits only so that a failure surfaces
                // through GetResult.
                Task.Run(async () => { await _graphService.AddGroupMember(groupId, directoryObjectId); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("AddGroupMember", ex);
                throw;
            }
        }

        public IEnumerable<Group> GetGroups(GetParameters getParams)
        {
            try
            {
                return
                    Task.Run(async () => { return await _graphService.GetGroups(getParams); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetGroups", ex);
                throw;
            }
        }

        public void RemoveGroupMember(string groupObjectId, string memberObjectId)
        {
            try
            {
                // Delegates to DeleteGroupMember with the group ID first and the member ID second.
                Task.Run(async () => { await _graphService.DeleteGroupMember(groupObjectId, memberObjectId); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("RemoveGroupMember", ex);
                throw;
            }
        }

        public void RemoveUser(string userId)
        {
            try
            {
                Task.Run(async () => { await _graphService.DeleteUser(userId); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("RemoveUser", ex);
                throw;
            }
        }

        public void RemoveUserLicense(string userId, IList<Guid> licenseSkuIds)
        {
            try
            {
                // The Graph call returns a value, but this method discards it.
                Task.Run(async () => { return await _graphService.DeleteUserLicense(userId, licenseSkuIds); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("RemoveUserLicense", ex);
                throw;
            }
        }

        public DirectoryObject GetGroupMember(string groupId, string memberId)
        {
            try
            {
                return
                    Task.Run(async () => { return await _graphService.GetGroupMember(groupId, memberId); })
                        .GetAwaiter()
                        .GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetGroupMember", ex);
                throw;
            }
        }
        /// <summary>
        /// A null memberType is passed through to GraphService unchanged; any filtering by type
        /// happens there.
        /// </summary>
        public IEnumerable<DirectoryObject> GetGroupMembers(string groupId, GetParameters getParams, string memberType = null)
        {
            try
            {
                return
                    Task.Run(async () => { return await _graphService.GetGroupMembers(groupId, getParams, memberType); })
                        .GetAwaiter()
                        .GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetGroupMembers", ex);
                throw;
            }
        }

        public User GetUser(string userId)
        {
            try
            {
                return
                    Task.Run(async () => { return await _graphService.GetUser(userId); })
                        .GetAwaiter()
                        .GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetUser", ex);
                throw;
            }
        }
        public IEnumerable<User> GetUsers(GetParameters getParams)
        {
            try
            {
                return
                    Task.Run(async () => { return await _graphService.GetUsers(getParams); })
                        .GetAwaiter()
                        .GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetUsers", ex);
                throw;
            }
        }

        public IEnumerable<LicenseDetails> GetUserLicenses(string userId)
        {
            try
            {
                return Task.Run(async () => { return await _graphService.GetUserLicenses(userId); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("GetUserLicenses", ex);
                throw;
            }
        }

        public void UpdateUser(string userId, User user)
        {
            try
            {
                Task.Run(async () => { await _graphService.UpdateUser(userId, user); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("UpdateUser", ex);
                throw;
            }
        }
        /// <summary>
        /// The force-change flag is forwarded unchanged along with the new password.
        /// </summary>
        public void UpdateUserPassword(string userId, string password, bool forceChangenextSignIn)
        {
            try
            {
                Task.Run(async () => { await _graphService.UpdateUserPassword(userId, password, forceChangenextSignIn); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("UpdateUserPassword", ex);
                throw;
            }
        }
        /// <summary>
        /// Sends the new principal name together with a password and an on-premises immutable ID in
        /// one Graph call.
        /// </summary>
        public void UpdateUserPrincipalName(string userId, string userPrincipalName, string password, string onPremisesImmutableId)
        {
            try
            {
                Task.Run(async () => { await _graphService.UpdateUserPrincipalName(userId, userPrincipalName, password, onPremisesImmutableId); }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                HandleGraphException("UpdateUserPrincipalName", ex);
                throw;
            }
        }

        /// <summary>
        /// Shared by every operation. It logs "&lt;operation&gt; error." with the exception and
        /// leaves the rethrow to the caller's catch block.
        /// </summary>
        private void HandleGraphException(string operationName, Exception ex)
        {
            var msg = $"{operationName} error.";

            _logger.LogError(msg, ex);
        }

    }
}
