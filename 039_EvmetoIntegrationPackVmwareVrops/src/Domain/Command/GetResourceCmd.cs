/*
 * Gets resources that match the activity's filters. It publishes one record per resource plus
 * "Resource Count".
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class GetResourceCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignCorrelatedOutputs(typeof(Resource));
            ctx.DesignOutput("Resource Count").AsNumber();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Filters are turned into query parameters before the service call. No inputs are
            // required, so Validate is empty.
            var queryParams = new ResourceQueryBuilder(ctx.ActivityFilters).Build();
            var resources = ctx.Service.GetResources(queryParams);
            return new ResourcePublisher(resources);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
