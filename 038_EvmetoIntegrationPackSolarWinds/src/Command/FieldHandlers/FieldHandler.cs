/*
 * Base class for the per-type handlers that describe one field. Each subclass declares how the
 * field appears at design time as an input, a published output and a filter, and how runtime
 * input, record and filter values are converted. Every member works from the FieldInfo given at
 * construction.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public abstract class FieldHandler : IFieldHandler
    {
        protected FieldHandler(FieldInfo fieldInfo)
        {
            FieldInfo = fieldInfo;
        }

        protected FieldInfo FieldInfo { get; }

        public abstract IInputDesigner DesignInput(IDesignContext ctx);
        public abstract void DesignOutput(IDesignContext ctx);
        public abstract void DesignFilter(IDesignContext ctx);
        public abstract object GetInputValue(IRuntimeValue value);
        public abstract object GetOutputValue(object recordValue);
        public abstract object GetFilterValue(IFilterCriteria activityFilter);
        public abstract bool SupportsOrderBy { get; }
    }
}
