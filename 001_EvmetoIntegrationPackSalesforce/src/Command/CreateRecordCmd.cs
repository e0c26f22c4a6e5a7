/*
 * Designs and runs the activity that creates one Salesforce record of a chosen object type.
 * DoDesign offers only createable object types and turns the chosen type's createable fields into
 * inputs. DoExecute gathers those same inputs into field values, calls the service and publishes
 * the new record's Id. Validate checks that the object type and every non-optional createable
 * field have been supplied. IsCreateable is the shared filter that keeps design inputs, run-time
 * values and required checks in step.
 */
using System.Security.Authentication;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using System.Linq;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    public class CreateRecordCmd : SalesforceCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var objectTypes = ObjectTypeOptions(ctx, ot => ot.Createable).ToList();
            // First throws if no object type is createable, so the design needs at least one
            // option.
            var defaultValue = objectTypes.First();

            ctx.DesignInput("Object Type").AsString()
                .WithListBrowser(objectTypes)
                .WithDefaultValue(defaultValue)
                .WithRedesign();
            // Until the user has picked a type, the default is used, so the field inputs below
            // describe the default object.
            string objectType = ctx.ContainsInput("Object Type")
                ? ctx["Object Type"].AsString()
                : defaultValue;
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));

            FieldDesigner.DesignFieldInputs(ctx,
                                            objectDetails,
                                            IsCreateable,
                                            IsOptional);

            // The output is named with the Id field's label, the same name DoExecute publishes the
            // new Id under.
            ctx.DesignOutput(objectDetails.GetIdField().Label)
                .AsString();
        }

        private static bool IsCreateable(FieldInfo field)
        {
            return field.Createable &&
                   !field.Calculated &&
                   FieldSupport.Instance.IsSupportedForCreate(field);
        }

        private static bool IsOptional(FieldInfo field)
        {
            return field.IsOptionalOnCreate();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string objectType = ctx["Object Type"].AsString();
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));
            var publishFields = InputDataBuilder.Build(objectDetails,
                                                       ctx,
                                                       IsCreateable);

            var newId = ctx.Service.CreateRecord(objectDetails.Name,
                                                 publishFields);

            return new NameValuePublisher(objectDetails.GetIdField().Label,
                                          newId);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Object Type", ctx);

            string objectType = ctx["Object Type"].AsString();
            var objectDetails = ctx.SchemaProvider.GetObjectDetails(InternalObjectName(objectType));
            // A field counts as required when it passes IsCreateable but is not optional on
            // create. Each such field's input is named by its label, matching the design.
            var requiredFields = objectDetails.Fields
                .Where(field => IsCreateable(field) &&
                                !IsOptional(field));

            foreach (var field in requiredFields)
            {
                ValidateRequiredInput(field.Label, ctx);
            }
        }
    }
}
