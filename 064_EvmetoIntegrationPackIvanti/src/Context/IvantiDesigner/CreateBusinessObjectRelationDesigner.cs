/*
 * Designs the activity that links a business object to a related one, building its inputs in two
 * passes. First only the Relationship choice is offered, limited to relations that allow creation.
 * It is flagged for redesign because the inputs that follow depend on its value. Once a known
 * relationship is set, this object's record id and the related object's id are added as string
 * inputs, and both ids are published as outputs.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class CreateBusinessObjectRelationDesigner : IvantiDesigner
    {
        public CreateBusinessObjectRelationDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }

        protected override void DesignInputs()
        {
            var validRelations = BusinessObject.Relations.Where(r => r.CanCreate).Select(r => r.DisplayName).ToList();
            Ctx.DesignInput("Relationship").AsString().WithAllowedValues(validRelations).WithRedesign();

            // Stops here until a relationship has been chosen, and also when the chosen name
            // matches no relation.
            if (!Ctx.ContainsInput("Relationship"))
                return;

            var relation = BusinessObject.Relations.FirstOrDefault(r => r.DisplayName == Ctx["Relationship"].AsString());
            if (relation == null)
                return;

            Ctx.DesignInput(BusinessObject.RecIdField.DisplayName).AsString();
            Ctx.DesignInput(relation.RelatedBusinessObjectIdDisplayName).AsString();
        }

        protected override void DesignOutputs()
        {
            // Searches all relations, not only creatable ones. When no name matches, it publishes
            // nothing.
            var relation = BusinessObject.Relations.FirstOrDefault(r => r.DisplayName == Ctx["Relationship"].AsString());
            if (relation == null)
                return;

            Ctx.DesignOutput(BusinessObject.RecIdField.DisplayName);
            Ctx.DesignOutput(relation.RelatedBusinessObjectIdDisplayName);
        }

        protected override void DesignFilters() { }
    }
}
