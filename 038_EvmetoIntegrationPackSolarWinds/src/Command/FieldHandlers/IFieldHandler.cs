/*
 * Per-field contract that adds one field's input, output and filter to the designer. It also turns
 * runtime inputs, record values and filter criteria into objects, and reports whether ordering by
 * the field is allowed.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public interface IFieldHandler
    {
        IInputDesigner DesignInput(IDesignContext ctx);
        void DesignOutput(IDesignContext ctx);
        void DesignFilter(IDesignContext ctx);

        object GetInputValue(IRuntimeValue value);
        object GetOutputValue(object recordValue);
        object GetFilterValue(IFilterCriteria activityFilter);
        bool SupportsOrderBy { get; }
    }
}
