/*
 * Collects the SharePoint display strings: configuration and input labels, the names Site and
 * SiteUser pass to their ActivityOutput and ActivityFilter attributes, default values for some
 * inputs, and two small option lists. SiteUser also uses several of these labels as keys in its
 * InternalNames map, so changing such a value renames the output and re-keys the lookup at the
 * same time. Title and Id are shared by both data classes.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint
{
    public static class Display
    {
        public const string SharePointConfiguration = "SharePoint Configuration";
        public const string SharePointAdminUser = "SharePoint Admin User";
        public const string SharePointAdminPassword = "SharePoint Admin Password";
        public const string SharePointResourceUrl = "SharePoint Resource URL";
        public const string SharePointAdminUrl = "SharePoint Admin URL";
        public const string ParentSiteUrl = "Parent Site URL";
        public const string UrlName = "URL Name";
        public const string Title = "Title";
        public const string Description = "Description";
        public const string Language = "Language";
        /// <summary>
        /// Default for the Language input, given as a language name rather than a numeric id.
        /// </summary>
        public const string LanguageDefault = "English";
        public const string UseSamePermissionsAsParentSite = "Use Same Permissions As Parent Site";
        public const string WebTemplate = "Web Template";
        /// <summary>
        /// Default for the Web Template input, kept as the literal template string.
        /// </summary>
        public const string WebTemplateDefault = "STS#0";
        public const string SiteUrl = "Site URL";
        public const string ConfigurationFilePath = "Configuration File Path";
        public const string Count = "Count";
        public const string ServerRelativeUrl = "Server Relative URL";
        public const string Recursive = "Recursive";
        public const string IncludeSubSites = "Include Sub-Sites";
        public const string AllowRssFeeds = "Allow RSS Feeds";
        public const string AssociatedMemberGroup = "Associated Member Group";
        public const string AssociatedOwnerGroup = "Associated Owner Group";
        public const string AssociatedVisitorGroup = "Associated Visitor Group";
        /// <summary>
        /// The (UTC) in this label is text only, and Site.Created does no conversion itself.
        /// </summary>
        public const string CreatedUtc = "Created (UTC)";
        public const string HasUniqueRoleAssignments = "Has Unique Role Assignments";
        /// <summary>
        /// The value is ID. SiteUser maps it to the User member Id, while Site uses it as the label
        /// for its string Id.
        /// </summary>
        public const string Id = "ID";
        public const string IsMultilingual = "Is Multilingual";
        public const string LastItemModifiedDateUtc = "Last Item Modified Date (UTC)";
        public const string MasterUrl = "Master URL";
        public const string ParentSiteId = "Parent Site ID";
        public const string QuickLaunchEnabled = "Quick Launch Enabled";
        public const string Locale = "Locale";
        /// <summary>
        /// Default for the Locale input, written as a locale name rather than an id.
        /// </summary>
        public const string LocaleDefault = "English (United States)";
        public const string TimeZone = "Time Zone";
        public const string SaveSiteAsTemplateEnabled = "Save Site As Template Enabled";
        public const string SupportedUiLanguages = "Supported UI Languages";
        public const string SyndicationEnabled = "Syndication Enabled";
        public const string TreeViewEnabled = "Tree View Enabled";
        public const string UiVersion = "UI Version";
        public const string UiVersionConfigurationEnabled = "UI Version Configuration Enabled";
        public const string UserEmail = "User Email";
        public const string UserTitle = "User Title";
        public const string SiteGroup = "Site Group";
        public const string RemoveFromGroup = "Remove From Group";
        public const string IsAdminUser = "Is Admin User";
        public const string UserInGroup = "User In Group";
        
        /// <summary>
        /// Email, LoginName, IsSiteAdmin, IsHiddenInUi and PrincipalType are SiteUser labels and
        /// also keys in its InternalNames map, together with Title and Id.
        /// </summary>
        public const string Email = "Email";
        public const string LoginName = "Login Name";
        public const string IsSiteAdmin = "Is Site Admin";
        public const string RemoveSiteUrl = "Remove Site URL";
        public const string IsHiddenInUi = "Is Hidden In UI";
        public const string PrincipalType = "Principal Type";
        public const string EncodedClaim = "Encoded Claim";
        public const string DecodedClaim = "Decoded Claim";
        public const string IdentifierToEncode = "Identifier to Encode";
        public const string AssignFor = "Assign For";
        public const string RemoveFor = "Remove For";
        public const string Permissions = "Permissions";
        /// <summary>
        /// User and Group are the two entries of both option lists that follow.
        /// </summary>
        public const string User = "User";
        public const string Group = "Group";
        /// <summary>
        /// The nested static classes can reach User and Group by simple name from the enclosing
        /// class. Both lists hold the same two entries in the same order, with User first.
        /// </summary>
        public static class AssignForOptions
        {
            public static IEnumerable<string> List = new List<string>
            {
                User,
                Group
            };
        }
        /// <summary>
        /// Choices for the Remove For input, kept separate from AssignForOptions even though the
        /// entries are the same.
        /// </summary>
        public static class RemoveForOptions
        {
            public static IEnumerable<string> List = new List<string>
            {
                User,
                Group
            };
        }
    }
}
