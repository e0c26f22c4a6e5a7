/*
 * Creates a record of a user-chosen entity type and publishes the new value under the entity's
 * primary id display name. The design step picks the entity from the current "Entity Type" input
 * or the first creatable entity, then designs create inputs for its attributes. Execution and
 * validation resolve the same entity again from the saved input.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class CreateRecordCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entityOptions = CreatableEntityOptions(ctx).ToList();
            // First() throws if no entity can be created, so design needs at least one option.
            var defaultEntity = entityOptions.First();
            ctx.DesignInput("Entity Type").AsString().WithListBrowser(entityOptions).WithDefaultValue(defaultEntity).WithRedesign();
            // Before the input has a value, the default entity drives the rest of the design.
            var entityType = ctx.ContainsInput("Entity Type") ? ctx["Entity Type"].AsString() : defaultEntity;

            var entity = ctx.EntityDetails(entityType);
            AttributeInputDesigner.DesignCreateInputs(ctx, entity, AttributeSupport.Instance);
            ctx.DesignOutput(entity.PrimaryIdAttr.DisplayName).AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);
            var data = InputDataBuilder.BuildInputs(ctx, entity);

            var attrValue = ctx.Service.CreateRecord(entity, data);
            return new NameValuePublisher(entity.PrimaryIdAttr.DisplayName, attrValue);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity Type", ctx);

            var entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);
            // Only attributes that are both required and supported for create are enforced, which
            // is the same support filter the design step used when it offered inputs.
            foreach (var attr in entity.Attributes.Where(a => a.IsRequired && AttributeSupport.Instance.IsSupportedForCreate(a)))
            {
                ValidateRequiredInput(attr.DisplayName, ctx);
            }
        }
    }
}
