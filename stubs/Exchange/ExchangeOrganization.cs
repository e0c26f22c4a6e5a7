// Stand-in for an Exchange Online organization and its remote PowerShell cmdlets, which can't be had
// here. Register() puts the mailbox, distribution group (with members) and transport rule cmdlets that
// pack 002 calls on the engine of stubs/PowerShell, keeping their records in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;
using SystemCenter.Stub;

namespace Exchange.Stub
{
    public sealed class ExchangeOrganization
    {
        /// <summary>Parameters that steer a cmdlet and are not stored on a record.</summary>
        static readonly HashSet<string> Steering = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "Identity", "Confirm", "BypassSecurityGroupManagerCheck", "ResultSize", "Anr", "Filter", "SortBy", "IgnoreNamingPolicy", "Member", "Members" };

        public ExchangeOrganization(string domain)
        {
            Domain = domain;
        }

        public string Domain { get; }
        public List<PSObject> Mailboxes { get; } = new List<PSObject>();
        public List<PSObject> Groups { get; } = new List<PSObject>();
        public List<PSObject> Rules { get; } = new List<PSObject>();

        public PSObject AddMailbox(string alias, string displayName) => Add(Mailboxes, Records.New(
            "Name", alias, "Alias", alias, "DisplayName", displayName, "PrimarySmtpAddress", alias + "@" + Domain,
            "RecipientType", "UserMailbox", "LitigationHoldEnabled", false, "LitigationHoldDate", null, "LitigationHoldDuration", "Unlimited"));

        static PSObject Add(List<PSObject> list, PSObject record)
        {
            record.Set("Identity", record.Get("Name"));
            record.Set("Guid", Guid.NewGuid());
            list.Add(record);
            return record;
        }

        public void Register()
        {
            CommandRegistry.Register("Get-Mailbox", p => Get(Mailboxes, p));
            CommandRegistry.Register("Set-Mailbox", p => Set(Mailboxes, p));
            CommandRegistry.Register("New-DistributionGroup", NewGroup);
            CommandRegistry.Register("Set-DistributionGroup", p => Set(Groups, p));
            CommandRegistry.Register("Get-DistributionGroup", p => Get(Groups, p));
            CommandRegistry.Register("Remove-DistributionGroup", p => Remove(Groups, p));
            CommandRegistry.Register("Get-DistributionGroupMember", p => Members(Find(Groups, p)).Select(Find).ToList());
            // Adding a recipient who is already a member does nothing in this stub. Exchange
            // reports instead that the recipient is already a member of the group.
            CommandRegistry.Register("Add-DistributionGroupMember", p => ChangeMembers(p, (m, v) => { if (!m.Contains(v)) m.Add(v); }));
            CommandRegistry.Register("Remove-DistributionGroupMember", p => ChangeMembers(p, (m, v) =>
            {
                if (!m.Remove(v)) throw new InvalidOperationException($"The recipient \"{v}\" isn't a member of the group.");
            }));
            CommandRegistry.Register("Update-DistributionGroupMember", p =>
            {
                var members = Members(Find(Groups, p));
                members.Clear();
                members.AddRange((p.Values("Members") ?? new string[0]).Select(m => Identity(Find(m))));
                return new object[0];
            });
            CommandRegistry.Register("New-TransportRule", p => new[] { New(Rules, p) });
            CommandRegistry.Register("Set-TransportRule", p => Set(Rules, p));
            CommandRegistry.Register("Get-TransportRule", p => Get(Rules, p));
            CommandRegistry.Register("Remove-TransportRule", p => Remove(Rules, p));
        }

        IEnumerable<object> NewGroup(IDictionary<string, object> p)
        {
            var group = New(Groups, p);
            if (group.Get("Alias") == null) group.Set("Alias", Regex.Replace((string)group.Get("Name"), @"\s", ""));
            if (group.Get("PrimarySmtpAddress") == null) group.Set("PrimarySmtpAddress", group.Get("Alias") + "@" + Domain);
            if (group.Get("DisplayName") == null) group.Set("DisplayName", group.Get("Name"));
            group.Set("RecipientType", "MailUniversalDistributionGroup");
            group.Set("Members", (p.Values("Members") ?? new string[0]).Select(m => Identity(Find(m))).ToList());
            return new[] { group };
        }

        PSObject New(List<PSObject> list, IDictionary<string, object> p)
        {
            var name = p.Value("Name") ?? throw new ParameterBindingException("Cannot bind argument to parameter 'Name' because it is null.");
            if (list.Any(r => Matches(r, name)))
                throw new InvalidOperationException($"The object '{name}' already exists.");
            var record = Records.New();
            Store(record, p);
            return Add(list, record);
        }

