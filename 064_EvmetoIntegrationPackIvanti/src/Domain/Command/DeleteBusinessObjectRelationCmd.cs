/*
 * Removes the link of a chosen relationship between two records of a chosen business object type.
 * Design offers only types that have at least one relationship that can be deleted, then passes
 * the chosen type's metadata to DeleteBusinessObjectRelationDesigner. Execution resolves the
 * source record ID through the type's RecIdField display name and matches the relationship by
 * display name. It then reads the related record ID from the input named by that relationship and
 * calls DeleteRelation with the relationship's internal Name. Validate walks the same inputs in
 * the same order.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public class DeleteBusinessObjectRelationCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // Relations is checked for null before Any, which would otherwise throw on types
            // without relationships.
            var boDisplayNames =
                ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.Relations != null &&
                                                                       bo.Relations.Any(r => r.CanDelete))
                   .Select(bo => bo.DisplayName)
                   .ToList();

            ctx
                .DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser( boDisplayNames )
                .WithRedesign();

            // Design ends early until a non-empty type is selected, because the designer needs
            // that type's metadata.
            if(!ctx.ContainsInput("Business Object Type")) return;
            var businessObjectName = ctx["Business Object Type"].AsString();
            if(businessObjectName.IsNullOrEmpty()) return;

            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObjectName);
            new DeleteBusinessObjectRelationDesigner( ctx, metadata ).Design();
        }

        protected override IPublisher DoExecute( IExecuteContext ctx )
        {
            var businessObject = ctx["Business Object Type"].AsString();
            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObject);
            var objectId = ctx[metadata.RecIdField.DisplayName].AsString();
            var relationName = ctx["Relationship"].AsString();

            // The first relation whose display name equals the input exactly is used. If none
            // matches, the command fails instead of sending an unknown relationship name to the
            // service.
            var relationship = metadata.Relations.FirstOrDefault(r => r.DisplayName == relationName);
            if(relationship == null) throw ExceptionFactory.BusinessObjectRelationNotFound( relationName );
            var relatedId = ctx[relationship.RelatedBusinessObjectIdDisplayName].AsString();

            ctx.Service.DeleteRelation(metadata.NamePlural, relationship.Name, objectId, relatedId);

            return new DeleteRelationPublisher(metadata, objectId, relationship, relatedId);            
        }

        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput("Business Object Type", "Delete Relationship", ctx);

            var objectType = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);
            // The ID input is named from metadata, so the type must be resolved before it can be
            // checked.
            ValidateRequiredInput(businessObject.RecIdField.DisplayName, "Delete Relationship", ctx);

            ValidateRequiredInput("Relationship", "Delete Relationship", ctx);

            var relationName = ctx["Relationship"].AsString();
            var relationship = businessObject.Relations.FirstOrDefault(r => r.DisplayName == relationName);
            if(relationship == null) throw ExceptionFactory.BusinessObjectRelationNotFound( relationName );

            // The related ID input only exists once the relationship is known, so it is checked
            // last.
            ValidateRequiredInput(relationship.RelatedBusinessObjectIdDisplayName, "Delete Relationship", ctx);   
        }

    }
}
