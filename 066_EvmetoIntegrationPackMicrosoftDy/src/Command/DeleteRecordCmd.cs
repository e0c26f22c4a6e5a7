/*
 * Deletes one record of a chosen entity type, identified by a single input named after that
 * entity's primary id display name. The design and validation steps both resolve the entity from
 * "Entity Type" first, because the id input's name depends on it.
 */
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class DeleteRecordCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entityOptions = DeletableEntityOptions(ctx).ToList();
            var defaultEntity = entityOptions.First();
            ctx.DesignInput("Entity Type").AsString().WithListBrowser(entityOptions).WithDefaultValue(defaultEntity).WithRedesign();
            // Until an entity type is saved, the default entity supplies the id input's name.
            var entityType = ctx.ContainsInput("Entity Type") ? ctx["Entity Type"].AsString() : defaultEntity;

            var entity = ctx.EntityDetails(entityType);
            ctx.DesignInput(entity.PrimaryIdAttr.DisplayName).AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);
            var attrValue = ctx[entity.PrimaryIdAttr.DisplayName].AsString();
            ctx.Service.DeleteRecord(entity.LogicalName, attrValue);
            // No outputs are designed for this activity, so it returns the inherited
            // NullPublisher.
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity Type", ctx);

            var entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);
            ValidateRequiredInput(entity.PrimaryIdAttr.DisplayName, ctx);
        }
    }
}
