/*
 * Handles 64-bit integer fields: the input is designed as Int64, output and filter as numbers,
 * runtime input becomes a nullable long, and record values pass through unchanged.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerLong : FieldHandler
    {
        public FieldHandlerLong(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsInt64();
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
            // A null runtime value gives null instead of 0.
            return value?.AsInt64();
        }

        public override object GetOutputValue(object recordValue)
        {
            return recordValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            return activityFilter.Value.AsInt64();
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }

        /// <summary>
        /// Unboxes the record value, which must be a boxed long: null throws NullReferenceException
        /// and a boxed int throws InvalidCastException.
        /// </summary>
        public long GetValue(object recordValue)
        {
            return (long)recordValue;
        }
    }
}
