/*
 * Delete activity. At design time it offers deletable entities and then that entity's inputs. At
 * run time it requires the entity and its id, deletes the record at the entity's endpoint and
 * publishes the same id back.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner;
using Evmeto.IntegrationPack.Autotask.Publisher;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
{
    public class DeleteResourceCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entities = ctx.Metadata.GetDisplayNamesForDelete();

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
            new DeleteResourceDesigner(ctx, entity).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);
            // The id input is read under the id field's display name and converted to a 32-bit
            // integer.
            var id = ctx[entity.IdField.DisplayName].AsInt32();

            ctx.Service.DeleteResource(entity.Endpoint, id);

            return new ValuePublisher(entity.IdField.DisplayName, id);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity", "Delete Resource", ctx);
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);
            // The entity must be looked up first because the id input's name comes from its id
            // field.
            ValidateRequiredInput(entity.IdField.DisplayName, "Delete Resource", ctx);
        }
    }
}
