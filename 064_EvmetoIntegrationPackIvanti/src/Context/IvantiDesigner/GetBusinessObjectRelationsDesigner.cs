/*
 * Designs the Get Relationship activity in two stages. It first designs a relationship dropdown
 * that triggers redesign. Once a known relationship is chosen, it adds a record-ID input and
 * outputs for the count, the record ID and the related object's ID. Until a valid choice exists,
 * only the dropdown is designed and no outputs appear.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Domain.Strings;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class GetBusinessObjectRelationsDesigner : IvantiDesigner
    {
        public GetBusinessObjectRelationsDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }
        protected override void DesignInputs()
        {
            // Only relations that allow retrieval are offered, but the lookups below search all
            // relations.
            var inputs = BusinessObject.Relations.Where(r => r.CanGet).Select(r => r.DisplayName).ToList();

            Ctx.DesignInput(Display.BusinessObjectRelationship)
                .AsString()
                .WithAllowedValues(inputs)
                .WithRedesign();

            if (!Ctx.ContainsInput(Display.BusinessObjectRelationship))
                return;

            // FirstOrDefault takes the first relation with the chosen display name. An unknown
            // value yields null, which stops the design.
            var selectedRelation = BusinessObject.Relations.FirstOrDefault(r => r.DisplayName == Ctx[Display.BusinessObjectRelationship].AsString());

            if (selectedRelation == null)
                return;

            Ctx.DesignInput(BusinessObject.RecIdField.DisplayName).AsString();
        }

        protected override void DesignOutputs()
        {
            var selectedRelation = BusinessObject.Relations.FirstOrDefault(r => r.DisplayName == Ctx[Display.BusinessObjectRelationship].AsString());
            if (selectedRelation == null)
                return;

            Ctx.DesignOutput(Display.RelationshipCount).AsNumber();
            Ctx.DesignOutput(BusinessObject.RecIdField.DisplayName);
            Ctx.DesignOutput(selectedRelation.RelatedBusinessObjectIdDisplayName);
        }

        protected override void DesignFilters()
        {
        }
    }
}
