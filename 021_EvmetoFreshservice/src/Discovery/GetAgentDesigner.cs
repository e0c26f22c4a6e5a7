/*
 * Designs the get-agent activity around a "Search By" choice that defaults to Email. The chosen
 * value decides which single lookup parameter, if any, follows the mandatory Connection. Every
 * agent field with CanGet set becomes a dynamic output. These option strings must match the case
 * labels in GetAgentFinalizer, which maps each one to its parameter set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Label = Evmeto.Freshservice.Domain.Names.Parameter;

namespace Evmeto.Freshservice.Discovery
{
    public class GetAgentDesigner : FreshserviceDesigner
    {
        /// <summary>
        /// Static, so the option lists are read once and shared by all designer instances.
        /// </summary>
        private static readonly List<string> SearchByOptions = Domain.Names.Discovery.SearchByOptionsAgent.List;
        private static readonly List<string> AgentStateOptions = Label.AgentStateOptions.List;

        /// <summary>
        /// Serves as both the default search and a case label, so changing it changes both.
        /// </summary>
        private const string AgentEmail = "Email";

        public GetAgentDesigner(IDesignContext context, IFreshservice service) 
            : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            // Search By is resolved first, because DesignParams branches on its value.
            string searchBy = DesignSearchBy();
            DesignParams(searchBy);
            DesignDynamicOutputs(GetAgentFields);
        }

        private void DesignParams(string searchBy)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            switch (searchBy)
            {
                case "State":
                    // The state picker defaults to the first state option; if that list were
                    // empty, the default would be null.
                    Context.AddParameter("State")
                           .WithOptions(AgentStateOptions)
                           .WithDefaultValue(AgentStateOptions.FirstOrDefault())
                           .WithDataType(typeof(string)).IsMandatory(true);
                    break;
                case AgentEmail:
                    Context.AddParameter("Email").WithDataType(typeof(string)).IsMandatory(true);
                    break;
                case "Phone":
                    Context.AddParameter("Phone").WithDataType(typeof(string)).IsMandatory(true);
                    break;
                case "Agent ID":
                    Context.AddParameter("AgentId").WithDataType(typeof(long)).IsMandatory(true);
                    break;
                // "All Agents" needs no lookup value, so only Connection is added.
                case "All Agents":
                    break;
                // Any value outside these five strings throws instead of producing an activity
                // with no lookup parameter.
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private string DesignSearchBy()
        {
            string result = Context.GetSelectionOrDefault("Search By", AgentEmail);
            Context.AddDiscovery("Search By").WithOptions(SearchByOptions).WithValue(result);
            return result;
        }

        /// <summary>
        /// Queries the service again on every read and keeps only the fields with CanGet set.
        /// </summary>
        private List<FieldInfo> GetAgentFields => Service.GetAgentFields().Where(f => f.CanGet).ToList();
    }
}
