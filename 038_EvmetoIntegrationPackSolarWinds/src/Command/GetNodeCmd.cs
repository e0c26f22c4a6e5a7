/*
 * Queries nodes using the Node field set and tables. Design offers ordering, output and filter
 * inputs. Execution builds the query from those inputs, runs its text through the service and
 * publishes the records against the Node fields.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetNodeCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = ctx.GetFields("Node");

            DesignOrderByInputs(ctx, fields, false);

            DesignOutputsAndFilters(ctx, fields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = ctx.GetFields("Node");
            string table = ctx.GetTables("Node");

            var query = BuildQuery(ctx, fields, table);
            // The cast produces the query text that the service runs.
            var records = ctx.Service.Query((string)query);

            return new RecordPublisher(records, fields);
        }

        // No inputs to validate
        protected override void Validate(IExecuteContext ctx) { }
    }
}
