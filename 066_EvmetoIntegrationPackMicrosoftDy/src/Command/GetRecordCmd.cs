/*
 * Queries records of a chosen entity type and publishes them through a RecordPublisher. The design
 * step offers the entity, a "Publish All Fields" switch, optional ordering and record limit
 * inputs, and then outputs and filters for that entity. Execution recomputes the published
 * attribute list with GetPublishAttributes from the same entity and switch. It builds the query
 * from that list and the context, then hands the fetched records and the same list to the
 * publisher.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class GetRecordCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var entityOptions = RetrievableEntityOptions(ctx).ToList();
            var defaultEntity = entityOptions.First();
            ctx.DesignInput("Entity Type").AsString().WithListBrowser(entityOptions).WithDefaultValue(defaultEntity).WithRedesign();

            // This input is marked for redesign because it changes which outputs the design step
            // produces.
            ctx.DesignInput("Publish All Fields").AsBool().WithBoolBrowser().WithDefaultValue(false).WithRedesign();

            var entityType = ctx.ContainsInput("Entity Type") ? ctx["Entity Type"].AsString() : defaultEntity;

            var entity = ctx.EntityDetails(entityType);

            var orderByAttr = AttributeOutputDesigner.GetOrderByAttributes(entity, AttributeSupport.Instance);
            // FirstOrDefault gives a null default when the entity has no attributes that can be
            // ordered.
            ctx.DesignInput("Order By").AsString().WithListBrowser(orderByAttr).WithDefaultValue(orderByAttr.FirstOrDefault()).NotRequired();
            ctx.DesignInput("Descending").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Record Limit").AsInt32().NotRequired();

            // During design the switch may not be set yet, so it counts as false. DoExecute reads
            // it directly, relying on Validate to require it.
            var publishAllFields = ctx.ContainsInput("Publish All Fields") && ctx["Publish All Fields"].AsBoolean();
            AttributeOutputDesigner.DesignOutputsAndFilters(ctx, entity, AttributeSupport.Instance, publishAllFields, true);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityType = ctx["Entity Type"].AsString();
            var entity = ctx.EntityDetails(entityType);
            var publishAllFields = ctx["Publish All Fields"].AsBoolean();
            // The published attributes must be computed with the same support filter and switch
            // used at design time, so records publish exactly the outputs that were designed.
            var attributes = AttributeOutputDesigner.GetPublishAttributes(entity, AttributeSupport.Instance, publishAllFields);
            var query = QueryBuilder.BuildQuery(ctx, entity, attributes);
            var records = ctx.Service.GetRecords(query, entity);
            return new RecordPublisher(records, entity, attributes, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity Type", ctx);
            ValidateRequiredInput("Publish All Fields", ctx);
        }
    }
}
