// Stand-in for an Operations Manager management group and its OperationsManager PowerShell module, which
// monitor and command other machines and can't be had here. Register() puts the Get-SCOM* cmdlets pack 067
// calls on the engine of stubs/PowerShell; they answer from the records kept in memory here, matched on each
// parameter given (wildcards in text), after checking -ComputerName against the management server's name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace SystemCenter.Stub
{
    public sealed class OperationsManagerGroup
    {
        public const string Module = "OperationsManager";

        /// <summary>The kinds of record, each read by Get-SCOM{kind}.</summary>
        public static readonly string[] Kinds = { "Class", "ClassInstance", "ManagementPack", "Rule", "Monitor", "Task", "TaskResult", "Alert" };

        private static readonly HashSet<string> Connection = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "ComputerName", "Credential" };

        private readonly Dictionary<string, List<PSObject>> records = Kinds.ToDictionary(k => k, k => new List<PSObject>(), StringComparer.OrdinalIgnoreCase);

        public OperationsManagerGroup(string managementServer, string managementGroup)
        {
            ManagementServer = managementServer;
            ManagementGroup = managementGroup;
            ManagementGroupId = Guid.NewGuid().ToString();
        }

        public string ManagementServer { get; }
        public string ManagementGroup { get; }
        public string ManagementGroupId { get; }

        /// <summary>Adds a record of a kind with its properties, an Id and the management group.</summary>
        public PSObject Add(string kind, params object[] pairs)
        {
            var record = Records.New(pairs);
            if (record.Get("Id") == null) record.Set("Id", Guid.NewGuid().ToString());
            record.Set("ManagementGroup", ManagementGroup);
            record.Set("ManagementGroupId", ManagementGroupId);
            records[kind].Add(record);
            return record;
        }

        public void Register()
        {
            foreach (var kind in Kinds)
                CommandRegistry.Register("Get-SCOM" + kind, p => Get(kind, p), Module);
        }

        private IEnumerable<object> Get(string kind, IDictionary<string, object> p)
        {
            var server = p.Value("ComputerName");
            if (server != null && !string.Equals(server, ManagementServer, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException($"The Data Access service on computer '{server}' could not be reached.");
            IEnumerable<PSObject> found = records[kind];
            foreach (var name in p.Keys.Where(k => !Connection.Contains(k)))
                found = found.Where(p, name, name);
            return found.ToList();
        }
    }
}
