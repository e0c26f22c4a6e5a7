/*
 * Designs the create activity for one Ivanti business object. Every field that is not read-only
 * becomes an input, typed from its data type. It gets a list browser when the field has fixed
 * values and is made optional when the field is not required. Only fields marked PublishOnCreate
 * become outputs, and the activity has no filters.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class CreateBusinessObjectDesigner : IvantiDesigner
    {
        public CreateBusinessObjectDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }

        protected override void DesignInputs()
        {
            foreach (var field in BusinessObject.Fields)
            {
                if (field.ReadOnly)
                    continue;

                var designer = Ctx.DesignInput(field.DisplayName).WithType(field.DataType);
                if (field.Values != null)
                    designer.WithListBrowser(field.Values);

                if (!field.Required)
                    designer.NotRequired();
            }
        }

        protected override void DesignOutputs()
        {
            foreach (var field in BusinessObject.Fields)
            {
                if (!field.PublishOnCreate)
                    continue;

                Ctx.DesignOutput(field.DisplayName).WithType(field.DataType);
            }
        }

        protected override void DesignFilters() { }
    }
}
