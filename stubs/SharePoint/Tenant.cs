// Stand-in for a SharePoint Online tenant, which can't be had here: its sites, users, groups, role
// definitions and assignments, kept in memory. Register one under its host name; the client objects
// of this folder reach it by the host of their URL, with the accounts it holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharePoint.Stub
{
    /// <summary>A server record: named property values.</summary>
    public class SpObject
    {
        public readonly Dictionary<string, object> Props = new Dictionary<string, object>();
        public object this[string name]
        {
            get { return Props.TryGetValue(name, out var v) ? v : null; }
            set { Props[name] = value; }
        }
    }

    public class SpWeb : SpObject
    {
        public SpWeb Parent;
        public readonly List<SpWeb> Webs = new List<SpWeb>();
        public readonly List<SpObject> Users = new List<SpObject>();
        public readonly List<SpGroup> Groups = new List<SpGroup>();
        public readonly List<SpAssignment> Assignments = new List<SpAssignment>();
        public string Url => (string)this["Url"];
    }

    public class SpGroup : SpObject
    {
        public readonly List<SpObject> Users = new List<SpObject>();
    }

    public class SpAssignment : SpObject
    {
        public SpObject Principal;
        public readonly List<SpObject> Roles = new List<SpObject>();
    }

    public class SharePointTenant
    {
        static readonly Dictionary<string, SharePointTenant> Tenants = new Dictionary<string, SharePointTenant>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _accounts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        int _nextId = 1;

        public SharePointTenant(string rootUrl, string adminUrl)
        {
            Root = NewWeb(null, rootUrl, "Root", "STS#0", 1033);
            Admin = NewWeb(null, adminUrl, "Admin", "TENANTADMIN#0", 1033);
            foreach (var name in new[] { "Full Control", "Design", "Edit", "Contribute", "Read" })
                RoleDefinitions.Add(new SpObject { ["Name"] = name, ["Hidden"] = false });
            RoleDefinitions.Add(new SpObject { ["Name"] = "Limited Access", ["Hidden"] = true });
            TimeZones.Add(new SpObject { ["Id"] = 2, ["Description"] = "(UTC) Dublin, Edinburgh, Lisbon, London" });
            TimeZones.Add(new SpObject { ["Id"] = 13, ["Description"] = "(UTC-08:00) Pacific Time (US and Canada)" });
            Templates.Add(new SpObject { ["Name"] = "STS#0", ["Title"] = "Team site", ["IsHidden"] = false, ["IsRootWebOnly"] = false, ["Lcid"] = 1033u });
            Templates.Add(new SpObject { ["Name"] = "BLOG#0", ["Title"] = "Blog", ["IsHidden"] = false, ["IsRootWebOnly"] = false, ["Lcid"] = 1033u });
            Templates.Add(new SpObject { ["Name"] = "SITEPAGEPUBLISHING#0", ["Title"] = "Communication site", ["IsHidden"] = false, ["IsRootWebOnly"] = true, ["Lcid"] = 1033u });
            foreach (var g in new[] { "Owners", "Members", "Visitors" })
                Root.Groups.Add(new SpGroup { ["Id"] = _nextId++, ["Title"] = "Root " + g, ["LoginName"] = "Root " + g, ["PrincipalType"] = "SharePointGroup" });
        }

        public SpWeb Root { get; }
        public SpWeb Admin { get; }
        public List<SpObject> RoleDefinitions { get; } = new List<SpObject>();
        public List<SpObject> TimeZones { get; } = new List<SpObject>();
        public List<SpObject> Templates { get; } = new List<SpObject>();

        /// <summary>Makes the tenant answer for the host names of its root and admin URLs.</summary>
        public SharePointTenant Register()
        {
            lock (Tenants)
            {
                Tenants[new Uri(Root.Url).Host] = this;
                Tenants[new Uri(Admin.Url).Host] = this;
            }
            return this;
        }

        public void Unregister()
        {
            lock (Tenants)
                foreach (var key in Tenants.Where(t => t.Value == this).Select(t => t.Key).ToList())
                    Tenants.Remove(key);
        }

        public SharePointTenant AddAccount(string userName, string password)
        {
            _accounts[userName] = password;
            return this;
        }

        internal static SharePointTenant For(string url)
        {
            lock (Tenants)
                return Tenants.TryGetValue(new Uri(url).Host, out var tenant) ? tenant : null;
        }

        internal bool SignIn(string userName, string password) =>
            userName != null && _accounts.TryGetValue(userName, out var p) && p == password;

        public SpWeb FindWeb(string url)
        {
            url = url.TrimEnd('/');
            if (string.Equals(Admin.Url, url, StringComparison.OrdinalIgnoreCase)) return Admin;
            return Find(Root, url);
        }

        static SpWeb Find(SpWeb web, string url)
        {
            if (string.Equals(web.Url, url, StringComparison.OrdinalIgnoreCase)) return web;
            return web.Webs.Select(w => Find(w, url)).FirstOrDefault(w => w != null);
        }

        public SpWeb NewWeb(SpWeb parent, string url, string title, string template, int language)
        {
            var web = new SpWeb
            {
                Parent = parent,
                ["Url"] = url.TrimEnd('/'), ["Title"] = title, ["Description"] = "", ["WebTemplate"] = template,
                ["Language"] = (uint)language, ["Id"] = Guid.NewGuid(), ["Created"] = DateTime.UtcNow,
                ["LastItemModifiedDate"] = DateTime.UtcNow, ["ServerRelativeUrl"] = new Uri(url).AbsolutePath.TrimEnd('/'),
                ["MasterUrl"] = new Uri(url).AbsolutePath.TrimEnd('/') + "/_catalogs/masterpage/seattle.master",
                ["AllowRssFeeds"] = true, ["IsMultilingual"] = false, ["QuickLaunchEnabled"] = true,
                ["SaveSiteAsTemplateEnabled"] = true, ["SyndicationEnabled"] = true, ["TreeViewEnabled"] = false,
                ["UIVersion"] = 15, ["UIVersionConfigurationEnabled"] = false, ["HasUniqueRoleAssignments"] = parent == null,
                ["SupportedUILanguageIds"] = new[] { language }, ["LocaleId"] = (uint)language, ["TimeZoneId"] = 2,
            };
            parent?.Webs.Add(web);
            return web;
        }

        /// <summary>The site users of a web: those of its site collection, kept at the root.</summary>
        public List<SpObject> UsersOf(SpWeb web) => SiteOf(web).Users;

        public List<SpGroup> GroupsOf(SpWeb web) => SiteOf(web).Groups;

        static SpWeb SiteOf(SpWeb web) => web.Parent == null ? web : SiteOf(web.Parent);

        public SpObject AddUser(SpWeb web, string loginName, string email, string title)
        {
            var user = UsersOf(web).FirstOrDefault(u => string.Equals((string)u["LoginName"], loginName, StringComparison.OrdinalIgnoreCase));
            if (user != null) return user;
            user = new SpObject
            {
                ["Id"] = _nextId++, ["LoginName"] = loginName, ["Email"] = email ?? "", ["Title"] = title ?? loginName,
                ["IsSiteAdmin"] = false, ["IsHiddenInUI"] = false, ["PrincipalType"] = "User"
            };
            UsersOf(web).Add(user);
            return user;
        }
    }
}
