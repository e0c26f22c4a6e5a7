/*
 * Contract for every Microsoft Graph operation the pack uses: creating, reading, updating and
 * deleting users, and assigning and removing their licenses. It also covers reading groups and
 * adding, reading and removing group members. List reads take a GetParameters, and a Limit of zero
 * means all pages. Write methods finish without a result or return the user the service sends
 * back. GraphService implements it over HTTP, and its errors surface as GraphServiceException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    public interface IGraphService
    {
        Task AddGroupMember(string groupId, string directoryObjectId);

        Task<User> AddUser(User user);

        Task<User> AddUserLicense(string userId, IEnumerable<AssignedLicense> assignedLicenses);

        Task DeleteGroupMember(string groupId, string directoryObjectId);

        Task DeleteUser(string userId);

        Task<User> DeleteUserLicense(string userId, IEnumerable<System.Guid> removeLicenses);

        Task<IEnumerable<Group>> GetGroups(GetParameters parameters);

        Task<Group> GetGroup(string groupId);

        Task<DirectoryObject> GetGroupMember(string groupId, string memberId);

        Task<IEnumerable<DirectoryObject>> GetGroupMembers(string groupId, GetParameters parameters, string memberType = null);

        Task<User> GetUser(string userId);

        Task<IEnumerable<User>> GetUsers(GetParameters parameters);

        Task<IEnumerable<LicenseDetails>> GetUserLicenses(string userId);

        Task UpdateUser(string userId, User user);

        Task UpdateUserPassword(string userId, string password, bool forceChangeNextSignIn);

        Task UpdateUserPrincipalName(string userId, string userPrincipalName, string password, string onPremisesImmutableId);
    }
}
