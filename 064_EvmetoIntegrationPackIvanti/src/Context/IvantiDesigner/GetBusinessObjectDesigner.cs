/*
 * Designs the query activity for one business object. It offers paging and sorting inputs and a
 * filter for every field marked IsFilter. Its outputs are two counts plus every field of the
 * object.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class GetBusinessObjectDesigner : IvantiDesigner
    {
        public GetBusinessObjectDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }

        protected override void DesignInputs()
        {
            // Deferred query over the display names of non-id fields; it is evaluated only when
            // enumerated.
            var allNonId = BusinessObject.Fields.Where(f => !f.IsId).Select(f => f.DisplayName);

            // Limit defaults to 100 on a new activity. Skip, Order By and Descending may be left
            // empty, and Descending defaults to true.
            Ctx.DesignInput("Limit").AsInt32().WithDefaultValue(100);
            Ctx.DesignInput("Skip").AsInt32().NotRequired();
            Ctx.DesignInput("Order By").AsString().WithListBrowser(allNonId).NotRequired();
            Ctx.DesignInput("Descending").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        protected override void DesignFilters()
        {
            foreach (var field in BusinessObject.Fields)
            {
                if (!field.IsFilter)
                    continue;

                // Passes the whole field, not just its data type, to WithType.
                var designer = Ctx.DesignFilter(field.DisplayName).WithType(field);
                if(field.Values != null)
                    designer.WithListBrowser(field.Values);
            }
        }

        protected override void DesignOutputs()
        {
            Ctx.DesignOutput("Object Count").AsNumber();
            Ctx.DesignOutput("Total Object Count").AsNumber();
            foreach (var field in BusinessObject.Fields)
            {
                // Id fields are published too, unlike the Order By choices.
                Ctx.DesignOutput(field.DisplayName).WithType(field.DataType);
            }
        }
    }
}
