/*
 * Declares a synchronous Azure AD service for users, groups, group membership and licenses, with
 * its settings available through Configuration. Apart from Configuration and GetGroupMember, each
 * member matches an IGraphService method in parameters but returns plain values instead of Tasks.
 * Removals use Remove names where IGraphService uses Delete. RemoveUserLicense takes an
 * IList<Guid> and returns nothing, while DeleteUserLicense accepts any IEnumerable<Guid> and
 * yields a User. GetGroupMembers' memberType defaults to null in both.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService
{
    public interface IAdService
    {
        AdServiceConfiguration Configuration { get; }

        void AddGroupMember(string groupId, string directoryObjectId);
        User AddUser(User user);
        User AddUserLicense(string userId, IEnumerable<AssignedLicense> assignedLicenses);
        Group GetGroup(string groupId);
        IEnumerable<Group> GetGroups(GetParameters getParams);
        void RemoveGroupMember(string groupObjectId, string memberObjectId);
        void RemoveUser(string userId);
        void RemoveUserLicense(string userId, IList<Guid> licenseSkuIds);
        DirectoryObject GetGroupMember(string groupId, string memberId);
        IEnumerable<DirectoryObject> GetGroupMembers(string groupId, GetParameters getParams, string memberType = null);
        User GetUser(string userId);
        IEnumerable<User> GetUsers(GetParameters getParams);
        IEnumerable<LicenseDetails> GetUserLicenses(string userId);
        void UpdateUser(string userId, User user);
        void UpdateUserPassword(string userId, string password, bool forceChangenextSignIn);
        void UpdateUserPrincipalName(string userId, string userPrincipalName, string password, string onPremisesImmutableId);
    }
}
