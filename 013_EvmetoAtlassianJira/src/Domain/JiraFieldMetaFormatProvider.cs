/*
 * Works like the autocomplete format provider but consults field metadata: the placeholder's
 * format text, as in {0:fieldKey}, is looked up as a field key, so string values for list-like
 * fields are emitted as PowerShell array literals. Every other value falls through to the same
 * type-based rules for null, durations, booleans, dates and plain text.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Globalization;

namespace Evmeto.Atlassian.Jira.Domain
{
	public class JiraFieldMetaFormatProvider : IFormatProvider
	{
		private readonly JiraFormatter _formatter;

		public JiraFieldMetaFormatProvider(DiscoveryFieldMetaMapper fieldMetaMapper)
		{
			_formatter = new JiraFormatter(fieldMetaMapper);
		}

		public object GetFormat(Type formatType)
		{
			if (!formatType.Equals(typeof(ICustomFormatter)))
			{
				return null;
			}

			return _formatter;
		}

		private class JiraFormatter : ICustomFormatter
		{
			private readonly DiscoveryFieldMetaMapper _fieldMetaMapper;

			public JiraFormatter(DiscoveryFieldMetaMapper fieldMetaMapper)
			{
				_fieldMetaMapper = fieldMetaMapper;
			}

			public string Format(string format, object arg, IFormatProvider formatProvider)
			{
				if (arg == null)
				{
					return @"$null";
				}

				Type valueType = arg.GetType();

				// Only string arguments whose format names a known field take this path; if the
				// field is not an array, or its items are of another kind, formatting continues
				// with the general rules below.
				if (valueType == typeof(string) && _fieldMetaMapper.TryGetField(format, out FieldMeta fieldMeta))
				{
					var value = (string)arg;
					if (fieldMeta.Schema.Type == "array")
					{
						if (fieldMeta.Schema.Items == "option" ||
							fieldMeta.Schema.Items == "component" ||
							fieldMeta.Schema.Items == "version" ||
							fieldMeta.Schema.Items == "user" ||
							fieldMeta.Schema.Items == "group" ||
							fieldMeta.Schema.Items == "string")
						{
							// Single quotes are doubled for the single-quoted literal, so it's
							// becomes @('it''s').
							return "@('" + value.Replace("'", "''") + "')";
						}
					}
				}

				if (valueType == typeof(TimeSpan))
				{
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
					// The colon in the offset is removed, so +02:00 becomes +0200.
					string isoValue = ((DateTime)arg).ToString(@"yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
					return @"'" + isoValue.Remove(isoValue.LastIndexOf(":"), 1) + @"'";
				}

				return arg.ToString().ToSingleQuotedString();
			}
		}
	}

}
