/*
 * Queries active alerts. Design offers ordering, output and filter inputs from the AlertActive
 * field set. Execution builds a query over the AlertActive fields and tables and sends its text to
 * the service. It then publishes each returned record against those fields.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetAlertCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = ctx.GetFields("AlertActive");

            DesignOrderByInputs(ctx, fields, false);

            DesignOutputsAndFilters(ctx, fields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = ctx.GetFields("AlertActive");
            var table = ctx.GetTables("AlertActive");

            var query = BuildQuery(ctx, fields, table);
            // Casting the Query to string yields the query text that the service runs.
            var records = ctx.Service.Query((string)query);

            return new RecordPublisher(records, fields);
        }

        // No inputs to validate
        protected override void Validate(IExecuteContext ctx) {}
    }
}
