/*
 * Declares the SharePoint operations the activities rely on. These add and remove users, groups,
 * role assignments and sites at a URL, and read sites and users. They also list the role
 * definitions, site groups, time zones and web templates. Property types from the activity data
 * namespace carry the values for adds, creates and updates. A separate claim encoder turns
 * identifiers into and out of encoded form, alongside methods whose login parameters are named
 * encodedLoginName.
 */
using Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    /// <summary>
    /// Defines the interface for the service which encodes claims. 
    /// </summary>
    public interface IClaimEncoder
    {
        string EncodeClaim(string idToEncode);
        string DecodeClaim(string encodedClaim);
    }

    public interface ISharePointService
    {
        SharePointServiceConfig Config { get; }

        void AddUserToSite(string url, AddUserProperties userProperties);
        void AddUserToSiteGroup(string url, AddUserProperties userProperties, string siteGroup);
        void AssignSiteUserRole(string url, string encodedLoginName, string roles);
        void AssignSiteGroupRole(string url, string groupName, string roles);
        void RemoveUserFromSite(string url, string encodedLoginName);
        void RemoveUserFromSiteGroup(string url, string encodedLoginName, string siteGroup);
        void RemoveSiteUserRole(string url, string encodedLoginName, string roles);
        void RemoveSiteGroupRole(string url, string groupName, string roles);
        /// <summary>
        /// CreateSite is the only changing operation here that returns a value, a string; every
        /// other add, remove and update is void.
        /// </summary>
        string CreateSite(string parentUrl, CreateSiteProperties properties);
        void RemoveSite(string url);
        void UpdateSite(string url, UpdateSiteProperties properties);
        void UpdateSiteUser(string url, string encodedLoginName, UpdateSiteUserProperties properties);
        void UpdateSiteUserInGroup(string url, string encodedLoginName, UpdateSiteUserProperties properties, string siteGroup);
        ICollection<Site> GetSites(string url, bool includeSubSites, bool recursive);
        ICollection<SiteUser> GetSiteUsers(string url);
        /// <summary>
        /// The overloads that take a LinqQueryBuilder narrow the returned users. The forms without
        /// one take only the URL and, for groups, the group name.
        /// </summary>
        ICollection<SiteUser> GetSiteUsers(string url, LinqQueryBuilder queryBuilder);
        ICollection<SiteUser> GetGroupUsers(string url, string siteGroup);
        ICollection<SiteUser> GetGroupUsers(string url, string siteGroup, LinqQueryBuilder queryBuilder);

        /// <summary>
        /// These listings take no site URL, and only web templates take an argument (a language),
        /// so their results do not vary with a particular site passed in.
        /// </summary>
        ICollection<string> GetRoleDefinitions();
        ICollection<string> GetSiteGroups();
        ICollection<string> GetTimeZones();
        ICollection<string> GetWebTemplates(string language);

        IClaimEncoder ClaimEncoder { get; }
    }

}
