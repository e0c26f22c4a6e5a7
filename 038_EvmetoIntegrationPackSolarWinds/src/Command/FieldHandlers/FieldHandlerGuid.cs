/*
 * Handles GUID fields as plain strings: inputs and outputs are designed as text, filters as
 * identifiers, and values are passed along as strings without being parsed into Guid.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerGuid : FieldHandler
    {
        public FieldHandlerGuid(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsString();
        }

        public override void DesignOutput(IDesignContext ctx)
        {
            ctx.DesignOutput(FieldInfo.DisplayName).AsString();
        }

        public override void DesignFilter(IDesignContext ctx)
        {
            // The filter is designed as an identifier even though input and output are strings.
            ctx.DesignFilter(FieldInfo.DisplayName).AsId();
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            // No format check happens here: any text is accepted, and a null input gives null.
            return value?.AsString();
        }

        public override object GetOutputValue(object recordValue)
        {
            return recordValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            return activityFilter.Value.AsString();
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }
    }
}
