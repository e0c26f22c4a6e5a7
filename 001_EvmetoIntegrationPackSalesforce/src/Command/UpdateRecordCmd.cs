/*
 * Updates one record of a chosen updateable Salesforce object type. Design lists the updateable
 * types, adds an input named after the object's Id field label to hold the record id, and adds an
 * optional input for each field that passes IsUpdateable. Execute resolves the object again, reads
 * the id, builds the field data with the same predicate, calls UpdateRecord and publishes nothing.
 * Validate requires the object type and the id.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    public class UpdateRecordCmd : SalesforceCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var optionList = ObjectTypeOptions(ctx, ot => ot.Updateable).ToList();

            // First throws if no object type is updateable.
            var defaultValue = optionList.First();

            ctx.DesignInput("Object Type").AsString().WithListBrowser(optionList).WithDefaultValue(defaultValue).WithRedesign();

            var objectType =
                ctx.ContainsInput("Object Type") ? ctx["Object Type"].AsString() : defaultValue;

            var obj = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            // add an id field for the relevant field type
            ctx.DesignInput(obj.GetIdField().Label).AsString();

            FieldDesigner.DesignFieldInputs(ctx, obj, IsUpdateable, IsOptional);
        }

        private static bool IsOptional(FieldInfo field)
        {
            // Every field is optional, so the loop in Validate never requires a field input.
            return true;
        }

        private static bool IsUpdateable(FieldInfo field)
        {
            // A field is offered only if it is updateable, not calculated, and supported for
            // update.
            return field.Updateable &&
                   !field.Calculated &&
                   FieldSupport.Instance.IsSupportedForUpdate(field);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectType = ctx["Object Type"].AsString();

            var obj = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));
            
            var recordId = ctx[obj.GetIdField().Label].AsString();

            // The same predicate as at design time means only the designed field inputs are
            // gathered.
            var inputData = InputDataBuilder.Build(obj, ctx, IsUpdateable);

            ctx.Service.UpdateRecord(obj.Name, recordId, inputData);

            // An update has no outputs, so the null publisher is returned.
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Object Type", ctx);

            var objectType = ctx["Object Type"].AsString();

            var obj = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            ValidateRequiredInput(obj.GetIdField().Label, ctx);

            // IsOptional always returns true, so this filter matches no field.
            foreach (var field in obj.Fields.Where(field => IsUpdateable(field) && !IsOptional(field)))
            {
                ValidateRequiredInput(field.Label, ctx);
            }
        }
    }
}
