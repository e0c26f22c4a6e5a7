/*
 * Lays out a query activity. It has a Limit input, a filter for each field that is both a filter
 * and queryable, and an output for each field plus a resource count.
 */
using Evmeto.IntegrationLibrary.Autotask.Metadata;

namespace Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner
{
    class GetResourceDesigner : AutotaskDesigner
    {
        /// <summary>
        /// Default value for the optional Limit input.
        /// </summary>
        public const int DefaultApiLimit = 500;

        public GetResourceDesigner(IDesignContext ctx, Entity entity) : base(ctx, entity)
        {
        }

        protected override void DesignInputs()
        {
            Ctx.DesignInput("Limit").AsInt32().WithDefaultValue(DefaultApiLimit).NotRequired();
        }

        protected override void DesignFilters()
        {
            foreach (var field in Entity.Fields)
            {
                // A field becomes a filter only when both flags are set.
                if (!field.IsFilter || !field.IsQueryable)
                {
                    // Field is not queryable, don't add as filter.
                    continue;
                }

                var filter = Ctx.DesignFilter(field.DisplayName);

                if (field.IsPickList)
                {
                    filter.WithPicklist(field.PicklistLabels);
                }
                else
                {
                    filter.WithType(field);
                }
            }
        }

        protected override void DesignOutputs()
        {
            Ctx.DesignOutput("Resource Count").AsNumber();
            // Add output for each entity field
            foreach (var field in Entity.Fields)
            {
                // Every field gets an output, including read-only and id fields, unlike in the
                // create and update designers.
                var designer = Ctx.DesignOutput(field.DisplayName);

                if (field.IsPickList)
                {
                    designer.AsPicklistValue();
                }
                else
                {
                    designer.WithType(field.DataType);
                }
            }
        }
    }
}
