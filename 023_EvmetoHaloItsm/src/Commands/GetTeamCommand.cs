/*
 * Retrieves teams through the domain mapper, either by looking up each TeamId with GetTeam or by
 * listing teams filtered by search text, department and activity. ProcessRecord picks the path
 * from the bound parameter set and writes the sequence one team per record.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmTeam", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(Team))]
    public sealed class GetTeamCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? DepartmentId { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter IncludeInactive { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "ID", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int[] TeamId { get; set; }

        /// <summary>
        /// ValidateNotNullOrEmpty rejects an empty search string at binding.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.ValidateNotNullOrEmpty]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string Search { get; set; }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            IEnumerable<Team> teams;

            // In the ID set, GetTeam calls are deferred until WriteObject enumerates the sequence.
            if (ParameterSetName == "ID")
                teams = TeamId.Select(mapper.GetTeam);
            else
            {
                teams = mapper.ListTeams(request =>
                {
                    request.Search = Search;
                    request.DepartmentId = DepartmentId;
                    // The IncludeInactive switch maps to the request's IncludeDisabled flag;
                    // DepartmentId stays null when it is not given.
                    request.IncludeDisabled = IncludeInactive;
                });
            }

            WriteObject(teams, true);
        }
    }
}
