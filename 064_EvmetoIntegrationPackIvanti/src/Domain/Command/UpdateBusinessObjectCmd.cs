/*
 * Provides the activity that updates an existing Ivanti business object of a type chosen at design
 * time. Design offers only types that can be updated and then lets UpdateBusinessObjectDesigner
 * add that type's inputs. Execution reads the record id from the input named after the type's
 * record-id field and builds the field data. It sends both to the service's update call and
 * publishes the id.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    /// <summary>
    /// Command to update business object.
    /// </summary>
    public class UpdateBusinessObjectCmd : ActivityCmdBase
    {
        public UpdateBusinessObjectCmd()
        {
        }
        protected override void DoDesign(IDesignContext ctx)
        {
            var boList = ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.CanUpdate).Select(bo => bo.DisplayName).ToList();
            ctx.DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser(boList)
                .WithRedesign();

            if (!ctx.ContainsInput("Business Object Type"))
                return;

            var boDisplayName = ctx["Business Object Type"].AsString();
            if (boDisplayName.IsNullOrEmpty())
                return;

            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);
            new UpdateBusinessObjectDesigner(ctx, businessObject).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Get business object
            var boDisplayName = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);

            // The record id input is keyed by the record-id field's display name, which Validate
            // checks is supplied.
            var id = ctx[businessObject.RecIdField.DisplayName].AsString();
            var objectData = ctx.BuildInputData(businessObject.Fields);

            ctx.Service.UpdateObject(businessObject.NamePlural, id, objectData);

            // Only the id is published, under the same display name; the return value of the
            // update call is not used.
            return new ValuePublisher(businessObject.RecIdField.DisplayName, id);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Business Object Type", "Update Business Object", ctx);

            var boDisplayName = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);
            // Only the type and the record id are required here; field inputs are not checked,
            // unlike in the create command.
            ValidateRequiredInput(businessObject.RecIdField.DisplayName, "Update Business Object", ctx);
        }
    }
}
