/*
 * Queries records of a chosen business object type with paging, ordering and filters, and
 * publishes them with the count the service reports. Design lists only types whose metadata allows
 * reading and passes the chosen type to GetBusinessObjectDesigner. Execution builds a GetInfo from
 * the optional inputs and hands it to GetObjectsRaw.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public class GetBusinessObjectsCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var boDisplayNames =
                ctx.IvantiMetadata.BusinessObjectsConcrete.Where( bo => bo.CanGet)
                   .Select( bo => bo.DisplayName)
                   .ToList();

            ctx
                .DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser( boDisplayNames )
                .WithRedesign();

            if(!ctx.ContainsInput("Business Object Type")) return;
            var objectName = ctx["Business Object Type"].AsString();
            if(objectName.IsNullOrEmpty()) return;

            var metadata = ctx.IvantiMetadata.GetBusinessObject(objectName);
            new GetBusinessObjectDesigner( ctx, metadata ).Design();
        }

        protected override IPublisher DoExecute( IExecuteContext ctx )
        {
            var businessObject =  ctx["Business Object Type"].AsString();
            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObject);

            // Limit is always required, and Validate caps it at 100.
            var getInfo = new GetInfo(metadata.NamePlural) {Limit = ctx["Limit"].AsInt32()};
            // Skip is set only when supplied, so GetInfo keeps its own value otherwise.
            if (ctx.ContainsInput("Skip"))
            {
                getInfo.Skip = ctx["Skip"].AsInt32();
            }
            if (ctx.ContainsInput("Order By"))
            {
                // Order By arrives as a field display name and is translated to the field's
                // internal Name.
                var fieldDisplayName = ctx["Order By"].AsString();
                getInfo.OrderBy = metadata.GetField(fieldDisplayName).Name;
                // Descending is read only when an order field is given, and is ignored otherwise.
                if (ctx.ContainsInput("Descending"))
                {
                    getInfo.Descending = ctx["Descending"].AsBoolean();
                }
            }

            // The filter builder runs only when the activity defines at least one filter.
            if (ctx.ActivityFilters.Any())
            {
                getInfo.Filters = FilterBuilder.Build(ctx, metadata);
            }
            
            var response = ctx.Service.GetObjectsRaw(getInfo);
            return new GetObjectPublisher(metadata, (List<SortedDictionary<string, object>>)response.Records, response.Count);
        }

        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput("Business Object Type", "Get Business Object", ctx);
            ValidateRequiredInput("Limit", "Get Business Object", ctx);
            ValidateMaxValue("Limit", ctx, 100);
        }
    }
}
