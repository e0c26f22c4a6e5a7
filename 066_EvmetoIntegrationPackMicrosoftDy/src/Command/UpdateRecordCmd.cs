/*
 * Updates one record of a chosen entity type. Design lists the updatable entities with redesign on
 * change, then adds an input named after the entity's primary id attribute plus update inputs for
 * its attributes. Execution looks up the same entity details, builds the input dictionary and
 * sends the update.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class UpdateRecordCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entities = UpdateableEntityOptions(ctx).ToList();
            // First throws if no entity type is updatable, so design fails outright in that case.
            string defaultValue = entities.First();

            ctx.DesignInput("Entity Type")
               .AsString()
               .WithListBrowser(entities)
               .WithDefaultValue(defaultValue)
               .WithRedesign();

            // No entity type is chosen yet on the first pass, so the default decides which id and
            // attribute inputs are designed.
            string entityType = ctx.ContainsInput("Entity Type")
                ? ctx["Entity Type"].AsString()
                : defaultValue;

            var entity = ctx.EntityDetails(entityType);

            ctx.DesignInput(entity.PrimaryIdAttr.DisplayName)
               .AsString();

            AttributeInputDesigner.DesignUpdateInputs(ctx, entity, AttributeSupport.Instance);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);

            IDictionary<string, object> inputs = InputDataBuilder.BuildInputs(ctx, entity);

            ctx.Service.UpdateRecord(entity, inputs);

            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity Type", ctx);

            string entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);

            // The id input's name depends on the entity, so it can only be checked after Entity
            // Type is read.
            ValidateRequiredInput(entity.PrimaryIdAttr.DisplayName, ctx);
        }
    }
}
