using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    /// <summary>
    /// Runs an entity-specific request chosen from a two-level list: entity type, then request.
    /// </summary>
    [Activity("Execute Request", ShowFilters = false)]
    public class ExecuteRequest : ActivityBase
    {
        /// <summary>
        /// Every entry here needs a key in Requests, or the lookup in Design throws.
        /// </summary>
        private static readonly IList<string> Entities = new List<string>()
        {
            "Case [incident]"
        };

        private static readonly IList<string> IncidentRequests = new List<string>()
        {
            "Cancel",
            "Check State Transition",
            "Get Total Time (minutes)",
            "Reactivate",
            "Resolve"
        };

        /// <summary>
        /// Maps each entity type to its request names; the factory must map each pair to a command.
        /// </summary>
        public static readonly IDictionary<string, IList<string>> Requests = new Dictionary<string, IList<string>>
        {
            { "Case [incident]", IncidentRequests }
        };

        protected override void Design(IDesignContext ctx)
        {
            // First design the entity type
            ctx.DesignInput("Entity Type")
                .AsString()
                .WithListBrowser(Entities)
                .WithDefaultValue("Case [incident]")
                .WithRedesign();

            // Get the selected entity type, or the default, if this is an initial design pass
            string entityType = ctx.ContainsInput("Entity Type") ? ctx["Entity Type"].AsString() : "Case [incident]";

            // Now retrieve the valid requests for the selected entity type
            var requests = Requests[entityType];

            // Then design the request
            ctx.DesignInput("Request")
                .AsString()
                .WithListBrowser(requests)
                .WithDefaultValue(requests.First())
                .WithRedesign();

            // Falls back to the first request on the initial pass, matching the designed default.
            string request = ctx.ContainsInput("Request") ? ctx["Request"].AsString() : requests.First();

            // Finally design all the attributes for the given entity type using the request command factory
            CommandFactory.CreateRequestCommand("Execute Request", entityType, request).Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            string entityType = ctx["Entity Type"].AsString();
            string request = ctx["Request"].AsString();

            CommandFactory.CreateRequestCommand("Execute Request", entityType, request).Execute(ctx);
        }
    }
}
