/*
 * Update activity. At design time it offers updatable entities and then that entity's inputs. At
 * run time it requires the entity and its id, sends the gathered field values for that id to the
 * entity's endpoint and publishes the id back.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner;
using Evmeto.IntegrationPack.Autotask.Publisher;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
{
    public class UpdateResourceCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entities = ctx.Metadata.GetDisplayNamesForUpdate();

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
            new UpdateResourceDesigner(ctx, entity).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);
            // The id input is read under the id field's display name as a 64-bit integer, and the
            // same value is published after the update.
            var id = ctx[entity.IdField.DisplayName].AsInt64();
            var data = ctx.BuildInputData(entity);

            ctx.Service.UpdateResource(entity.Endpoint, id, data);

            return new ValuePublisher(entity.IdField.DisplayName, id);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity", "Update Resource", ctx);
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);
            // The id field's display name is only known after the entity is looked up, so that
            // lookup comes first.
            ValidateRequiredInput(entity.IdField.DisplayName, "Update Resource", ctx);
        }
    }
}
