/*
 * Queries alert history in the same way as the active-alert command, using the AlertHistory fields
 * and tables. Design passes true to DesignOrderByInputs where the other query commands pass false.
 * Execution runs the built query text and publishes the returned records against those fields.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetAlertHistoryCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = ctx.GetFields("AlertHistory");

            DesignOrderByInputs(ctx, fields, true);

            DesignOutputsAndFilters(ctx, fields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = ctx.GetFields("AlertHistory");
            string table = ctx.GetTables("AlertHistory");

            var query = BuildQuery(ctx, fields, table);
            // The Query object is converted to its text form before it reaches the service.
            var records = ctx.Service.Query((string)query);

            return new RecordPublisher(records, fields);
        }

        // No inputs to validate
        protected override void Validate(IExecuteContext ctx) { }
    }
}
