/*
 * Wraps one SharePoint client-object-model Web and exposes its settings as typed properties that
 * the Orchestrator integration attributes mark as activity outputs and, for most of them, as
 * filters. Each getter reads from the wrapped Web every time it is accessed, through the property
 * helper extensions, and passes the CSOM member name as a string. Nothing is cached, so a value
 * reflects whatever the Web object holds at that moment. GetSiteRetrievals supplies the member
 * selectors, in the array form that a client context Load call takes for retrievals, and it covers
 * every top-level Web member the getters start from. Language, Locale and SupportedUiLanguages
 * also need the shared SharePointServiceConfig to turn numeric ids into names.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SharePoint.Client;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData
{
    /// <summary>
    /// The ActivityData marker lets the integration framework see the ActivityOutput and
    /// ActivityFilter members below. The Display constants passed to those attributes are the
    /// labels each value carries, and they resolve through the enclosing
    /// Evmeto.IntegrationPack.Microsoft namespace as Office365.Strings.
    /// </summary>
    [ActivityData]
    public class Site
    {
        /// <summary>
        /// This is the Web object that every getter reads. It is set once in the constructor and
        /// never replaced, so all outputs describe the same site.
        /// </summary>
        private readonly Web _web;
        /// <summary>
        /// Used only for its LanguageOptions and LocaleOptions, which map the numeric language and
        /// locale ids to names.
        /// </summary>
        private readonly SharePointServiceConfig _config;

        /// <summary>
        /// Both references are stored as given, with no checks and no loading. All the work happens
        /// later, when a getter is read.
        /// </summary>
        public Site(Web web, SharePointServiceConfig config)
        {
            _web = web;
            _config = config;
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.AllowRssFeeds)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.AllowRssFeeds)]
        public bool AllowRssFeeds
        {
            get { return _web.GetBoolProperty("AllowRssFeeds"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.AssociatedMemberGroup)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.AssociatedMemberGroup)]
        public string AssociatedMemberGroup
        {
            // The member group is reported by its Title rather than by an id. The owner and
            // visitor groups below follow the same pattern, each reading Title from the group
            // object.
            get { return _web.AssociatedMemberGroup.GetStrProperty("Title"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.AssociatedOwnerGroup)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.AssociatedOwnerGroup)]
        public string AssociatedOwnerGroup
        {
            get { return _web.AssociatedOwnerGroup.GetStrProperty("Title"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.AssociatedVisitorGroup)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.AssociatedVisitorGroup)]
        public string AssociatedVisitorGroup
        {
            get { return _web.AssociatedVisitorGroup.GetStrProperty("Title"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.CreatedUtc)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.CreatedUtc)]
        public DateTime Created
        {
            // The Display label says Created (UTC), but this getter returns the DateTime as the
            // helper produces it and does no conversion itself.
            get { return _web.GetDateTimeProperty("Created"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.Description)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.Description)]
        public string Description
        {
            get { return _web.GetStrProperty("Description"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.HasUniqueRoleAssignments)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.HasUniqueRoleAssignments)]
        public bool HasUniqueRoleAssignments
        {
            get { return _web.GetBoolProperty("HasUniqueRoleAssignments"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.Id)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.Id)]
        public string Id
        {
            // Id is returned as text through the string helper, not as a Guid. ParentSiteId below
            // has the same form, so the two can be compared directly.
            get { return _web.GetStrProperty("Id"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.IsMultilingual)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.IsMultilingual)]
        public bool IsMultilingual
        {
            get { return _web.GetBoolProperty("IsMultilingual"); }
        }

        /// <summary>
        /// This property has an output attribute but no ActivityFilter, unlike most properties
        /// here. Locale is the same.
        /// </summary>
        [ActivityOutput(Office365.Strings.SharePoint.Display.Language)]
        public string Language
        {
            // Passes the private numeric LanguageId to the configured language options and returns
            // the name they give back. The raw id is never published.
            get { return _config.LanguageOptions.LanguageNameFrom(LanguageId); }
        }

        private uint LanguageId
        {
            // The Web's Language member is read as an unsigned int, the type LanguageNameFrom
            // accepts.
            get { return _web.GetUintProperty("Language"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.LastItemModifiedDateUtc)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.LastItemModifiedDateUtc)]
        public DateTime LastItemModifiedDate
        {
            get { return _web.GetDateTimeProperty("LastItemModifiedDate"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.MasterUrl)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.MasterUrl)]
        public string MasterUrl
        {
            get { return _web.GetStrProperty("MasterUrl"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.ParentSiteId)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.ParentSiteId)]
        public string ParentSiteId
        {
            // Reads Id from ParentWeb rather than from the Web itself, which is why ParentWeb has
            // its own selector in GetSiteRetrievals.
            get { return _web.ParentWeb.GetStrProperty("Id"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.QuickLaunchEnabled)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.QuickLaunchEnabled)]
        public bool QuickLaunchEnabled
        {
            get { return _web.GetBoolProperty("QuickLaunchEnabled"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.Locale)]
        public string Locale
        {
            get { return _config.LocaleOptions.LocaleNameFrom(LocaleId); }
        }

        private uint LocaleId
        {
            // LocaleId lives on RegionalSettings, one level below the Web, so RegionalSettings is
            // listed in the retrievals.
            get { return _web.RegionalSettings.GetUintProperty("LocaleId"); }
        }


        [ActivityOutput(Office365.Strings.SharePoint.Display.TimeZone)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.TimeZone)]
        public string TimeZone
        {
            get
            {
                // The type is written with global:: for two reasons. Inside namespace
                // Evmeto.IntegrationPack.Microsoft, a bare Microsoft would resolve to that
                // enclosing namespace, and inside this class a bare TimeZone would name this
                // property.
                var timeZone = ((global::Microsoft.SharePoint.Client.TimeZone)_web.RegionalSettings.GetProperty("TimeZone"));
                // A null time zone yields an empty string instead of a null dereference. Otherwise
                // the zone's Description text is returned.
                return timeZone == null ? string.Empty : timeZone.GetStrProperty("Description");
            }
        }


        [ActivityOutput(Office365.Strings.SharePoint.Display.SaveSiteAsTemplateEnabled)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.SaveSiteAsTemplateEnabled)]
        public bool SaveSiteAsTemplateEnabled
        {
            get { return _web.GetBoolProperty("SaveSiteAsTemplateEnabled"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.ServerRelativeUrl)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.ServerRelativeUrl)]
        public string ServerRelativeUrl
        {
            get { return _web.GetStrProperty("ServerRelativeUrl"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.SupportedUiLanguages)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.SupportedUiLanguages)]
        public string SupportedUiLanguages
        {
            get
            {
                // A null id collection gives an empty string. The SupportedUiLanguageIds getter
                // runs again for the loop, so the Web property is read twice.
                if (SupportedUiLanguageIds == null) return string.Empty;
                var retval = new StringBuilder();
                foreach (var languageId in SupportedUiLanguageIds)
                {
                    // A comma goes before every name after the first, with no spaces. Ids for two
                    // languages A and B give "A,B", and a single id gives just its name.
                    if (retval.Length > 0) retval.Append(",");
                    // The ids arrive as int and are cast to uint to match LanguageNameFrom, the
                    // same type LanguageId uses.
                    retval.Append(_config.LanguageOptions.LanguageNameFrom((uint)languageId));
                }
                return retval.ToString();
            }
        }

        /// <summary>
        /// Public but carries no activity attributes, so it is not an output itself and only feeds
        /// SupportedUiLanguages. A null stored value passes through the cast as null, which
        /// SupportedUiLanguages turns into an empty string.
        /// </summary>
        public IEnumerable<int> SupportedUiLanguageIds
        {
            get { return (IEnumerable<int>)_web.GetAvailableProperty("SupportedUILanguageIds"); }
        }

        /// <summary>
        /// Builds a new array on every read. Keep it in step with the getters so that each Web
        /// member they read is requested in the same load.
        /// </summary>
        public static Expression<Func<Web, object>>[] GetSiteRetrievals
        {
            get
            {
                // RegionalSettings and RegionalSettings.TimeZone are listed separately so that
                // both the settings object and the nested zone are named. The group and ParentWeb
                // entries bring in the objects whose Title or Id the getters read. Webs is listed
                // even though no getter here reads it.
                Expression<Func<Web, object>>[] retrievals =
                {
                    web => web.AllowRssFeeds,
                    web => web.AssociatedMemberGroup,
                    web => web.AssociatedOwnerGroup,
                    web => web.AssociatedVisitorGroup,
                    web => web.Created,
                    web => web.Description,
                    web => web.HasUniqueRoleAssignments,
                    web => web.Id,
                    web => web.IsMultilingual,
                    web => web.Language,
                    web => web.LastItemModifiedDate,
                    web => web.MasterUrl,
                    web => web.ParentWeb,
                    web => web.QuickLaunchEnabled,
                    web => web.RegionalSettings,
                    web => web.RegionalSettings.TimeZone,
                    web => web.SaveSiteAsTemplateEnabled,
                    web => web.ServerRelativeUrl,
                    web => web.SupportedUILanguageIds,
                    web => web.SyndicationEnabled,
                    web => web.Title,
                    web => web.TreeViewEnabled,
                    web => web.UIVersion,
                    web => web.UIVersionConfigurationEnabled,
                    web => web.Url,
                    web => web.WebTemplate,
                    web => web.Webs
                };

                return retrievals;
            }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.SyndicationEnabled)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.SyndicationEnabled)]
        public bool SyndicationEnabled
        {
            get { return _web.GetBoolProperty("SyndicationEnabled"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.Title)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.Title)]
        public string Title
        {
            get { return _web.GetStrProperty("Title"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.TreeViewEnabled)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.TreeViewEnabled)]
        public bool TreeViewEnabled
        {
            get { return _web.GetBoolProperty("TreeViewEnabled"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.UiVersion)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.UiVersion)]
        public int UiVersion
        {
            // UIVersion is the only member read with the int helper. Language and LocaleId use the
            // unsigned one.
            get { return _web.GetIntProperty("UIVersion"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.UiVersionConfigurationEnabled)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.UiVersionConfigurationEnabled)]
        public bool UiVersionConfigurationEnabled
        {
            get { return _web.GetBoolProperty("UIVersionConfigurationEnabled"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.SiteUrl)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.SiteUrl)]
        public string Url
        {
            get { return _web.GetStrProperty("Url"); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.WebTemplate)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.WebTemplate)]
        public string WebTemplate
        {
            // WebTemplate is returned as the stored string with no mapping through the config,
            // unlike Language and Locale.
            get { return _web.GetStrProperty("WebTemplate"); }
        }
    }
}
