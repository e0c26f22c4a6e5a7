/*
 * Reads the records linked to one record through a chosen relationship. Design lists only types
 * that have at least one relationship that can be read, then passes the chosen type's metadata to
 * GetBusinessObjectRelationsDesigner. Execution reads the record ID via the type's RecIdField
 * display name, matches the relationship by display name and calls GetRelations with its internal
 * Name. It then publishes the returned records together with the type, the ID and the
 * relationship.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public class GetBusinessObjectRelationsCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // The null guard keeps Any from being called on a missing Relations collection.
            var boDisplayNames = 
                ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.Relations != null && 
                                                                       bo.Relations.Any(r => r.CanGet))
                .Select(bo => bo.DisplayName)
                .ToList();

            ctx
                .DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser( boDisplayNames )
                .WithRedesign();

            // Further inputs depend on the chosen type's metadata, so design stops while the type
            // is unset or empty.
            if(!ctx.ContainsInput("Business Object Type")) return;
            var businessObjectName = ctx["Business Object Type"].AsString();
            if(businessObjectName.IsNullOrEmpty()) return;

            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObjectName);
            new GetBusinessObjectRelationsDesigner( ctx, metadata ).Design();
        }

        protected override IPublisher DoExecute( IExecuteContext ctx )
        {
            var businessObjectName = ctx["Business Object Type"].AsString();
            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObjectName);
            var objectId = ctx[metadata.RecIdField.DisplayName].AsString();
            var relationName = ctx["Relationship"].AsString();

            // Only an exact display-name match is accepted, and the first one wins.
            var relationship = metadata.Relations.FirstOrDefault(r => r.DisplayName == relationName);
            if (relationship == null) throw ExceptionFactory.BusinessObjectRelationNotFound(relationName);

            var records = ctx.Service.GetRelations(metadata.NamePlural, relationship.Name, objectId);

            return new GetRelationPublisher(metadata, objectId, relationship, records);
        }

        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput("Business Object Type", "Get Relationship", ctx);

            var objectType = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);

            // Unlike the create and delete relationship commands, no related record ID is
            // required, because reading needs only the source record.
            ValidateRequiredInput(businessObject.RecIdField.DisplayName, "Get Relationship", ctx);

            ValidateRequiredInput("Relationship", "Get Relationship", ctx);

            var relationName = ctx["Relationship"].AsString();
            var relationship = businessObject.Relations.FirstOrDefault(r => r.DisplayName == relationName);
            if (relationship == null) throw ExceptionFactory.BusinessObjectRelationNotFound(relationName);
        }
    }
}
