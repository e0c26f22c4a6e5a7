// Stand-in for a Configuration Manager site and its ConfigurationManager PowerShell module, which command the
// site's clients and distribution points and can't be had here. Register() puts the cmdlets pack 067 calls on
// the engine of stubs/PowerShell; they keep the site's software updates, update groups, devices, collections,
// packages, programs and distributions in memory. No client or distribution point is contacted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;

namespace SystemCenter.Stub
{
    public sealed class ConfigurationManagerSite
    {
        public const string Module = "ConfigurationManager";

        private readonly List<PSObject> updates = new List<PSObject>();
        private readonly List<PSObject> groups = new List<PSObject>();
        private readonly List<PSObject> devices = new List<PSObject>();
        private readonly List<PSObject> packages = new List<PSObject>();
        private readonly Dictionary<string, string> collections = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private uint nextId = 16777217;
        private int nextPackage = 1;

        public ConfigurationManagerSite(string siteCode)
        {
            SiteCode = siteCode;
            collections["All Systems"] = "SMS00001";
        }

        public string SiteCode { get; }
        public IList<PSObject> Packages => packages;
        public IList<PSObject> Devices => devices;
        public IList<PSObject> Groups => groups;

        /// <summary>An update the site has synchronized from its update point.</summary>
        public PSObject AddSoftwareUpdate(string articleId, string title)
        {
            var update = Records.New("CI_ID", nextId++, "CI_UniqueID", Guid.NewGuid().ToString(), "ArticleID", articleId,
                "LocalizedDisplayName", title, "IsDeployed", false, "IsExpired", false, "IsSuperseded", false);
            updates.Add(update);
            return update;
        }

        public void AddCollection(string name, string id) => collections[name] = id;

        public void Register()
        {
            Register("New-CMSoftwareUpdateGroup", NewUpdateGroup);
            Register("Get-CMSoftwareUpdateGroup", p => FindGroups(p));
            Register("Set-CMSoftwareUpdateGroup", SetUpdateGroup);
            Register("Add-CMSoftwareUpdateToGroup", AddToGroup);
            Register("Lock-CMObject", p => SetLock(p, 1));
            Register("Unlock-CMObject", p => SetLock(p, 0));
            Register("Get-CMObjectLockDetails", p => new[] { Records.New("LockState", Target(p).Get("LockState") ?? 0) });
            Register("Get-CMSoftwareUpdate", GetUpdates);
            Register("Import-CMComputerInformation", ImportComputer);
            Register("Get-CMDevice", GetDevices);
            Register("Remove-CMDevice", RemoveDevice);
            Register("New-CMPackage", NewPackage);
            Register("Get-CMPackage", p => FindPackages(p));
            Register("Set-CMPackage", SetPackage);
            Register("New-CMProgram", NewProgram);
            Register("Start-CMContentDistribution", Distribute);
        }

        private static void Register(string name, Func<IDictionary<string, object>, IEnumerable<object>> handler) =>
            CommandRegistry.Register(name, handler, Module);

        private IEnumerable<object> NewUpdateGroup(IDictionary<string, object> p)
        {
            var name = Required(p, "Name");
            if (groups.Any(g => Records.Like(g.Get("LocalizedDisplayName"), name)))
                throw new ArgumentException($"A software update group named '{name}' already exists.");
            var members = new List<uint>();
            var output = new List<object>();
            foreach (var id in p.Values("SoftwareUpdateId") ?? new string[0])
            {
                var update = updates.FirstOrDefault(u => Convert.ToString(u.Get("CI_ID"), CultureInfo.InvariantCulture) == id);
                if (update == null) output.Add(new WarningRecord($"The update {id} does not exist and was not added."));
                else members.Add((uint)update.Get("CI_ID"));
            }
            var group = Records.New("CI_ID", nextId++, "CI_UniqueID", "ScopeId_" + SiteCode + "/AuthList_" + Guid.NewGuid(),
                "LocalizedDisplayName", name, "LocalizedDescription", p.Value("Description"), "Updates", members, "LockState", 0);
            groups.Add(group);
            output.Add(group);
            return output;
        }

        private IEnumerable<PSObject> FindGroups(IDictionary<string, object> p) =>
            groups.Where(p, "Id", "CI_ID").Where(p, "Name", "LocalizedDisplayName").ToList();

        private IEnumerable<object> SetUpdateGroup(IDictionary<string, object> p)
        {
            foreach (var group in Single(FindGroups(p), "software update group"))
            {
                if (p.Value("NewName") != null) group.Set("LocalizedDisplayName", p.Value("NewName"));
                if (p.Value("Description") != null) group.Set("LocalizedDescription", p.Value("Description"));
                var members = (List<uint>)group.Get("Updates");
                if (p.Switch("ClearSoftwareUpdate")) members.Clear();
                bool Has(uint id, string flag) => Convert.ToBoolean(updates.FirstOrDefault(u => (uint)u.Get("CI_ID") == id)?.Get(flag));
                if (p.Switch("ClearExpiredSoftwareUpdate")) members.RemoveAll(id => Has(id, "IsExpired"));
                if (p.Switch("ClearSupersededSoftwareUpdate")) members.RemoveAll(id => Has(id, "IsSuperseded"));
            }
            return null;
        }