        static void Store(PSObject record, IDictionary<string, object> p)
        {
            // Every parameter not listed as steering is stored as a property here, even one the
            // cmdlet does not have. Exchange refuses a parameter that its cmdlet does not define.
            foreach (var kv in p.Where(kv => !Steering.Contains(kv.Key)))
                record.Set(kv.Key, kv.Value is SwitchParameter s ? s.IsPresent : kv.Value is IEnumerable && !(kv.Value is string) ? p.Values(kv.Key).ToList() : kv.Value);
        }

        static IEnumerable<object> Set(List<PSObject> list, IDictionary<string, object> p)
        {
            Store(Find(list, p), p);
            return new object[0];
        }

        static IEnumerable<object> Remove(List<PSObject> list, IDictionary<string, object> p)
        {
            list.Remove(Find(list, p));
            return new object[0];
        }

        static IEnumerable<object> Get(List<PSObject> list, IDictionary<string, object> p)
        {
            IEnumerable<PSObject> found = p.Value("Identity") is string id ? new[] { Find(list, id) } : list;
            if (p.Value("Anr") is string anr)
                found = found.Where(r => new[] { "Name", "Alias", "DisplayName", "PrimarySmtpAddress" }.Any(n => Records.Like(r.Get(n), anr + "*")));
            if (p.Value("Filter") is string filter)
                found = found.Where(r => Filter(r, filter));
            foreach (var name in p.Keys.Where(k => !Steering.Contains(k) && k.StartsWith("Include") == false))
                found = found.Where(p, name, name);
            // Without a numeric ResultSize, this stub returns every match. Exchange stops at 1000
            // results by default.
            if (int.TryParse(p.Value("ResultSize"), out var size))
                found = found.Take(size);
            return found.ToList();
        }

        /// <summary>An OPATH filter of comparisons joined by -and, e.g. Name -like 'Sales*' -and ManagedBy -eq 'ann'.</summary>
        static bool Filter(PSObject record, string filter) =>
            Regex.Split(filter.Trim().Trim('{', '}', ' '), @"\s+-and\s+", RegexOptions.IgnoreCase).All(clause =>
            {
                // Clauses are split only on -and. Exchange OPATH filters also take -or and -not,
                // which this stub does not read as joins.
                var m = Regex.Match(clause.Trim().Trim('(', ')'), @"^(\w+)\s+-(\w+)\s+['""]?(.*?)['""]?$");
                if (!m.Success) throw new ParameterBindingException($"Cannot bind parameter 'Filter' to the target. Invalid filter syntax: {clause}");
                var value = record.Get(m.Groups[1].Value);
                var values = value is IEnumerable list && !(value is string) ? list.Cast<object>().Select(Convert.ToString).ToList() : new List<string> { Convert.ToString(value) };
                var given = m.Groups[3].Value;
                var compare = values.Select(v => decimal.TryParse(v, out var a) && decimal.TryParse(given, out var b) ? a.CompareTo(b) : string.Compare(v, given, StringComparison.OrdinalIgnoreCase)).ToList();
                switch (m.Groups[2].Value.ToLowerInvariant())
                {
                    case "eq": return compare.Any(c => c == 0);
                    case "ne": return compare.All(c => c != 0);
                    case "like": return values.Any(v => Records.Like(v, given));
                    case "notlike": return !values.Any(v => Records.Like(v, given));
                    case "gt": return compare.Any(c => c > 0);
                    case "ge": return compare.Any(c => c >= 0);
                    case "lt": return compare.Any(c => c < 0);
                    case "le": return compare.Any(c => c <= 0);
                    default: throw new ParameterBindingException($"The operator -{m.Groups[2].Value} is not supported in a filter.");
                }
            });

        IEnumerable<object> ChangeMembers(IDictionary<string, object> p, Action<List<string>, string> change)
        {
            change(Members(Find(Groups, p)), Identity(Find(p.Value("Member"))));
            return new object[0];
        }

        static List<string> Members(PSObject group) => (List<string>)group.Get("Members");

        static string Identity(PSObject record) => (string)record.Get("Identity");

        static bool Matches(PSObject record, string id) =>
            new[] { "Identity", "Name", "Alias", "PrimarySmtpAddress", "DisplayName" }.Any(n => string.Equals(Convert.ToString(record.Get(n)), id, StringComparison.OrdinalIgnoreCase));

        static PSObject Find(List<PSObject> list, IDictionary<string, object> p) => Find(list, p.Value("Identity"));

        static PSObject Find(List<PSObject> list, string id) => list.FirstOrDefault(r => Matches(r, id))
            ?? throw new InvalidOperationException($"The operation couldn't be performed because object '{id}' couldn't be found.");

        /// <summary>A recipient: a mailbox or a group.</summary>
        PSObject Find(string id) => Find(Mailboxes.Concat(Groups).ToList(), id);
    }
}
