/*
 * Gets agents as PSObjects, choosing the query by parameter set: by ID, email, phone, mobile phone
 * or state, or all agents when no selector is given. Each path reads the agent field list, keeps
 * the fields marked CanGet, and uses it to shape every output object. The same property set
 * therefore appears whichever query was run.
 */
using Evmeto.Freshservice.Core.Data;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    /// <remarks>
    /// https://api.freshservice.com/#view_all_agents
    /// </remarks>
    [Cmdlet(VerbsCommon.Get, "FreshserviceAgent", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetAgentCommand : FreshserviceCommand
    {
        [Parameter(ParameterSetName = "ByState", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string State { get; set; }

        [Parameter(ParameterSetName = "ByEmail", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Email { get; set; }

        [Parameter(ParameterSetName = "ByPhone", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Phone { get; set; }

        [Parameter(ParameterSetName = "ByMobilePhone", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string MobilePhone { get; set; }

        /// <summary>
        /// IDs below 1 are rejected at binding. Piped IDs arrive one per ProcessRecord call, so
        /// each one gets its own license check and field lookup.
        /// </summary>
        [Parameter(ParameterSetName = "ById", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long[] AgentId { set; get; }

        protected override void ProcessFreshserviceRecord()
        {
            // DefaultParameterSetName is "Default", which no parameter declares, so a call with
            // only Connection reaches the default branch and lists all agents.
            switch (ParameterSetName)
            {
                case "ById":
                    GetAgent(AgentId);
                    break;

                case "ByEmail":
                    GetAgentsByEmail(Email);
                    break;

                case "ByPhone":
                    GetAgentsByPhone(Phone);
                    break;

                case "ByMobilePhone":
                    GetAgentsByMobilePhone(MobilePhone);
                    break;

                case "ByState":
                    GetAgents(State);
                    break;

                default:
                    GetAgents();
                    break;
            }
        }

        /// <summary>
        /// For @(5, 9) this makes two GetAgent calls after one field lookup and writes two objects
        /// in that order.
        /// </summary>
        private void GetAgent(long[] agentId)
        {
            var fields = GetAgentFields();

            foreach (var id in agentId)
            {
                var agent = Service.GetAgent(id);
                var agentPso = ToPsObject(agent, fields);
                WriteObject(agentPso);
            }
        }

        private void GetAgents()
        {
            var fields = GetAgentFields();
            var agents = Service.GetAgents();
            WriteObjects(fields, agents);
        }

        private void GetAgents(string state)
        {
            var fields = GetAgentFields();
            var agents = Service.GetAgents(state);
            WriteObjects(fields, agents);
        }

        private void GetAgentsByEmail(string email)
        {
            var fields = GetAgentFields();
            var agents = Service.GetAgentsByEmail(email);
            WriteObjects(fields, agents);
        }

        private void GetAgentsByPhone(string phone)
        {
            var fields = GetAgentFields();
            var agents = Service.GetAgentsByPhone(phone);
            WriteObjects(fields, agents);
        }

        private void GetAgentsByMobilePhone(string phone)
        {
            var fields = GetAgentFields();
            var agents = Service.GetAgentsByMobile(phone);
            WriteObjects(fields, agents);
        }

        /// <summary>
        /// Called once per query, so one field list serves every record that query writes; fields
        /// without CanGet never become properties.
        /// </summary>
        private System.Collections.Generic.List<FieldInfo> GetAgentFields()
        {
            var agentFieldInfos = Service.GetAgentFields().Where(f => f.CanGet).ToList();
            return agentFieldInfos;
        }
    }
}