        private IEnumerable<object> AddToGroup(IDictionary<string, object> p)
        {
            var group = Single(groups.Where(g => p.Values("SoftwareUpdateGroupId").Contains(Convert.ToString(g.Get("CI_ID"), CultureInfo.InvariantCulture))), "software update group").Single();
            foreach (var id in p.Values("SoftwareUpdateId"))
            {
                var update = updates.FirstOrDefault(u => Convert.ToString(u.Get("CI_ID"), CultureInfo.InvariantCulture) == id)
                             ?? throw new ArgumentException($"No software update with ID {id} was found.");
                var members = (List<uint>)group.Get("Updates");
                if (!members.Contains((uint)update.Get("CI_ID"))) members.Add((uint)update.Get("CI_ID"));
            }
            return null;
        }

        private PSObject Target(IDictionary<string, object> p) =>
            (p.TryGetValue("InputObject", out var o) || p.TryGetValue("0", out o)) && PSObject.AsPSObject(o) is PSObject target && target.BaseObject != null
                ? target : throw new ArgumentException("Cannot validate argument on parameter 'InputObject'. The argument is null.");

        /// <summary>LockState 1 (assigned) or 0 (unassigned); a lock already assigned is held by another session.</summary>
        private IEnumerable<object> SetLock(IDictionary<string, object> p, int state)
        {
            var target = Target(p);
            if (state == 1 && Equals(target.Get("LockState"), 1))
                throw new InvalidOperationException($"The object {target.Get("CI_ID")} is locked by another session.");
            target.Set("LockState", state);
            return null;
        }

        private IEnumerable<object> GetUpdates(IDictionary<string, object> p)
        {
            IEnumerable<PSObject> found = updates.Where(p, "Id", "CI_ID").Where(p, "Name", "LocalizedDisplayName");
            var inGroups = p.Values("UpdateGroupId") != null || p.Values("UpdateGroupName") != null
                ? groups.Where(p, "UpdateGroupId", "CI_ID").Where(p, "UpdateGroupName", "LocalizedDisplayName").SelectMany(g => (List<uint>)g.Get("Updates")).ToList()
                : null;
            return found.Where(u => inGroups == null || inGroups.Contains((uint)u.Get("CI_ID"))).ToList();
        }

        private IEnumerable<object> ImportComputer(IDictionary<string, object> p)
        {
            var name = Required(p, "ComputerName");
            var mac = Required(p, "MacAddress");
            var collection = p.Value("CollectionName") ?? "All Systems";
            if (!collections.TryGetValue(collection, out var collectionId))
                throw new InvalidOperationException($"No collection named '{collection}' was found.");
            var device = devices.FirstOrDefault(d => Records.Like(d.Get("Name"), name));
            if (device != null && !p.Switch("MergeIfExist"))
                throw new ArgumentException($"A device named '{name}' already exists.");
            if (device == null)
            {
                device = Records.New("ResourceID", nextId++, "Name", name, "SiteCode", SiteCode, "SMSID", "GUID:" + Guid.NewGuid(),
                    "IsClient", false, "Collections", new List<string> { "SMS00001" });
                devices.Add(device);
            }
            device.Set("MACAddress", mac);
            device.Set("SMBIOSGUID", p.Value("SmBiosGuid"));
            device.Set("UserName", p.Values("UserName")?.FirstOrDefault());
            var member = (List<string>)device.Get("Collections");
            if (!member.Contains(collectionId)) member.Add(collectionId);
            return null;
        }

        private IEnumerable<PSObject> FindDevices(IDictionary<string, object> p)
        {
            var ids = new List<string>(p.Values("CollectionId") ?? new string[0]);
            foreach (var name in p.Values("CollectionName") ?? new string[0])
                ids.Add(collections.TryGetValue(name, out var id) ? id : throw new InvalidOperationException($"No collection named '{name}' was found."));
            return devices.Where(p, "Id", "ResourceID").Where(p, "ResourceID", "ResourceID").Where(p, "Name", "Name")
                .Where(d => ids.Count == 0 || ids.Any(((List<string>)d.Get("Collections")).Contains)).ToList();
        }

        private IEnumerable<object> RemoveDevice(IDictionary<string, object> p)
        {
            if (p.Value("Id") == null && p.Value("ResourceID") == null && p.Value("Name") == null)
                throw new ParameterBindingException("Parameter set cannot be resolved using the specified named parameters.");
            foreach (var d in Single(FindDevices(p), "device")) devices.Remove(d);
            return null;
        }

