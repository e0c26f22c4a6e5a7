/*
 * Handles fields whose values are picked from a fixed list of strings. The list feeds both the
 * input browser and the filter browser, and runtime input and filter values are read as strings.
 * BrowserList is virtual so that a subclass can supply the list from elsewhere.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
	public class FieldHandlerFieldWithBrowserList : FieldHandler
	{
		public FieldHandlerFieldWithBrowserList(FieldInfo fieldInfo)
			: base(fieldInfo)
		{
		}

		/// <summary>
		/// DesignInput and DesignFilter both read this, so an override changes both browsers.
		/// </summary>
		protected virtual IEnumerable<string> BrowserList
		{
            get { return FieldInfo.BrowserList; }
		}

		public override IInputDesigner DesignInput(IDesignContext ctx)
		{
			return ctx.DesignInput(FieldInfo.DisplayName).AsString().WithListBrowser(BrowserList);
		}

		public override void DesignOutput(IDesignContext ctx)
		{
            ctx.DesignOutput(FieldInfo.DisplayName).AsString();
		}

		public override void DesignFilter(IDesignContext ctx)
		{
			ctx.DesignFilter(FieldInfo.DisplayName).WithListBrowser(BrowserList).AsNumeric();
		}

		public override object GetInputValue(IRuntimeValue value)
		{
			return value.AsString();
		}

		public override object GetOutputValue(object recordValue)
		{
			return recordValue;
		}

		public override object GetFilterValue(IFilterCriteria activityFilter)
		{
			// Filters reuse the input conversion, so both give the raw string.
			return GetInputValue(activityFilter.Value);
		}

        public override bool SupportsOrderBy
        {
            get { return true; }
        }
	}
}
