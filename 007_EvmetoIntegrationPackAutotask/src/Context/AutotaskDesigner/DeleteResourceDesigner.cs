/*
 * Lays out a delete activity: the record id is taken as a string input and echoed back as the only
 * output, with no filters.
 */
using Evmeto.IntegrationLibrary.Autotask.Metadata;

namespace Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner
{
    class DeleteResourceDesigner : AutotaskDesigner
    {
        public DeleteResourceDesigner(IDesignContext ctx, Entity entity) : base(ctx, entity)
        {
        }

        protected override void DesignInputs()
        {
            Ctx.DesignInput(Entity.IdField.DisplayName)
                .AsString();
        }

        protected override void DesignOutputs()
        {
            Ctx.DesignOutput(Entity.IdField.DisplayName);
        }

        protected override void DesignFilters()
        {
        }
    }
}