        private IEnumerable<object> GetDevices(IDictionary<string, object> p)
        {
            // Threat filters always give no devices in this stub, whereas the real cmdlet returns
            // the devices on which the site recorded that threat.
            if (p.Values("ThreatId") != null || p.Values("ThreatName") != null)
                return new object[0];   // no client reports a threat here
            return FindDevices(p);
        }

        private IEnumerable<object> NewPackage(IDictionary<string, object> p)
        {
            var name = Required(p, "Name");
            var package = Records.New("PackageID", SiteCode + (nextPackage++).ToString("X5", CultureInfo.InvariantCulture), "Name", name,
                "PackageType", 0u, "Description", p.Value("Description"), "Language", p.Value("Language"), "Manufacturer", p.Value("Manufacturer"),
                "PkgSourcePath", p.Value("Path"), "Version", p.Value("Version"), "SourceSite", SiteCode, "Priority", 2u,
                "Programs", new List<PSObject>(), "DistributedTo", new List<string>());
            packages.Add(package);
            return new[] { package };
        }

        private IEnumerable<PSObject> FindPackages(IDictionary<string, object> p) =>
            packages.Where(p, "Id", "PackageID").Where(p, "Name", "Name").ToList();

        private IEnumerable<object> SetPackage(IDictionary<string, object> p)
        {
            var found = p.Value("Id") != null ? packages.Where(p, "Id", "PackageID") : packages.Where(p, "Name", "Name");
            foreach (var package in Single(found.ToList(), "package"))
            {
                foreach (var pair in new[] { ("NewName", "Name"), ("Description", "Description"), ("Language", "Language"), ("Manufacturer", "Manufacturer"),
                             ("Path", "PkgSourcePath"), ("Version", "Version"), ("MifFileName", "MIFFilename"), ("MifName", "MIFName"),
                             ("MifPublisher", "MIFPublisher"), ("MifVersion", "MIFVersion"), ("CustomPackageShareName", "ShareName") })
                    if (p.ContainsKey(pair.Item1)) package.Set(pair.Item2, p[pair.Item1]);
                if (p.ContainsKey("Priority"))
                    package.Set("Priority", (uint)Array.IndexOf(new[] { "high", "medium", "low" }, p.Value("Priority").ToLowerInvariant()) + 1);
            }
            return null;
        }

        private IEnumerable<object> NewProgram(IDictionary<string, object> p)
        {
            var package = Single(packages.Where(x => Records.Like(x.Get("PackageID"), Required(p, "PackageId"))).ToList(), "package").Single();
            var name = p.Value("StandardProgramName") ?? p.Value("DeviceProgramName")
                       ?? throw new ParameterBindingException("Parameter set cannot be resolved using the specified named parameters.");
            var programs = (List<PSObject>)package.Get("Programs");
            if (programs.Any(x => Records.Like(x.Get("ProgramName"), name)))
                throw new ArgumentException($"A program named '{name}' already exists in package {package.Get("PackageID")}.");
            var program = Records.New("ProgramName", name, "PackageID", package.Get("PackageID"), "PackageName", package.Get("Name"),
                "CommandLine", p.Value("CommandLine"), "RunType", p.Value("RunType"), "RunMode", p.Value("RunMode"));
            programs.Add(program);
            return new[] { program };
        }

        private IEnumerable<object> Distribute(IDictionary<string, object> p)
        {
            var targets = (p.Values("DistributionPointName") ?? new string[0]).Concat(p.Values("DistributionPointGroupName") ?? new string[0])
                .Concat(p.Values("CollectionName") ?? new string[0]).ToList();
            if (targets.Count == 0)
                throw new ArgumentException("Specify a distribution point, a distribution point group or a collection.");
            // Only packages are kept, so a call naming no PackageId or PackageName ends in the
            // not-found error from Single, while the real cmdlet also distributes applications,
            // boot images and other content types.
            var found = packages.Where(p, "PackageId", "PackageID").Where(p, "PackageName", "Name").ToList();
            if (p.Values("PackageId") == null && p.Values("PackageName") == null)
                found.Clear();   // other content types are not kept here
            foreach (var package in Single(found, "content"))
                ((List<string>)package.Get("DistributedTo")).AddRange(targets);
            return null;
        }

        private static List<PSObject> Single(IEnumerable<PSObject> found, string kind)
        {
            var list = found.ToList();
            if (list.Count == 0) throw new InvalidOperationException($"No {kind} matching the given criteria was found.");
            return list;
        }

        private static string Required(IDictionary<string, object> p, string name) =>
            p.Value(name) ?? throw new ParameterBindingException($"Cannot process command because of one or more missing mandatory parameters: {name}.");
    }
}
