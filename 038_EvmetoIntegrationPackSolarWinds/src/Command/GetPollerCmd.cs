/*
 * Looks up pollers: the "Poller" fields drive the order-by, output and filter inputs at design
 * time. At run time the same fields plus the "Poller" tables text form the query whose records are
 * published. Validation is left empty, so no input is required.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;
using Evmeto.IntegrationLibrary.SolarWinds.Data;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetPollerCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = ctx.GetFields("Poller");
            DesignOrderByInputs(ctx, fields, false);
            DesignOutputsAndFilters(ctx, fields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = ctx.GetFields("Poller");
            var tables = ctx.GetTables("Poller");
            var query = BuildQuery(ctx, fields, tables);

            return new RecordPublisher(ctx.Service.Query((string) query, null), fields);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
