/*
 * Retrieves agents through the domain mapper, either by looking up each given agent ID or as a
 * list filtered by team, department, search text and activity. ProcessRecord hands the mapper to
 * ListAgents, which chooses the path from the bound parameter set, and then writes the resulting
 * sequence to the pipeline one agent per record.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmAgent", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(Agent))]
    public sealed class GetAgentCommand : HaloItsmCommandBase
    {
        /// <summary>
        /// Supplying this mandatory array selects the ID parameter set; each piped integer, or
        /// object with an AgentId property, runs ProcessRecord once.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "ID", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int[] AgentId { get; set; }

        [SmartParameter]
        [System.Management.Automation.ValidateNotNullOrEmpty]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string Search { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? DepartmentId { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter IncludeInactive { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? TeamId { get; set; }

        private IEnumerable<Agent> ListAgents(IDomainMapper mapper)
        {
            // Select is deferred, so GetAgent runs for each ID only as WriteObject enumerates; for
            // IDs 3 and 7, two lookups happen during output.
            if (ParameterSetName == "ID")
                return AgentId.Select(mapper.GetAgent);

            return mapper.ListAgents(request =>
            {
                request.TeamId = TeamId;
                request.Search = Search;
                request.DepartmentId = DepartmentId;
                // The IncludeInactive switch converts implicitly to bool and sets IncludeDisabled;
                // filters the caller leaves out stay null on the request.
                request.IncludeDisabled = IncludeInactive;
            });
        }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            var agents = ListAgents(mapper);
            WriteObject(agents, true);
        }
    }
}
