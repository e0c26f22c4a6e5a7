/*
 * Handles 32-bit integer fields: the input is designed as Int32, output and filter as numbers,
 * runtime input becomes a nullable int, and record values pass through unchanged.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerInt : FieldHandler
    {
        public FieldHandlerInt(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsInt32();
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
            // A null runtime value gives null rather than zero.
            return value?.AsInt32();
        }

        public override object GetOutputValue(object recordValue)
        {
            return recordValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            // Filter values are converted with AsInt32, so comparisons use integers.
            return activityFilter.Value.AsInt32();
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }
    }
}
