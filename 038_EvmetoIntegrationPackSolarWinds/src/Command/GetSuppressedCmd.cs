/*
 * Queries alert suppressions from the AlertSuppression field set and tables. Unlike the other
 * query commands, design adds outputs and filters before the ordering inputs. Execution runs the
 * built query text and publishes the records against the same fields.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class GetSuppressedCmd : QueryCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var fields = ctx.GetFields("AlertSuppression");

            DesignOutputsAndFilters(ctx, fields, false);

            DesignOrderByInputs(ctx, fields, false);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var fields = ctx.GetFields("AlertSuppression");
            string table = ctx.GetTables("AlertSuppression");

            var query = BuildQuery(ctx, fields, table);
            // The Query is cast to its text form for the service call.
            var records = ctx.Service.Query((string)query);

            return new RecordPublisher(records, fields);
        }

        // No inputs to validate
        protected override void Validate(IExecuteContext ctx) { }
    }
}
