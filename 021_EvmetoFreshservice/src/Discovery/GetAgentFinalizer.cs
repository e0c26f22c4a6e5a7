/*
 * Maps the get-agent activity onto a parameter set chosen by the stored "Search By" value. Each
 * search option has its own set (ByState, ByEmail, ByPhone, ById) carrying Connection plus one
 * lookup parameter. "All Agents" uses "Default" with Connection alone. The option strings and
 * parameter names must stay in step with GetAgentDesigner, which adds the same parameters for the
 * same selections.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetAgentFinalizer : FreshserviceFinalizer
    {
        public GetAgentFinalizer(IFinalizeContext context, IFreshservice service) 
            : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            // This value is matched against the same strings that the designer offers under
            // "Search By".
            string searchBy = GetPropertyValue("Search By");

            switch (searchBy)
            {
                case "State":
                    Context.UseParameterSet("ByState")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("State")
                           .ToParameter("State");
                    break;
                case "Email":
                    Context.UseParameterSet("ByEmail")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("Email")
                           .ToParameter("Email");
                    break;
                case "Phone":
                    Context.UseParameterSet("ByPhone")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("Phone")
                           .ToParameter("Phone");
                    break;
                case "Agent ID":
                    // The "Agent ID" choice maps the AgentId parameter into the set named "ById",
                    // not a set named after the option.
                    Context.UseParameterSet("ById")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("AgentId")
                           .ToParameter("AgentId");
                    break;
                case "All Agents":
                    Context.UseParameterSet("Default")
                           .SetParameter("Connection")
                           .ToParameter("Connection");
                    break;
                // An unmatched value throws, so any new search option needs a case here as well as
                // in the designer.
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }
    }
}
