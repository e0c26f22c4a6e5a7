/*
 * A browser-list handler that falls back to the poller type names given at construction when the
 * field's own BrowserList is null or empty, so both the input and filter browsers show those
 * names.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
	public class FieldHandlerPollerType : FieldHandlerFieldWithBrowserList
	{
        private readonly IList<string> _pollerTypes;

        public FieldHandlerPollerType(FieldInfo fieldInfo, IList<string> pollerTypes) : base(fieldInfo)
        {
            _pollerTypes = pollerTypes;
        }

        protected override IEnumerable<string> BrowserList
        {
            get { return FieldInfo.BrowserList?.Any() == true
                    ? FieldInfo.BrowserList
                    : _pollerTypes; }
        }
	}
}
