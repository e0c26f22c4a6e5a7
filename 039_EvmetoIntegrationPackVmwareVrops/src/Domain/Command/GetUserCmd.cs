/*
 * Gets users that match the activity's filters. It publishes one record per user and a "User
 * Count" total.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class GetUserCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignCorrelatedOutputs(typeof(User));
            ctx.DesignOutput("User Count").AsNumber();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var queryParams = new UserQueryBuilder(ctx.ActivityFilters).Build();
            // The returned users go straight to UserPublisher. Validate is empty because there are
            // no inputs.
            var resources = ctx.Service.GetUsers(queryParams);
            return new UserPublisher(resources);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
