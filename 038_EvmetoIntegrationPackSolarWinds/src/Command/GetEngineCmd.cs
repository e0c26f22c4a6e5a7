/*
 * Queries SolarWinds engines using the "Engine" field and table definitions from the context.
 * Design offers order-by, output and filter inputs from those fields. Execution builds a query
 * from the same fields and tables and publishes the returned records. Validate checks nothing.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;
using Evmeto.IntegrationLibrary.SolarWinds.Data;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetEngineCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = ctx.GetFields("Engine");
            DesignOrderByInputs(ctx, fields, false);
            DesignOutputsAndFilters(ctx, fields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = ctx.GetFields("Engine");
            var tables = ctx.GetTables("Engine");
            var query = BuildQuery(ctx, fields, tables);

            return new RecordPublisher(ctx.Service.Query((string) query, null), fields);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
