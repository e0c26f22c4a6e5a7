/*
 * Designs the Update Business Object activity. It adds a record-ID input that picks the object,
 * one optional typed input per writable field, and the record ID as the only output.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Domain.Strings;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class UpdateBusinessObjectDesigner : IvantiDesigner
    {
        public UpdateBusinessObjectDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }

        protected override void DesignInputs()
        {
            // Not marked NotRequired, so unlike the field inputs it must be supplied.
            Ctx.DesignInput(BusinessObject.RecIdField.DisplayName)
              .AsString();

            foreach (var field in BusinessObject.Fields)
            {
                if (!field.ReadOnly)
                {
                    var inputDesigner = Ctx.DesignInput(field.DisplayName)
                                        .WithType(field.DataType)
                                        .NotRequired();

                    // Fields with a value list also get a list browser on top of their type.
                    if (field.Values != null)
                    {
                        inputDesigner.WithListBrowser(field.Values);
                    }
                }
            }
        }

        protected override void DesignOutputs()
        {
            Ctx.DesignOutput(BusinessObject.RecIdField.DisplayName);
        }

        protected override void DesignFilters()
        {
        }
    }
}
