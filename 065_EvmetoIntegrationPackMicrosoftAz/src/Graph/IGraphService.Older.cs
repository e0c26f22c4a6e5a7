/*
 * Declares asynchronous directory operations on users, groups, membership and licenses, and every
 * member returns a Task. Reads and additions resolve to User, Group, DirectoryObject or
 * LicenseDetails values. The methods line up with IAdService's, with Delete names where IAdService
 * says Remove. DeleteUserLicense accepts any IEnumerable<Guid> and resolves to a User.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    public interface IGraphService
    {
        Task AddGroupMember(string groupId, string directoryObjectId);
        Task<User> AddUser(User user);
        Task<User> AddUserLicense(string userId, IEnumerable<AssignedLicense> assignedLicenses);
        Task DeleteGroupMember(string groupId, string directoryObjectId);
        Task DeleteUser(string userId);
        Task<User> DeleteUserLicense(string userId, IEnumerable<Guid> removeLicenses);
        Task<Group> GetGroup(string groupId);
        Task<IEnumerable<Group>> GetGroups(GetParameters parameters);
        /// <summary>
        /// memberType is optional and defaults to null, as in IAdService.GetGroupMembers.
        /// </summary>
        Task<IEnumerable<DirectoryObject>> GetGroupMembers(string groupId, GetParameters parameters, string memberType = null);
        Task<User> GetUser(string userId);
        Task<IEnumerable<User>> GetUsers(GetParameters parameters);
        Task<IEnumerable<LicenseDetails>> GetUserLicenses(string userId);
        Task UpdateUser(string userId, User user);
        Task UpdateUserPassword(string userId, string password, bool forceChangeNextSignIn);
        Task UpdateUserPrincipalName(string userId, string userPrincipalName, string password, string onPremisesImmutableId);
    }
}
