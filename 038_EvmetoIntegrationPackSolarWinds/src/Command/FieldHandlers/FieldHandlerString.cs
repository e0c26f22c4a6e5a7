/*
 * Handles string fields and turns string filters into LIKE-style patterns. The text relations wrap
 * the escaped value in % wildcards, and every other relation passes the value unchanged.
 */
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerString : FieldHandler
    {
        public FieldHandlerString(FieldInfo fieldInfo)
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
            ctx.DesignFilter(FieldInfo.DisplayName).AsString();
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            return value?.AsString();
        }

        public override object GetOutputValue(object recordValue)
        {
            return recordValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            string value = activityFilter.Value.AsString();
            switch (activityFilter.Relation)
            {
                case Relation.StartsWith:
                    // For example, StartsWith "50%_a" becomes "50[%][_]a%".
                    return EscapeWildCards(value) + "%";
                case Relation.EndsWith:
                    return "%" + EscapeWildCards(value);
                case Relation.Contains:
                    return "%" + EscapeWildCards(value) + "%";
                // DoesNotContain builds the same pattern as Contains; the returned value itself
                // carries no negation.
                case Relation.DoesNotContain:
                    return "%" + EscapeWildCards(value) + "%";
                default:
                    return value;
            }
        }

        private static string EscapeWildCards(string value)
        {
            // "[" is escaped first, because escaping it last would also escape the brackets added
            // for "_" and "%", turning "[_]" into "[[]_]". Null or empty input is returned
            // unchanged.
            return value.IsNullOrEmpty() ? value : value.Replace("[", "[[]").Replace("_", "[_]").Replace("%", "[%]");
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }        
    }
}
