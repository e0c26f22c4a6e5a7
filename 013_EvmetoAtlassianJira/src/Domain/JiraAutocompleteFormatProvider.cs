/*
 * Supplies a custom formatter that turns values into PowerShell literal text when this class is
 * passed as the provider to string.Format. GetFormat hands out one shared formatter instance, and
 * that formatter's Format picks the literal form from the argument's runtime type.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Globalization;

namespace Evmeto.Atlassian.Jira.Domain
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
			// Returning null for any other requested format type makes the caller fall back to its
			// default formatting.
			if (!formatType.Equals(typeof(ICustomFormatter)))
			{
				return null;
			}

			return _formatter;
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
					return @"$null";
				}

				Type valueType = arg.GetType();

				if (valueType == typeof(TimeSpan))
				{
					// Durations become total seconds in invariant culture; for example, 1 hour 30
					// minutes gives 5400.
					return ((TimeSpan)arg).TotalSeconds.ToString(CultureInfo.InvariantCulture);
				}

				if (valueType == typeof(bool))
				{
					if (!(bool)arg)
					{
						return @"$false";
					}

					return @"$true";
				}

				if (valueType == typeof(DateTime))
				{
					// The zzz part writes an offset such as +02:00; removing the last colon gives
					// +0200, and the whole value is wrapped in single quotes.
					string isoValue = ((DateTime)arg).ToString(@"yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
					return @"'" + isoValue.Remove(isoValue.LastIndexOf(":"), 1) + @"'";
				}

				return arg.ToString().ToSingleQuotedString();
			}
		}
	}
}
