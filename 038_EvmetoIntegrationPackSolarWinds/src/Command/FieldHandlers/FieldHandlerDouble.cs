/*
 * Handles double fields: the input is typed as double, outputs and filters as numbers, a missing
 * runtime input becomes null, and record values pass through unchanged.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerDouble : FieldHandler
    {
        public FieldHandlerDouble(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsDouble();
        }

        public override void DesignOutput(IDesignContext ctx)
        {
            ctx.DesignOutput(FieldInfo.DisplayName).AsNumber();
        }

        public override void DesignFilter(IDesignContext ctx)
        {
            ctx.DesignFilter(FieldInfo.DisplayName).AsNumeric();
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            // The null-conditional makes this a nullable double, so the boxed result is null when
            // no input value was supplied.
            return value?.AsDouble();
        }

        public override object GetOutputValue(object recordValue)
        {
            return recordValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            // Filter values are converted with AsDouble, so the comparison is numeric.
            return activityFilter.Value.AsDouble();
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }
    }
}
