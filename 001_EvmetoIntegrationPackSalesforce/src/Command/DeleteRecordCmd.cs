/*
 * Designs and runs the activity that deletes one Salesforce record by its Id. DoDesign offers
 * deletable object types and adds a single input named after the chosen type's Id field label.
 * DoExecute reads that input and passes it with the object name to the service. Validate requires
 * both inputs.
 */
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    public class DeleteRecordCmd : SalesforceCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var objectTypes = ObjectTypeOptions(ctx, ot => ot.Deletable).ToList();
            // First throws on an empty list, so at least one deletable type is needed.
            var defaultValue = objectTypes.First();

            ctx.DesignInput("Object Type").AsString()
               .WithListBrowser(objectTypes)
               .WithDefaultValue(defaultValue)
               .WithRedesign();
            string objectType = ctx.ContainsInput("Object Type")
                                    ? ctx["Object Type"].AsString()
                                    : defaultValue;
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            // The input takes the Id field's label as its name, so DoExecute and Validate look it
            // up through the same GetIdField call.
            ctx.DesignInput(objectDetails.GetIdField().Label).AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string objectType = ctx["Object Type"].AsString();
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            string searchFieldValue = ctx[objectDetails.GetIdField().Label].AsString();
            ctx.Service.DeleteRecord(objectDetails.Name,
                                     searchFieldValue);

            // Nothing is published on success.
            return ActivityCmdBase.NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Object Type", ctx);

            string objectType = ctx["Object Type"].AsString();
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            ValidateRequiredInput(objectDetails.GetIdField().Label, ctx);
        }
    }
}
