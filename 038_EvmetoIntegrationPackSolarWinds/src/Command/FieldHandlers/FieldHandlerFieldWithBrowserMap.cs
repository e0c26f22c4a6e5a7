/*
 * Handles fields that are stored as long codes but shown by name, with BrowserMap mapping each
 * code to its display text. At design time the names are offered in list browsers. Input and
 * filter text is turned back into a code, and record codes are published as their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerFieldWithBrowserMap : FieldHandler
    {
        public FieldHandlerFieldWithBrowserMap(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public IDictionary<long, string> BrowserMap
        {
            get { return FieldInfo.BrowserMap; }
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsString().WithListBrowser(BrowserMap.Values);
        }

        public override void DesignOutput(IDesignContext ctx)
        {
            ctx.DesignOutput(FieldInfo.DisplayName).AsString();
        }

        public override void DesignFilter(IDesignContext ctx)
        {
            ctx.DesignFilter(FieldInfo.DisplayName).WithListBrowser(BrowserMap.Values).AsNumeric();
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            // Surrounding whitespace is trimmed before the lookup, so " Up " matches "Up".
            string displayValue = value.AsString().Trim();
            return GetInternalValue(displayValue);
        }

        public override object GetOutputValue(object recordValue)
        {
            if (recordValue == null) return null;
            // The record value must be a boxed long; a boxed int or another type makes this cast
            // throw InvalidCastException.
            long internalValue = (long)recordValue;
            string displayValue;
            // Codes missing from the map are published as their decimal text; for example, 7
            // becomes "7".
            return !BrowserMap.TryGetValue(internalValue, out displayValue)
                ? internalValue.ToString()
                : displayValue;
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            string displayValue = activityFilter.Value.AsString().Trim();
            return GetInternalValue(displayValue);
        }

        private object GetInternalValue(string displayValue)
        {

            // Display names are tried first. If two codes share a name, the first pair in the
            // dictionary's enumeration order wins.
            if (BrowserMap.Values.Contains(displayValue))
            {
                return BrowserMap.First(x => x.Value == displayValue).Key;
            }

            long internalValue;
            // Otherwise the text may be the code itself, so "12" gives 12L. Text that is neither a
            // known name nor a number throws.
            if (long.TryParse(displayValue, out internalValue))
            {
                return internalValue;
            }

            throw new ApplicationException("Cannot determine internal value from display value " + displayValue);
        }

        public override bool SupportsOrderBy
        {
            get { return true; }
        }
    }
}
