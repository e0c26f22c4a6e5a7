// Stand-in for the SharePoint Online client object model: the site (Web) with its sub-sites,
// regional settings and templates. See Client.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using SharePoint.Stub;

namespace Microsoft.SharePoint.Client
{
    public class WebCreationInformation
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string WebTemplate { get; set; }
        public int Language { get; set; }
        public bool UseSamePermissionsAsParentSite { get; set; }
    }

    public class Web : ClientObject
    {
        RegionalSettings _regionalSettings;

        internal Web(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        SpWeb Record => (SpWeb)Require();
        SharePointTenant Tenant => Context.Tenant;

        public bool AllowRssFeeds => Get<bool>();
        public DateTime Created => Get<DateTime>();
        public string Description { get => Get<string>(); set => Set(value); }
        public bool HasUniqueRoleAssignments => Get<bool>();
        public Guid Id => Get<Guid>();
        public bool IsMultilingual { get => Get<bool>(); set => Set(value); }
        public uint Language => Get<uint>();
        public DateTime LastItemModifiedDate => Get<DateTime>();
        public string MasterUrl => Get<string>();
        public bool QuickLaunchEnabled { get => Get<bool>(); set => Set(value); }
        public bool SaveSiteAsTemplateEnabled => Get<bool>();
        public string ServerRelativeUrl => Get<string>();
        public IEnumerable<int> SupportedUILanguageIds => Get<IEnumerable<int>>();
        public bool SyndicationEnabled { get => Get<bool>(); set => Set(value); }
        public string Title { get => Get<string>(); set => Set(value); }
        public bool TreeViewEnabled { get => Get<bool>(); set => Set(value); }
        public int UIVersion => Get<int>();
        public bool UIVersionConfigurationEnabled => Get<bool>();
        public string Url => Get<string>();
        public string WebTemplate => Get<string>();

        /// <summary>
        /// The owner, member and visitor groups here are the first three groups of the site
        /// collection by position, whatever their titles; in SharePoint they are properties set on
        /// each web.
        /// </summary>
        public Group AssociatedOwnerGroup => AssociatedGroup(0);
        public Group AssociatedMemberGroup => AssociatedGroup(1);
        public Group AssociatedVisitorGroup => AssociatedGroup(2);

        Group AssociatedGroup(int index) =>
            Create<Group>(Context, () => Server == null ? null : Tenant.GroupsOf((SpWeb)Server).ElementAtOrDefault(index));

        /// <summary>
        /// This stub gives a Web here; in the SharePoint client object model ParentWeb is a
        /// WebInformation.
        /// </summary>
        public Web ParentWeb => Create<Web>(Context, () => ((SpWeb)Server)?.Parent);

        public RegionalSettings RegionalSettings =>
            _regionalSettings ?? (_regionalSettings = new RegionalSettings(Context, () => Server));

        public WebCollection Webs => new WebCollection(Context, () => Server);

        public UserCollection SiteUsers =>
            new UserCollection(Context, () => Server, w => Tenant.UsersOf((SpWeb)w), () => (SpWeb)Server);

        public GroupCollection SiteGroups => new GroupCollection(Context, () => Server, w => Tenant.GroupsOf((SpWeb)w));

        /// <summary>
        /// Every web of the tenant shares one list of role definitions here; in SharePoint each
        /// site collection keeps its own.
        /// </summary>
        public RoleDefinitionCollection RoleDefinitions => new RoleDefinitionCollection(Context, () => Server, w => Tenant.RoleDefinitions);

        public RoleAssignmentCollection RoleAssignments => new RoleAssignmentCollection(Context, () => Server);

        public WebTemplateCollection GetAvailableWebTemplates(uint lcid, bool doIncludeCrossLanguage) =>
            new WebTemplateCollection(Context, () => Server,
                w => Tenant.Templates.Where(t => doIncludeCrossLanguage || (uint)t["Lcid"] == lcid));

        /// <summary>Queues the writing of the properties set on the web and its regional settings.</summary>
        public void Update() => QueueUpdate(RegionalSettings);

        public void DeleteObject() => Context.Queue(() =>
        {
            var web = Record;
            if (web.Parent == null)
                throw new ServerException("The root web of a site collection can't be deleted.");
            if (web.Webs.Count > 0)
                throw new ServerException("Error deleting Web site \"" + web.Url + "\". You can't delete a site that has subsites.");
            web.Parent.Webs.Remove(web);
        });
    }

    public class WebCollection : ClientObjectCollection<Web>
    {
        internal WebCollection(ClientRuntimeContext context, Func<SpObject> owner)
            : base(context, owner, w => ((SpWeb)w).Webs) { }

        public Web Add(WebCreationInformation parameters)
        {
            SpWeb created = null;
            Context.Queue(() =>
            {
                var parent = (SpWeb)Require();
                var url = parent.Url + "/" + parameters.Url;
                if (Context.Tenant.FindWeb(url) != null)
                    throw new ServerException("A site already exists at URL \"" + url + "\".");
                if (!Context.Tenant.Templates.Any(t => (string)t["Name"] == parameters.WebTemplate))
                    throw new ServerException("Cannot find web template \"" + parameters.WebTemplate + "\".");
                created = Context.Tenant.NewWeb(parent, url, parameters.Title, parameters.WebTemplate, parameters.Language);
                created["Description"] = parameters.Description ?? "";
                created["HasUniqueRoleAssignments"] = !parameters.UseSamePermissionsAsParentSite;
            });
            return Create<Web>(Context, () => created);
        }
    }

    /// <summary>The regional settings of a web, kept on the web's own record.</summary>
    public class RegionalSettings : ClientObject
    {
        internal RegionalSettings(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public uint LocaleId { get => Get<uint>(); set => Set(value); }

        public TimeZone TimeZone
        {
            get => Create<TimeZone>(Context, () => Context.Tenant.TimeZones.FirstOrDefault(t => Equals(t["Id"], Server?["TimeZoneId"])));
            set => Changes["TimeZoneId"] = value.Id;
        }

        public TimeZoneCollection TimeZones => new TimeZoneCollection(Context, () => Server);
    }

    public class TimeZone : ClientObject
    {
        internal TimeZone(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public int Id => Get<int>();
        public string Description => Get<string>();
    }

    public class TimeZoneCollection : ClientObjectCollection<TimeZone>
    {
        internal TimeZoneCollection(ClientRuntimeContext context, Func<SpObject> owner)
            : base(context, owner, w => context.Tenant.TimeZones) { }

        public TimeZone GetById(int id) => Lookup(t => (int)t["Id"] == id, "Time zone " + id + " cannot be found.");
    }

    public class WebTemplate : ClientObject
    {
        internal WebTemplate(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public string Name => Get<string>();
        public string Title => Get<string>();
        public bool IsHidden => Get<bool>();
        public bool IsRootWebOnly => Get<bool>();
    }

    public class WebTemplateCollection : ClientObjectCollection<WebTemplate>
    {
        internal WebTemplateCollection(ClientRuntimeContext context, Func<SpObject> owner, Func<SpObject, IEnumerable<SpObject>> items)
            : base(context, owner, items) { }
    }
}
