// The project's generated WCF Data Services client for the Orchestrator OData web service
// (Orchestrator2012/Orchestrator.svc): the context with its entity sets and the entity classes the
// pack's mappers and data classes read. Event, RunbookDiagram and Statistic stand in their own files.
using System;
using System.Data.Services.Client;
using System.Data.Services.Common;

namespace Evmeto.IntegrationPack.RunbookManagement.SCOService
{
    public partial class OrchestratorContext : DataServiceContext
    {
        /// <summary>
        /// Only the short CLR type name goes into the wire name. Each entity class must therefore
        /// carry the server's entity type name exactly.
        /// </summary>
        public OrchestratorContext(Uri serviceRoot) : base(serviceRoot)
        {
            // Entity type names on the wire are Microsoft.SystemCenter.Orchestrator.WebService.X.
            ResolveName = type => "Microsoft.SystemCenter.Orchestrator.WebService." + type.Name;
            // Everything up to the last dot is dropped and the rest is looked up in Job's
            // namespace here. For example,
            // "Microsoft.SystemCenter.Orchestrator.WebService.Runbook" resolves to
            // SCOService.Runbook. A name with no dot is used whole.
            ResolveType = name => GetType().Assembly.GetType(typeof(Job).Namespace + "." + name.Substring(name.LastIndexOf('.') + 1));
        }

        /// <summary>
        /// Each access builds a new query. The set name must match the service's entity set
        /// exactly.
        /// </summary>
        public DataServiceQuery<Event> Events => CreateQuery<Event>("Events");
        public DataServiceQuery<Folder> Folders => CreateQuery<Folder>("Folders");
        public DataServiceQuery<Job> Jobs => CreateQuery<Job>("Jobs");
        public DataServiceQuery<Runbook> Runbooks => CreateQuery<Runbook>("Runbooks");
        public DataServiceQuery<RunbookInstance> RunbookInstances => CreateQuery<RunbookInstance>("RunbookInstances");
        public DataServiceQuery<RunbookInstanceParameter> RunbookInstanceParameters => CreateQuery<RunbookInstanceParameter>("RunbookInstanceParameters");
        public DataServiceQuery<RunbookParameter> RunbookParameters => CreateQuery<RunbookParameter>("RunbookParameters");
        public DataServiceQuery<RunbookServer> RunbookServers => CreateQuery<RunbookServer>("RunbookServers");

        /// <summary>
        /// AddObject only tracks the job as added, and nothing reaches the service until
        /// SaveChanges.
        /// </summary>
        public void AddToJobs(Job job) => AddObject("Jobs", job);
    }

    [DataServiceKey("Id")]
    public partial class Folder
    {
        /// <summary>
        /// DataServiceKey names Id as the key used in entity URIs and identity tracking. Renaming
        /// Id needs the attribute changed with it.
        /// </summary>
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModifiedTime { get; set; }
    }

    [DataServiceKey("Id")]
    public partial class Job
    {
        public Guid Id { get; set; }
        public Guid RunbookId { get; set; }
        public string Parameters { get; set; }
        public string RunbookServers { get; set; }
        public Guid? RunbookServerId { get; set; }
        public string Status { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModifiedTime { get; set; }
    }

    [DataServiceKey("Id")]
    public partial class Runbook
    {
        public Guid Id { get; set; }
        public Guid FolderId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
        public bool IsMonitor { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModifiedTime { get; set; }
        /// <summary>
        /// This navigation property stays null unless the query expands or loads it.
        /// </summary>
        public Folder Folder { get; set; }
    }

    [DataServiceKey("Id")]
    public partial class RunbookInstance
    {
        public Guid Id { get; set; }
        public Guid RunbookId { get; set; }
        public Guid JobId { get; set; }
        public Guid RunbookServerId { get; set; }
        public string Status { get; set; }
        public DateTime CreationTime { get; set; }
    }

    [DataServiceKey("Id")]
    public partial class RunbookInstanceParameter
    {
        public Guid Id { get; set; }
        public Guid RunbookInstanceId { get; set; }
        public Guid RunbookParameterId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Direction { get; set; }
        public int? GroupId { get; set; }
    }

    [DataServiceKey("Id")]
    public partial class RunbookParameter
    {
        public Guid Id { get; set; }
        public Guid RunbookId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Direction { get; set; }
    }

    [DataServiceKey("Id")]
    public partial class RunbookServer
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
