/*
 * Handles date-time fields. Inputs are entered as strings with a date browser. Record values are
 * published in local time, but empty values and values equal to the query's null-date sentinel are
 * published as null. GetOutputValue and GetValue both go through IsNull, so they treat the
 * sentinel the same way.
 */
using System;
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerDateTime : FieldHandler
    {
        /// <summary>
        /// Parsed once from Query.NullDateTime; a record value equal to it counts as having no
        /// date.
        /// </summary>
        private static readonly DateTime NullDateTime = DateTime.Parse(Query.NullDateTime);

        public FieldHandlerDateTime(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsString().WithDateTimeBrowser();
        }

        public override void DesignOutput(IDesignContext ctx)
        {
            ctx.DesignOutput(FieldInfo.DisplayName).AsDateTime();
        }

        public override void DesignFilter(IDesignContext ctx)
        {
            ctx.DesignFilter(FieldInfo.DisplayName).AsDatetime();
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            // A null runtime value gives null.
            return value?.AsDateTime();
        }

        public override object GetOutputValue(object recordValue)
        {
            return IsNull(recordValue)
                    ? null
                    : GetValue(recordValue).ToLocalTime();
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            return activityFilter.Value.AsDateTime();
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }

        public static bool IsNull(object recordValue)
        {
            if (recordValue == null) return true;

            var value = recordValue.ToString();

            if (value.IsNullOrEmpty()) return true;

            // DateTime.Parse turns text ending in Z into local time, so such values are converted
            // back to UTC before the comparison. Without this step, a UTC sentinel would not
            // match.
            var dateTime = value.EndsWith("Z")
                ? DateTime.Parse(value).ToUniversalTime()
                : DateTime.Parse(value);

            return dateTime == NullDateTime;
        }

        public DateTime GetValue(object recordValue)
        {
            // Null, empty or sentinel values give DateTime.MinValue instead of throwing.
            return IsNull(recordValue)
                ? DateTime.MinValue
                : DateTime.Parse(recordValue.ToString(), CultureInfo.InvariantCulture);
        }
    }
}
