/*
 * Renders values as quoted literal text for Jira autocomplete requests. GetFormat hands out one
 * ICustomFormatter built around the given mapper, and string formatting calls its Format for each
 * argument. Format turns nulls, booleans, durations and dates into fixed token forms and quotes
 * everything else.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Atlassian.Jira.Internal
{
    public class JiraAutocompleteFormatProvider : IFormatProvider
    {
        private readonly JiraAutocompleteFormatter _formatter;

        public JiraAutocompleteFormatProvider(DiscoveryAutocompleteMetaMapper autocompleteMetaMapper)
        {
            _formatter = new JiraAutocompleteFormatter(autocompleteMetaMapper);
        }

        public object GetFormat(Type formatType)
        {
            // Returning null for any other type lets formatting fall back to its default
            // behaviour.
            return formatType == typeof(ICustomFormatter) ? _formatter : null;
        }

        private class JiraAutocompleteFormatter : ICustomFormatter
        {
            private readonly DiscoveryAutocompleteMetaMapper _autocompleteMetaMapper;

            public JiraAutocompleteFormatter(DiscoveryAutocompleteMetaMapper fieldMetaMapper)
            {
                _autocompleteMetaMapper = fieldMetaMapper;
            }

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                {
                    return "$null";
                }

                switch (arg)
                {
                    case TimeSpan timeSpan:
                        // A duration goes out as its total seconds, so 90 minutes yields "5400".
                        return timeSpan.TotalSeconds.ToString(CultureInfo.InvariantCulture);
                    case bool b:
                        return b ? "$true" : "$false";
                    case DateTime dt:
                        var str = dt.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
                        // Dropping the last colon turns an offset like "+02:00" into "+0200", and
                        // the result is wrapped in single quotes.
                        return "'" + str.Remove(str.LastIndexOf(":"), 1) + "'";
                    default:
                        return arg.ToString().ToSingleQuotedString();
                }
            }
        }
    }
}
