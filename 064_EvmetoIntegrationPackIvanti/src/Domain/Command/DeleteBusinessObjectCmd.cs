/*
 * Deletes one record of a chosen business object type by its record ID. Design lists only types
 * whose metadata allows deletion and passes the chosen type to DeleteBusinessObjectDesigner.
 * Execution reads the ID from the input named after the type's RecIdField display name and calls
 * DeleteObject on the service. Validate requires the same two inputs.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public class DeleteBusinessObjectCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var boDisplayNames = 
                ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.CanDelete)
                   .Select(bo => bo.DisplayName)
                   .ToList();

            ctx
                .DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser( boDisplayNames )
                .WithRedesign();

            // Design stops when no type, or an empty one, has been chosen, since the remaining
            // inputs depend on its metadata.
            if(!ctx.ContainsInput("Business Object Type")) return;
            var businessObject = ctx["Business Object Type"].AsString();
            if(businessObject.IsNullOrEmpty()) return;

            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObject);
            new DeleteBusinessObjectDesigner( ctx, metadata ).Design();
        }

        protected override IPublisher DoExecute( IExecuteContext ctx )
        {
            var businessObject = ctx["Business Object Type"].AsString();
            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObject);
            var objectId = ctx[metadata.RecIdField.DisplayName].AsString();

            // For a CI type the delete is sent to the plural name of its base business object
            // rather than to its own. The publisher still receives the metadata of the type that
            // was originally chosen.
            if (metadata.IsCi)
            {
                var ciBaseBusinessObject = ctx.IvantiMetadata.GetBusinessObject(metadata.BaseBusinessObject);
                ctx.Service.DeleteObject( ciBaseBusinessObject.NamePlural, objectId );
            }
            else
            {
                ctx.Service.DeleteObject( metadata.NamePlural, objectId );
            }
            

            return new DeleteBusinessObjectPublisher( metadata, objectId );
        }
        
        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput("Business Object Type", "Delete Business Object", ctx);

            var objectType = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);

            // The record ID input's name is taken from metadata, so the type input has to be
            // resolved before this check.
            ValidateRequiredInput(businessObject.RecIdField.DisplayName, "Delete Business Object", ctx);
        }
    }
}
