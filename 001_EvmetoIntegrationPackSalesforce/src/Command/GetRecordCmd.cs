/*
 * Designs and runs the activity that queries records of one queryable Salesforce object type and
 * publishes their fields. DoDesign builds the object type, all-fields switch, ordering and limit
 * inputs, then lets FieldDesigner add outputs and filters for the chosen type. DoExecute picks the
 * publish fields with the same FieldSupport rule and all-fields flag. It then turns the inputs
 * into filters and a query string, and wraps the query result in a RecordPublisher. Only the
 * object type and the all-fields switch are required.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    public class GetRecordCmd : SalesforceCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var objectTypes = ObjectTypeOptions(ctx, ot => ot.Queryable).ToList();
            var defaultValue = objectTypes.First();

            ctx.DesignInput("Object Type").AsString()
               .WithListBrowser(objectTypes)
               .WithDefaultValue(defaultValue)
               .WithRedesign();

            // DoDesign reads this value back further down, so switching it changes which outputs
            // are declared.
            ctx.DesignInput("Publish All Fields").AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(false)
                .WithRedesign();

            string objectType = ctx.ContainsInput("Object Type")
                                    ? ctx["Object Type"].AsString()
                                    : defaultValue;
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));
            var orderByFields = FieldDesigner.GetOrderByFields(objectDetails, FieldSupport.Instance);

            ctx.DesignInput("Order By").AsString()
                .WithListBrowser(orderByFields)
                .WithDefaultValue(orderByFields.FirstOrDefault())
                .NotRequired();

            ctx.DesignInput("Descending").AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true)
                .NotRequired();

            ctx.DesignInput("Record Limit").AsInt32()
                .NotRequired();

            // Treated as false while the input is absent from the design context.
            bool getAllFields = ctx.ContainsInput("Publish All Fields") &&
                                ctx["Publish All Fields"].AsBoolean();

            FieldDesigner.DesignOutputsAndFilters(ctx,
                                                  objectDetails,
                                                  FieldSupport.Instance,
                                                  getAllFields,
                                                  true);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string objectType = ctx["Object Type"].AsString();
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));
            // Read directly, unlike in DoDesign, because Validate lists it as required.
            bool getAllFields = ctx["Publish All Fields"].AsBoolean();

            IList<FieldInfo> outputFields = FieldDesigner.GetPublishFields(objectDetails, FieldSupport.Instance, getAllFields);
            IList<Filter> filters = GetQueryFilters(ctx, objectDetails);

            string queryString = QueryBuilder(ctx, objectDetails, outputFields, filters)
                .Build();

            return new RecordPublisher(ctx.Service.QueryRecords(queryString),
                                       objectDetails,
                                       outputFields,
                                       ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Order By, Descending and Record Limit are designed as not required, so they are not
            // checked here.
            ValidateRequiredInput("Object Type", ctx);
            ValidateRequiredInput("Publish All Fields", ctx);
        }
    }
}
