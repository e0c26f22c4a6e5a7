/*
 * Designs the Monitor Business Object activity from a business object's metadata. It adds fixed
 * polling inputs, one filter per filterable field except the created and last-modified timestamps,
 * and outputs for the object counts plus one per field. Field types come from the filter and
 * output WithType extensions, so a TimeOfDay or unknown field type ends the design.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Domain.Strings;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal class MonitorBusinessObjectDesigner : IvantiDesigner
    {
        /// <summary>
        /// In seconds, matching the Monitor Interval label.
        /// </summary>
        protected const int DefaultMonitorInterval = 30;

        public MonitorBusinessObjectDesigner(IDesignContext ctx, BusinessObject businessObject) : base(ctx, businessObject)
        {
        }

        protected override void DesignInputs()
        {
            Ctx.DesignInput(Display.Limit)
                .AsInt32()
                .WithDefaultValue(100);

            Ctx.DesignInput(Display.MonitorNew)
                .AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true);

            Ctx.DesignInput(Display.MonitorUpdated)
                .AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true);

            Ctx.DesignInput(Display.MonitorInterval)
                .AsInt32()
                .WithDefaultValue(DefaultMonitorInterval);

            // The tolerance input appears only for objects with a positive tolerance and defaults
            // to that value. For example, 0 hides the input, while 15 shows it preset to 15.
            if (BusinessObject.CreateTolerance > 0)
            {
                Ctx.DesignInput(Display.CreateTolerance)
                    .AsInt32()
                    .WithDefaultValue(BusinessObject.CreateTolerance);
            }
        }

        protected override void DesignFilters()
        {
            foreach (var field in BusinessObject.Fields)
            {
                // The timestamps are matched by internal Name, not DisplayName.
                if (!field.IsFilter || field.Name == Internal.CreatedDateTime || field.Name == Internal.LastModDateTime)
                {
                    continue;
                }

                var filter = Ctx.DesignFilter(field.DisplayName)
                                .WithType(field);

                if (field.Values != null)
                {
                    filter.WithListBrowser(field.Values);
                }
            }
        }

        protected override void DesignOutputs()
        {
            Ctx.DesignOutput(Display.ObjectCount)
                .AsNumber();

            Ctx.DesignOutput(Display.TotalObjectCount)
                .AsNumber();

            // Every field is published, whether filterable or not.
            foreach (var field in BusinessObject.Fields)
            {
                Ctx.DesignOutput(field.DisplayName)
                    .WithType(field.DataType);
            }
        }
    }
}
