/*
 * Create activity. At design time it offers the creatable entities and, once one is chosen, lays
 * out that entity's inputs. At run time it checks the entity's required fields, sends the gathered
 * field values to the entity's endpoint and publishes the new id under the id field's display
 * name.
 */
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner;
using Evmeto.IntegrationPack.Autotask.Publisher;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
{
    public class CreateResourceCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entities = ctx.Metadata.GetDisplayNamesForCreate();

            ctx.DesignInput("Entity").AsString().WithListBrowser(entities).WithRedesign();

            // Until an entity is chosen, only the Entity input is designed; a later pass in which
            // Entity holds a value adds the entity's fields.
            if (!ctx.ContainsInput("Entity"))
            {
                return;
            }

            var resourceName = ctx["Entity"].AsString();

            if (resourceName.IsNullOrEmpty())
            {
                return;
            }

            var entity = ctx.Metadata.GetEntity(resourceName);
            new CreateResourceDesigner(ctx, entity).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);
            var data = ctx.BuildInputData(entity);

            var newId = ctx.Service.CreateResource(entity.Endpoint, data);

            return new ValuePublisher(entity.IdField.DisplayName, newId);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity", "Create Resource", ctx);
            var entityName = ctx["Entity"].AsString();

            var entity = ctx.Metadata.GetEntity(entityName);

            // Each required field is checked under its display name, the name its input is read
            // by.
            foreach (var field in entity.Fields.Where(f => f.IsRequired))
            {
                ValidateRequiredInput(field.DisplayName, "Create Resource", ctx);
            }
        }
    }
}
