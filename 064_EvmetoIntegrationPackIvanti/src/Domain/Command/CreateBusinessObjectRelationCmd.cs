/*
 * Creates a link of a chosen relationship between two records of a chosen business object type. At
 * design time it offers only types that have at least one relationship that can be created, then
 * passes the chosen type's metadata to CreateBusinessObjectRelationDesigner for the remaining
 * inputs. At execution it resolves that metadata and reads the source record ID from the input
 * named after the type's RecIdField display name. It then finds the relationship by display name,
 * reads the related record ID and calls CreateRelation on the service. Validate checks the same
 * chain of inputs that DoExecute reads, in the same dependent order.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public class CreateBusinessObjectRelationCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // The null check has to come first, because calling Any on a null Relations collection
            // would throw.
            var boDisplayNames =
                ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.Relations != null &&
                                                                       bo.Relations.Any(r => r.CanCreate))
                   .Select(bo => bo.DisplayName)
                   .ToList();

            ctx
                .DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser( boDisplayNames )
                .WithRedesign();

            // With no type chosen, or an empty one, there is no metadata to design from, so design
            // stops after the type input.
            if(!ctx.ContainsInput("Business Object Type")) return;
            var businessObjectName = ctx["Business Object Type"].AsString();
            if(businessObjectName.IsNullOrEmpty()) return;

            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObjectName);
            new CreateBusinessObjectRelationDesigner( ctx, metadata ).Design();
        }

        protected override IPublisher DoExecute( IExecuteContext ctx )
        {
            var businessObject = ctx["Business Object Type"].AsString();
            var metadata = ctx.IvantiMetadata.GetBusinessObject(businessObject);
            var objectId = ctx[metadata.RecIdField.DisplayName].AsString();
            var relationName = ctx["Relationship"].AsString();

            // Matching uses the exact display name, and the first match wins if two relations
            // share one. The service call below then uses the relation's Name, not its display
            // name.
            var relationship = metadata.Relations.FirstOrDefault(r => r.DisplayName == relationName);
            if(relationship == null) throw ExceptionFactory.BusinessObjectRelationNotFound( relationName );
            var relatedId = ctx[relationship.RelatedBusinessObjectIdDisplayName].AsString();

            ctx.Service.CreateRelation(metadata.NamePlural, relationship.Name, objectId, relatedId);

            return new CreateRelationPublisher(metadata, objectId, relationship, relatedId);            
        }

        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput("Business Object Type", "Create Relationship", ctx);

            var objectType = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);
            // The ID input's name comes from the type's metadata and so differs per type, which is
            // why the type must be read first.
            ValidateRequiredInput(businessObject.RecIdField.DisplayName, "Create Relationship", ctx);

            ValidateRequiredInput("Relationship", "Create Relationship", ctx);

            var relationName = ctx["Relationship"].AsString();
            var relationship = businessObject.Relations.FirstOrDefault(r => r.DisplayName == relationName);
            if(relationship == null) throw ExceptionFactory.BusinessObjectRelationNotFound( relationName );

            // The related ID input is also named from metadata, this time from the matched
            // relationship.
            ValidateRequiredInput(relationship.RelatedBusinessObjectIdDisplayName, "Create Relationship", ctx);   
        }
    }
}
