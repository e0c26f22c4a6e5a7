/*
 * Handles boolean fields: the input shows a true/false browser that defaults to true, outputs and
 * filters are typed as booleans, and record values are published unchanged.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerBool : FieldHandler
    {
        public FieldHandlerBool(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsBool().WithBoolBrowser().WithDefaultValue(true);
        }

        public override void DesignOutput(IDesignContext ctx)
        {
            ctx.DesignOutput(FieldInfo.DisplayName).AsBool();
        }

        public override void DesignFilter(IDesignContext ctx)
        {
            ctx.DesignFilter(FieldInfo.DisplayName).AsBoolean();
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            // A missing runtime value gives false rather than null, unlike the nullable converters
            // in the numeric handlers.
            return value != null && value.AsBoolean();
        }

        public override object GetOutputValue(object recordValue)
        {
            // The record value is passed through as is; it is not converted to bool here.
            return recordValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            return activityFilter.Value.AsBoolean();
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }
    }
}
