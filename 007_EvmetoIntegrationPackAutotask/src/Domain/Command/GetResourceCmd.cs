/*
 * Get activity. At design time it offers readable entities and then that entity's inputs. At run
 * time it queries the entity with a record limit and optional filters, and publishes each returned
 * record plus a count.
 */
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner;
using Evmeto.IntegrationPack.Autotask.Publisher;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
{
    public class GetResourceCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entities = ctx.Metadata.GetDisplayNamesForGet();

            ctx.DesignInput("Entity").AsString().WithListBrowser(entities).WithRedesign();

            if (!ctx.ContainsInput("Entity"))
            {
                return;
            }

            var entityName = ctx["Entity"].AsString();

            if (entityName.IsNullOrEmpty())
            {
                return;
            }

            var entity = ctx.Metadata.GetEntity(entityName);
            new GetResourceDesigner(ctx, entity).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);

            var info = new GetResourceInfo(entity) {Limit = ctx["Limit"].AsInt32()};

            // Filters are built only when the activity has any filters set; otherwise info.Filters
            // stays as GetResourceInfo sets it.
            if (ctx.ActivityFilters.Any())
            {
                info.Filters = ctx.BuildFilters(entity);
            }

            var response = ctx.Service.GetResources(info);
            return new GetResourcesPublisher(entity, response.Records, response.Count);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity", "Get Resource", ctx);
            // A Limit of 600 throws "Maximum allowed value for property 'Limit' is 500.", while
            // 500 and below pass this check.
            ValidateMaxValue("Limit", ctx, 500);
        }
    }
}
