/*
 * Performs SharePoint site, user, group and permission operations through the client object model.
 * Each public method opens its own SharePointContext inside a using block, on either the given URL
 * or the configured resource URL for lookups that take no URL. It queues loads and changes, sends
 * them with ExecuteQuery, and disposes the context before returning. Results are mapped into
 * activity data objects such as Site and SiteUser or into string lists. Role changes share private
 * helpers that resolve the principal, then the named role definitions, then any existing role
 * assignment, before adding or removing bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData;
using Microsoft.SharePoint.Client;
using Site = Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData.Site;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class SharePointService : ISharePointService
    {
        private readonly SharePointServiceConfig _config;
        private readonly IActivityLogger _logger;

        /// <summary>
        /// Every SharePointContext this service opens receives this same config and logger.
        /// </summary>
        public SharePointService(SharePointServiceConfig config, IActivityLogger logger)
        {
            _config = config;
            _logger = logger;
        }

        public SharePointServiceConfig Config => _config;

        public string CreateSite(string parentUrl, CreateSiteProperties properties)
        {
            using (var context = new SharePointContext(parentUrl, _config, _logger))
            {
                // Adds the new web under the web at parentUrl; nothing reaches the server until
                // ExecuteQuery.
                Web web = context.Web.Webs.Add(properties);
                // Title and Url must be loaded here, because reading web.Url after ExecuteQuery
                // fails for a property that was never fetched.
                context.Load(web, w => w.Title, w => w.Url);
                context.ExecuteQuery($"Add web {properties.UrlName}.");

                return web.Url;
            }
        }

        public void UpdateSite(string url, UpdateSiteProperties properties)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                Web web = context.Web;
                // Fields are set on the client-side web object first; Update and ExecuteQuery then
                // persist them in one round trip.
                properties.SetWebProperties(web, context);

                web.Update();
                context.ExecuteQuery($"Update web {url}.");
            }
        }

        public void UpdateSiteUser(string url, string encodedLoginName, UpdateSiteUserProperties properties)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                // The user is resolved by encoded login name among all site users, and the lookup,
                // field changes and Update travel in a single ExecuteQuery.
                User user = context.Web.SiteUsers.GetByLoginName(encodedLoginName);
                properties.SetUserProperties(user);

                user.Update();
                context.ExecuteQuery($"Update user.");
            }
        }

        public void UpdateSiteUserInGroup(string url, string encodedLoginName, UpdateSiteUserProperties properties,
            string siteGroup)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                // Resolving the user through the named group's Users collection scopes the lookup
                // to that group instead of all site users.
                Group group = context.Web.SiteGroups.GetByName(siteGroup);
                User user = group.Users.GetByLoginName(encodedLoginName);
                properties.SetUserProperties(user);

                user.Update();
                context.ExecuteQuery($"Update user.");
            }
        }

        public void RemoveSite(string url)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                // The web at url is loaded and deleted in the same batch sent by ExecuteQuery.
                context.Load(context.Web);
                context.Web.DeleteObject();
                context.ExecuteQuery($"Delete web {url}.");
            }
        }

        public ICollection<Site> GetSites(string url, bool includeSubSites, bool recursive)
        {
            ICollection<Site> sites = new List<Site>();
            GetSite(url, includeSubSites, recursive, ref sites);
            return sites;
        }

        /// <summary>
        /// Loads one web with the fields Site needs, records it, then recurses into its child webs;
        /// each recursive call opens its own context while the parent's is still open.
        /// </summary>
        private void GetSite(string url, bool includeSubSites, bool recursive, ref ICollection<Site> sites)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                Web web = context.Web;
                context.Load(web, Site.GetSiteRetrievals);
                context.ExecuteQuery($"Load web {url}.");

                sites.Add(new Site(web, _config));

                if (!includeSubSites)
                    return;

                foreach (Web childWeb in web.Webs)
                {
                    // Children get recursive as their includeSubSites. Example: root R with child
                    // A and grandchild B gives R, A when recursive is false, R, A, B when it is
                    // true, and R alone when includeSubSites is false.
                    GetSite(childWeb.Url, recursive, recursive, ref sites);
                }
            }
        }

        public ICollection<SiteUser> GetSiteUsers(string url)
        {
            // Delegates to the query overload with a builder constructed from null.
            return GetSiteUsers(url, new LinqQueryBuilder(null));
        }

        public ICollection<SiteUser> GetSiteUsers(string url, LinqQueryBuilder queryBuilder)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                // The builder shapes a LINQ query over site users; LoadQuery returns an enumerable
                // that is filled only when ExecuteQuery runs, so it must not be read before then.
                var userQuery = queryBuilder.BuildQuery(context.Web.SiteUsers.AsQueryable());

                IEnumerable<User> users = context.LoadQuery(userQuery);
                context.ExecuteQuery("Query site users.");

                return SiteUsers(users);
            }
        }

        public ICollection<SiteUser> GetGroupUsers(string url, string siteGroup)
        {
            return GetGroupUsers(url, siteGroup, new LinqQueryBuilder(null));
        }

        public ICollection<SiteUser> GetGroupUsers(string url, string siteGroup, LinqQueryBuilder queryBuilder)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                // The group lookup and the user query are sent together in one ExecuteQuery.
                Group group = context.Web.SiteGroups.GetByName(siteGroup);
                var userQuery = queryBuilder.BuildQuery(group.Users.AsQueryable());

                IEnumerable<User> users = context.LoadQuery(userQuery);
                context.ExecuteQuery("Query group users.");

                return SiteUsers(users);
            }
        }

        public ICollection<string> GetRoleDefinitions()
        {
            // Role definitions are read from the configured resource URL, not from a
            // caller-supplied site.
            using (var context = new SharePointContext(_config.ResourceUrl, _config, _logger))
            {
                RoleDefinitionCollection roleDefinitions = context.Web.RoleDefinitions;
                context.Load(roleDefinitions);
                context.ExecuteQuery($"Load role definitions");

                var roleDefinitionsDistinct =
                    new List<string>(roleDefinitions.Count);

                // Hidden definitions are dropped and the remaining names are sorted with the
                // default string comparer; the list is pre-sized to the full count, hidden ones
                // included.
                roleDefinitionsDistinct.AddRange(roleDefinitions.Where(rd => !rd.Hidden).Select(rd => rd.Name));
                roleDefinitionsDistinct.Sort();

                return roleDefinitionsDistinct;
            }
        }

        /// <summary>
        /// Wraps each loaded User in a SiteUser in server order; no users gives an empty list.
        /// </summary>
        private static ICollection<SiteUser> SiteUsers(IEnumerable<User> users)
        {
            var activityUsers =
                new List<SiteUser>();
            foreach (User user in users)
            {
                activityUsers.Add(new SiteUser(user));
            }

            return activityUsers;
        }

        public ICollection<string> GetWebTemplates(string language)
        {
            using (var context = new SharePointContext(_config.ResourceUrl, _config, _logger))
            {
                // The language name is mapped to a locale ID through the options read from the
                // configuration file.
                var localeId = _config.LanguageOptions.LcidFrom(language);

                WebTemplateCollection templates = context.Web.GetAvailableWebTemplates(localeId, doIncludeCrossLanguage: false);
                context.Load(templates);
                context.ExecuteQuery($"Get available web templates.");

                var availableTemplates = new List<string>();

                foreach (WebTemplate webTemplate in templates)
                {
                    // Only visible templates usable below a root web are listed, each formatted as
                    // title then name in parentheses, e.g. title Docs and name DOC#1 give "Docs
                    // (DOC#1)".
                    if (!webTemplate.IsHidden && !webTemplate.IsRootWebOnly)
                        availableTemplates.Add($"{webTemplate.Title} ({webTemplate.Name})");
                }

                return availableTemplates;
            }
        }

        public ICollection<string> GetTimeZones()
        {
            using (var context = new SharePointContext(_config.ResourceUrl, _config, _logger))
            {
                // Time zones come from the resource web's regional settings and are returned as
                // their descriptions, in server order.
                context.Load(context.Web.RegionalSettings.TimeZones);
                context.ExecuteQuery($"Get available time zones.");

                var availableTimeZones = new List<string>();

                foreach (global::Microsoft.SharePoint.Client.TimeZone timeZone in context.Web.RegionalSettings.TimeZones)
                {
                    availableTimeZones.Add(timeZone.Description);
                }

                return availableTimeZones;
            }
        }

        public ICollection<string> GetSiteGroups()
        {
            using (var context = new SharePointContext(_config.ResourceUrl, _config, _logger))
            {
                context.Load(context.Web.SiteGroups);
                context.ExecuteQuery($"Get site groups.");

                // Only group titles are returned, matching the by-name lookups the other methods
                // take.
                return context.Web.SiteGroups.Select(group => group.Title).ToList();
            }
        }

        public void AddUserToSite(string url, AddUserProperties userProperties)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                UserCollection siteUsers = context.Web.SiteUsers;
                // Loading the collection and adding the user are queued together and sent in one
                // ExecuteQuery.
                context.Load(siteUsers);
                siteUsers.Add(userProperties);
                context.ExecuteQuery("Add user.");
            }
        }

        public void AddUserToSiteGroup(string url, AddUserProperties userProperties, string siteGroup)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                Group group = context.Web.SiteGroups.GetByName(siteGroup);
                // The group is loaded and the user added to its member list in one batch.
                context.Load(group);
                group.Users.Add(userProperties);
                context.ExecuteQuery("Add user to group.");
            }
        }

        public void AssignSiteUserRole(string url, string encodedLoginName, string roles)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                // GetUser and GetGroup execute immediately, so the principal is resolved before
                // any role work starts.
                User user = GetUser(context, encodedLoginName);
                AssignSitePrincipalRoles(context, user, roles);
            }
        }

        public void AssignSiteGroupRole(string url, string groupName, string roles)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                Group group = GetGroup(context, groupName);
                AssignSitePrincipalRoles(context, group, roles);
            }
        }

        /// <summary>
        /// Adds the named roles to the principal's assignment on the current web, creating the
        /// assignment when GetRoleAssignment found none.
        /// </summary>
        private static void AssignSitePrincipalRoles(SharePointContext context, Principal principal, string roles)
        {
            ICollection<RoleDefinition> roleDefinitions = GetRoleDefinitions(context, roles);
            RoleAssignment roleAssignment = GetRoleAssignment(context, principal);

            // An existing assignment gains only roles it lacks, compared by name ignoring case,
            // and Update plus a second ExecuteQuery run only if at least one was added. Example:
            // existing Read with requested "Read, Edit" adds Edit alone.
            if (!roleAssignment.IsNull())
            {
                RoleDefinitionBindingCollection roleDefinitionBindings = roleAssignment.RoleDefinitionBindings;
                context.Load(roleDefinitionBindings);
                context.ExecuteQuery(
                    $"Load role definition bindings");

                var isAssignRoleDefinition = false;

                foreach (RoleDefinition roleDefinition in roleDefinitions)
                {
                    if (!IsRoleAssigned(roleDefinition.Name, roleDefinitionBindings))
                    {
                        roleAssignment.RoleDefinitionBindings.Add(roleDefinition);
                        isAssignRoleDefinition = true;
                    }
                }

                if (isAssignRoleDefinition)
                {
                    roleAssignment.Update();
                    context.ExecuteQuery("Add role definition");
                }
            }
            else
            {
                // With no prior assignment, every requested role is bound in a new collection and
                // added for the principal in one call; an empty roles string yields an assignment
                // with no bindings.
                var roleDefinitionBindings = new RoleDefinitionBindingCollection(context);

                foreach (RoleDefinition roleDefinition in roleDefinitions)
                {
                    roleDefinitionBindings.Add(roleDefinition);
                }

                context.Web.RoleAssignments.Add(principal, roleDefinitionBindings);
                context.ExecuteQuery("Add new role assinment");
            }
        }

        /// <summary>
        /// Returns an empty list for null or empty input; otherwise splits on commas, trims each
        /// name and loads only Name, with all lookups sent in one ExecuteQuery. Example: "Read,
        /// Contribute" requests Read and Contribute.
        /// </summary>
        private static ICollection<RoleDefinition> GetRoleDefinitions(SharePointContext context, string roles)
        {
            var roleDefinitions = new List<RoleDefinition>();
            if (roles.IsNullOrEmpty())
                return roleDefinitions;

            foreach (string role in roles.Split(','))
            {
                RoleDefinition roleDefinition = context.Web.RoleDefinitions.GetByName(role.Trim());
                context.Load(roleDefinition, rd => rd.Name);
                roleDefinitions.Add(roleDefinition);
            }

            context.ExecuteQuery("Get role definitions");

            return roleDefinitions;
        }

        /// <summary>
        /// Case-insensitive, culture-invariant name match against bindings that must already be
        /// loaded and executed.
        /// </summary>
        private static bool IsRoleAssigned(string roleName, RoleDefinitionBindingCollection roleDefinitions)
        {
            return roleDefinitions.Any(rd => rd.Name.Equals(roleName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The lookup runs at once; a ServerException is treated as "no assignment for this
        /// principal" and becomes null, while other exceptions propagate.
        /// </summary>
        private static RoleAssignment GetRoleAssignment(SharePointContext context, Principal principal)
        {
            RoleAssignment roleAssignment = context.Web.RoleAssignments.GetByPrincipal(principal);
            try
            {
                context.ExecuteQuery("Get role assignment");
            }
            catch (ServerException)
            {
                return null;
            }

            return roleAssignment;
        }

        public void RemoveUserFromSite(string url, string encodedLoginName)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                User user = context.Web.SiteUsers.GetByLoginName(encodedLoginName);
                // The user is looked up and removed from the site user list in one batch.
                context.Web.SiteUsers.Remove(user);
                context.ExecuteQuery("Remove user frome site.");
            }
        }

        public void RemoveUserFromSiteGroup(string url, string encodedLoginName, string siteGroup)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                Group group = context.Web.SiteGroups.GetByName(siteGroup);
                User user = group.Users.GetByLoginName(encodedLoginName);
                // The user is removed from this group's members only, in the same batch as the
                // group and user lookups.
                group.Users.Remove(user);
                context.ExecuteQuery("Remove user from group.");
            }
        }

        public void RemoveSiteUserRole(string url, string encodedLoginName, string roles)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                User user = GetUser(context, encodedLoginName);
                RemoveSitePrincipalRoles(context, user, roles);
            }
        }

        public void RemoveSiteGroupRole(string url, string groupName, string roles)
        {
            using (var context = new SharePointContext(url, _config, _logger))
            {
                Group group = GetGroup(context, groupName);
                RemoveSitePrincipalRoles(context, group, roles);
            }
        }

        /// <summary>
        /// Does nothing when the principal has no assignment on this web.
        /// </summary>
        private static void RemoveSitePrincipalRoles(SharePointContext context, Principal principal, string roles)
        {
            ICollection<RoleDefinition> roleDefinitions = GetRoleDefinitions(context, roles);
            RoleAssignment roleAssignment = GetRoleAssignment(context, principal);

            if (roleAssignment.IsNull())
                return;

            // Remove all roles
            if (roleDefinitions.Count == 0)
            {
                // With an empty roles string, deleting the whole assignment strips every
                // permission the principal holds directly on this web.
                roleAssignment.DeleteObject();
                context.ExecuteQuery("Remove role assignment");
            }
            else
            {
                RoleDefinitionBindingCollection roleDefinitionBindings = roleAssignment.RoleDefinitionBindings;
                context.Load(roleDefinitionBindings);
                context.ExecuteQuery(
                    $"Load role definitions");

                var isRemoveDefinition = false;

                foreach (RoleDefinition roleDefinition in roleDefinitions)
                {
                    // Only roles currently bound are removed, and Update runs only if something
                    // was removed; requested names that are not bound are ignored.
                    if (IsRoleAssigned(roleDefinition.Name, roleDefinitionBindings))
                    {
                        roleDefinitionBindings.Remove(roleDefinition);
                        isRemoveDefinition = true;
                    }
                }

                if (isRemoveDefinition)
                {
                    roleAssignment.Update();
                    context.ExecuteQuery("Remove role definition");
                }
            }
        }

        /// <summary>
        /// Executing here forces the lookup, so a user that cannot be found fails before any role
        /// definitions are resolved.
        /// </summary>
        private static User GetUser(SharePointContext context, string encodedLoginName)
        {
            User user = context.Web.SiteUsers.GetByLoginName(encodedLoginName);
            context.ExecuteQuery("Get user");
            return user;
        }

        private static Group GetGroup(SharePointContext context, string groupName)
        {
            Group group = context.Web.SiteGroups.GetByName(groupName);
            context.ExecuteQuery("Get group");
            return group;
        }

        /// <summary>
        /// Each access calls ClaimEncoder.Create with this service's config and logger.
        /// </summary>
        public IClaimEncoder ClaimEncoder => Service.ClaimEncoder.Create(_config, _logger);
    }
}
