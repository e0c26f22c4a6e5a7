/*
 * Lets composite string formatting resolve the named filter and view choices of one activity's
 * configuration. GetFormat hands out a single Formatter created in the constructor, and Format
 * routes on the format specifier: with a placeholder like {0:ViewId}, the name is "ViewId" and the
 * argument is the value. The "Filter" and "ViewId" lookups replace a value that matches a
 * configured choice name with that choice's value, and otherwise keep the value itself. Values
 * that fail validation raise ApplicationException. Every other specifier is passed through to the
 * PowerShell formatter.
 */
using System;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Freshservice.Discovery
{
    public class GetTicketFormatProvider : IFormatProvider
    {
        private readonly ICustomFormatter _formatter;

        public GetTicketFormatProvider(ModuleConfiguration.ActivityConfiguration activityConfiguration)
        {
            _formatter = new Formatter(activityConfiguration);
        }

        /// <summary>
        /// Returns the formatter only when asked for ICustomFormatter; any other type gets null, so
        /// formatting falls back to default behaviour.
        /// </summary>
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return _formatter;
            }

            return null;
        }

        private class Formatter : ICustomFormatter
        {
            private readonly ModuleConfiguration.ActivityConfiguration _activityConfiguration;
            private readonly PowerShellFormatProvider _psFormatProvider = new PowerShellFormatProvider();

            public Formatter(ModuleConfiguration.ActivityConfiguration activityConfiguration)
            {
                _activityConfiguration = activityConfiguration;
            }

            public string Format(string name, object value, IFormatProvider formatProvider)
            {
                // Only the "Filter" and "ViewId" format names are mapped; any other value is
                // formatted through the PowerShell formatter.
                switch (name)
                {
                    case "Filter":
                        return GetFilterValue(value);
                    case "ViewId":
                        return GetViewId(value);
                    default:
                        return PsFormat(value, formatProvider);
                }
            }

            private string GetFilterValue(object value)
            {
                // Name.Equals(object) matches only a string argument with the same ordinal
                // content. A missing match or a null choice value falls back to the raw argument.
                var filterValue = _activityConfiguration.Filters.FirstOrDefault(f => f.Name.Equals(value))?.Value ?? value;

                // The result must be a string, so a non-string choice value or an unmatched
                // non-string argument ends in the exception below.
                if (filterValue is string filter)
                {
                    return filter;
                }

                throw new ApplicationException($"Invalid filter specified: '{filterValue}'.");
            }

            private string GetViewId(object value)
            {
                var viewId = _activityConfiguration.Views.FirstOrDefault(v => v.Name.Equals(value))?.Value ?? value;
                var viewIdString = viewId.ToString();
                // The parsed number is discarded; the parse is only a check. For example, "123" is
                // returned as text, while "12a" throws.
                if (long.TryParse(viewIdString, out var _))
                {
                    return viewIdString;
                }

                throw new ApplicationException($"Invalid view ID specified: '{viewId}'.");
            }

            private string PsFormat(object value, IFormatProvider formatProvider)
            {
                var psFormatProvider = (ICustomFormatter) _psFormatProvider.GetFormat(typeof(ICustomFormatter));
                // The PowerShell formatter gets no specifier; if its provider returns no
                // ICustomFormatter, the result is null.
                return psFormatProvider?.Format(null, value, formatProvider);
            }
        }
    }
}
