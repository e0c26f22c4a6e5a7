// Stand-in for a XenDesktop Delivery Controller reached through the Citrix Broker snap-in: the Broker cmdlets
// that pack 062 calls, registered on the PowerShell engine stand-in, over catalogs, desktop groups, machines,
// sessions, hypervisor connections, users and access/entitlement policy rules kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace XenDesktop.Stub
{
    public class Broker
    {
        public const string SnapIn = "Citrix.Broker.Admin.V2";
        private static readonly string[] Kinds = { "Catalog", "DesktopGroup", "Machine", "Session", "HypervisorConnection", "User", "AccessPolicyRule", "EntitlementPolicyRule" };
        private static readonly HashSet<string> Common = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "AdminAddress", "MaxRecordCount", "Filter", "ReturnTotalRecordCount", "Skip", "SortBy", "Force" };

        public Dictionary<string, List<Dictionary<string, object>>> Records { get; } = Kinds.ToDictionary(k => k, k => new List<Dictionary<string, object>>(), StringComparer.OrdinalIgnoreCase);
        public List<string> PowerActions { get; } = new List<string>();
        private int _nextUid = 1000;

        /// <summary>Records by kind (Catalog, DesktopGroup, Machine, ...), each a property bag; "Uid" is given to any without one.</summary>
        public Broker(IDictionary<string, object> seed = null)
        {
            foreach (var kind in seed ?? new Dictionary<string, object>())
                foreach (IDictionary<string, object> record in (IEnumerable)kind.Value)
                    Add(kind.Key, new Dictionary<string, object>(record, StringComparer.OrdinalIgnoreCase));
        }

        public Dictionary<string, object> Add(string kind, Dictionary<string, object> record)
        {
            if (!record.ContainsKey("Uid"))
                record["Uid"] = _nextUid++;
            Records[kind].Add(record);
            return record;
        }

        /// <summary>Registers every cmdlet on the engine, under the Broker snap-in.</summary>
        public void Register()
        {
            foreach (var kind in Kinds)
                CommandRegistry.Register("Get-Broker" + kind, p => Get(kind, p), SnapIn);
            CommandRegistry.Register("New-BrokerMachine", NewMachine, SnapIn);
            CommandRegistry.Register("Add-BrokerMachine", p => Update(Machine(p), ("DesktopGroupUid", Uid(p["DesktopGroup"])), ("DesktopGroupName", Find("DesktopGroup", Uid(p["DesktopGroup"]))["Name"])), SnapIn);
            CommandRegistry.Register("Remove-BrokerMachine", RemoveMachine, SnapIn);
            CommandRegistry.Register("Set-BrokerMachine", p => Update(Machine(p), ("InMaintenanceMode", Convert.ToBoolean(p["InMaintenanceMode"]))), SnapIn);
            CommandRegistry.Register("New-BrokerHostingPowerAction", PowerAction, SnapIn);
            // The session record is removed at once, while the real cmdlet asks the controller to
            // end the session, which finishes later.
            CommandRegistry.Register("Stop-BrokerSession", p => { Records["Session"].Remove(Find("Session", Uid(p["InputObject"]))); return None; }, SnapIn);
            CommandRegistry.Register("Add-BrokerUser", p => ChangeUsers(Target(p), "AssociatedUserNames", Text(p["Name"]), true), SnapIn);
            CommandRegistry.Register("Remove-BrokerUser", p => ChangeUsers(Target(p), "AssociatedUserNames", Text(p["Name"]), false), SnapIn);
            CommandRegistry.Register("Set-BrokerAccessPolicyRule", p => SetRule(One("AccessPolicyRule", "Name", p["Name"]), p), SnapIn);
            CommandRegistry.Register("Set-BrokerEntitlementPolicyRule", p => SetRule(Find("EntitlementPolicyRule", Uid(p["InputObject"])), p), SnapIn);
            // Any -Name argument is ignored: the rule is named after its desktop group plus "_1"
            // (group "Sales" gives "Sales_1"), unlike the real cmdlet, which takes the rule's name
            // as a parameter.
            CommandRegistry.Register("New-BrokerEntitlementPolicyRule", p => new object[] { Bag(Add("EntitlementPolicyRule", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) {
                ["Name"] = Find("DesktopGroup", Uid(p["DesktopGroupUid"]))["Name"] + "_1", ["DesktopGroupUid"] = Uid(p["DesktopGroupUid"]), ["IncludedUsers"] = new[] { Text(p["IncludeUsers"]) } })) }, SnapIn);
        }

        private static readonly object[] None = new object[0];

        /// <summary>Get-Broker*: each named parameter selects by equality (wildcards allowed), then -Filter, -Skip and -MaxRecordCount (250 by default).</summary>
        private IEnumerable<object> Get(string kind, IDictionary<string, object> p)
        {
            var found = Records[kind].Where(r => p.Where(x => !Common.Contains(x.Key)).All(x => Matches(r, x.Key, x.Value))).ToList();
            if (found.Count == 0 && p.ContainsKey("Uid"))
                throw new ArgumentException("Object does not exist");
            if (p.TryGetValue("Filter", out var filter) && filter != null)
                found = found.Where(r => Filter(r, Text(filter))).ToList();
            var total = found.Count;
            var max = p.TryGetValue("MaxRecordCount", out var m) && m != null ? Convert.ToInt32(m) : 250;
            var skip = p.TryGetValue("Skip", out var s) && s != null ? Convert.ToInt32(s) : 0;
            var page = found.Skip(skip).Take(max).Select(r => (object)Bag(r)).ToList();
            if (p.TryGetValue("ReturnTotalRecordCount", out var count) && count != null && Convert.ToBoolean(count))
                page.Add(new ErrorRecord(new InvalidOperationException($"Returned {page.Count} of {total} items"), "PartialData", ErrorCategory.OperationStopped, null));
            return page;
        }

        private IEnumerable<object> NewMachine(IDictionary<string, object> p)
        {
            var catalog = Find("Catalog", Uid(p["CatalogUid"]));
            if (Records["Machine"].Any(r => Same(r["MachineName"], p["MachineName"])))
                throw new InvalidOperationException("Machine already exists");
            return new object[] { Bag(Add("Machine", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) {
                ["MachineName"] = Text(p["MachineName"]), ["HostedMachineId"] = p.TryGetValue("HostedMachineId", out var id) ? id : null,
                ["CatalogUid"] = catalog["Uid"], ["CatalogName"] = catalog["Name"], ["PowerState"] = "Off", ["InMaintenanceMode"] = false,
                ["HypervisorConnectionUid"] = p.TryGetValue("HypervisorConnectionUid", out var h) ? h : null, ["AssociatedUserNames"] = new string[0] })) };
        }

        /// <summary>With -DesktopGroup the machine leaves the group; without, it leaves the site.</summary>
        private IEnumerable<object> RemoveMachine(IDictionary<string, object> p)
        {
            var machine = Machine(p);
            if (p.TryGetValue("DesktopGroup", out var group) && group != null)
            {
                if (!Same(machine.TryGetValue("DesktopGroupUid", out var g) ? g : null, Uid(group)))
                    throw new InvalidOperationException("The machine is not in the desktop group");
                return Update(machine, ("DesktopGroupUid", null), ("DesktopGroupName", null));
            }
            if (machine.TryGetValue("DesktopGroupUid", out var member) && member != null)
                throw new InvalidOperationException("The machine is in a desktop group; remove it from the group first");
            Records["Machine"].Remove(machine);
            return None;
        }

        private IEnumerable<object> PowerAction(IDictionary<string, object> p)
        {
            var machine = Machine(p);
            var action = Text(p["Action"]);
            var state = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["TurnOn"] = "On", ["TurnOff"] = "Off", ["Shutdown"] = "Off", ["Restart"] = "On", ["Reset"] = "On", ["Suspend"] = "Suspended", ["Resume"] = "On" };
            if (!state.ContainsKey(action))
                throw new ArgumentException($"Cannot validate argument on parameter 'Action': {action}");
            PowerActions.Add(machine["MachineName"] + ":" + action);
            // The machine's PowerState changes at once here, while the real cmdlet only queues the
            // action and the state follows when the hypervisor carries it out.
            machine["PowerState"] = state[action];
            return new object[] { Bag(new Dictionary<string, object> { ["MachineName"] = machine["MachineName"], ["Action"] = action, ["State"] = "Pending" }) };
        }

        private Dictionary<string, object> Target(IDictionary<string, object> p) =>
            p.TryGetValue("Machine", out var m) && m != null ? One("Machine", "MachineName", m) : One("Machine", "MachineName", p["PrivateDesktop"]);

        private IEnumerable<object> ChangeUsers(Dictionary<string, object> record, string key, string user, bool add)
        {
            var users = (record.TryGetValue(key, out var list) && list != null ? ((IEnumerable)list).Cast<object>().Select(Text) : Enumerable.Empty<string>()).ToList();
            if (!add && !users.Remove(users.FirstOrDefault(u => Same(u, user)) ?? user))
                throw new InvalidOperationException($"User {user} is not assigned");
            if (add && !users.Any(u => Same(u, user)))
                users.Add(user);
            record[key] = users.ToArray();
            return None;
        }

        private IEnumerable<object> SetRule(Dictionary<string, object> rule, IDictionary<string, object> p)
        {
            if (p.TryGetValue("AddIncludedUsers", out var add))
                ChangeUsers(rule, "IncludedUsers", Text(add), true);
            if (p.TryGetValue("RemoveIncludedUsers", out var remove))
                ChangeUsers(rule, "IncludedUsers", Text(remove), false);
            return None;
        }

        private IEnumerable<object> Update(Dictionary<string, object> record, params (string, object)[] values)
        {
            foreach (var (key, value) in values)
                record[key] = value;
            return None;
        }

        private Dictionary<string, object> Machine(IDictionary<string, object> p) => One("Machine", "MachineName", p["MachineName"]);

        private Dictionary<string, object> Find(string kind, object uid) => One(kind, "Uid", uid);

        private Dictionary<string, object> One(string kind, string key, object value) =>
            Records[kind].FirstOrDefault(r => Same(r.TryGetValue(key, out var v) ? v : null, value)) ?? throw new ArgumentException("Object does not exist");

        private static object Uid(object value) => value is PSObject o ? o.Properties["Uid"].Value : value;

        private static string Text(object value) => Convert.ToString(value is PSObject o ? o.BaseObject ?? o : value, CultureInfo.InvariantCulture);

        private static bool Same(object a, object b) => string.Equals(Text(a), Text(b), StringComparison.OrdinalIgnoreCase);

        private static PSObject Bag(Dictionary<string, object> record)
        {
            var result = new PSObject();
            foreach (var pair in record)
                result.Properties.Add(new PSNoteProperty(pair.Key, pair.Value));
            return result;
        }

        private static bool Matches(Dictionary<string, object> record, string key, object value)
        {
            record.TryGetValue(key, out var actual);
            if (actual is IEnumerable many && !(actual is string))
                return many.Cast<object>().Any(a => Compare(a, "-like", value));
            return Compare(actual, value is string ? "-like" : "-eq", value);
        }

        private static readonly Regex Clause = new Regex(@"\((\w+) (-\w+) (""(?:[^""`]|`.)*""|\S+)\)");

        /// <summary>-Filter: clauses "(Property -op value)" joined by -and, as the pack writes them.</summary>
        private static bool Filter(Dictionary<string, object> record, string filter)
        {
            var clauses = Clause.Matches(filter).Cast<Match>().ToList();
            if (clauses.Count == 0 && filter.Trim('{', '}', ' ').Length > 0)
                throw new ArgumentException($"Invalid filter: {filter}");
            return clauses.All(c =>
            {
                record.TryGetValue(c.Groups[1].Value, out var actual);
                var op = c.Groups[2].Value.ToLowerInvariant();
                var literal = Literal(c.Groups[3].Value);
                if (op == "-contains" || op == "-notcontains")
                {
                    var items = actual is IEnumerable many && !(actual is string) ? many.Cast<object>() : new[] { actual };
                    return items.Any(i => Compare(i, "-eq", literal)) == (op == "-contains");
                }
                return Compare(actual, op, literal);
            });
        }

        private static object Literal(string text)
        {
            if (text.StartsWith("\""))
                return Regex.Replace(text.Substring(1, text.Length - 2), "`(.)", "$1");
            if (text.Equals("$null", StringComparison.OrdinalIgnoreCase))
                return null;
            if (text.Equals("$true", StringComparison.OrdinalIgnoreCase) || text.Equals("$false", StringComparison.OrdinalIgnoreCase))
                return text.Equals("$true", StringComparison.OrdinalIgnoreCase);
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static bool Compare(object actual, string op, object literal)
        {
            if (op == "-like" || op == "-notlike")
            {
                var pattern = "^" + Regex.Escape(Text(literal)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                return Regex.IsMatch(Text(actual), pattern, RegexOptions.IgnoreCase) == (op == "-like");
            }
            int order;
            if (actual == null || literal == null)
                order = actual == literal ? 0 : actual == null ? -1 : 1;
            else if (literal is double number && double.TryParse(Text(actual), NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
                order = value.CompareTo(number);
            else if (actual is DateTime date && DateTime.TryParse(Text(literal), CultureInfo.InvariantCulture, DateTimeStyles.None, out var other))
                order = date.CompareTo(other);
            else
                order = string.Compare(Text(actual), Text(literal), StringComparison.OrdinalIgnoreCase);
            switch (op)
            {
                case "-eq": return order == 0;
                case "-ne": return order != 0;
                case "-lt": return order < 0;
                case "-le": return order <= 0;
                case "-gt": return order > 0;
                case "-ge": return order >= 0;
                default: throw new ArgumentException($"Unsupported operator {op}");
            }
        }
    }
}
