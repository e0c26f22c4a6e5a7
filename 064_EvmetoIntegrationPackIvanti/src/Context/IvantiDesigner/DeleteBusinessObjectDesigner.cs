/*
 * Designs the delete activity for one business object: the record id field is its only input,
 * taken as a string, and the same name is its only output.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class DeleteBusinessObjectDesigner : IvantiDesigner
    {
        public DeleteBusinessObjectDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject) { }

        protected override void DesignInputs() 
            => Ctx.DesignInput(BusinessObject.RecIdField.DisplayName).AsString();

        protected override void DesignOutputs() 
            => Ctx.DesignOutput(BusinessObject.RecIdField.DisplayName);

        protected override void DesignFilters() { }
    }
}
