/*
 * Designs the activity that removes a link between a business object and a related one. Only
 * relations that allow deletion are offered for the Relationship input. That input is flagged for
 * redesign because the other inputs depend on it. Once a known relation is chosen, this object's
 * record id and the related object's id become string inputs, and both are published as outputs.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class DeleteBusinessObjectRelationDesigner : IvantiDesigner
    {
        public DeleteBusinessObjectRelationDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }

        protected override void DesignInputs()
        {
            var validRelations = BusinessObject.Relations.Where(r => r.CanDelete).Select(r => r.DisplayName).ToList();
            Ctx.DesignInput("Relationship").AsString().WithAllowedValues(validRelations).WithRedesign();

            // Until a relationship is set, or when its name matches no relation, only the
            // Relationship input is shown.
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
            // Looks among all relations, not only deletable ones, and publishes nothing when no
            // name matches.
            var relation = BusinessObject.Relations.FirstOrDefault(r => r.DisplayName == Ctx["Relationship"].AsString());
            if (relation == null)
                return;

            Ctx.DesignOutput(BusinessObject.RecIdField.DisplayName);
            Ctx.DesignOutput(relation.RelatedBusinessObjectIdDisplayName);
        }

        protected override void DesignFilters() { }
    }
}
