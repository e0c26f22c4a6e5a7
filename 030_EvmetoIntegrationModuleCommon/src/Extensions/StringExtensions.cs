using System;
using System.Globalization;
using System.Security;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string source)
		{
			return string.IsNullOrEmpty(source);
		}

		public static bool IsNotNullOrEmpty(this string source)
		{
			return !string.IsNullOrEmpty(source);
		}

		/// <summary>
		/// Returns the value when the source is null or empty, otherwise the source.
		/// </summary>
		public static string IfNullOrEmpty(this string source, string value)
		{
			return string.IsNullOrEmpty(source) ? value : source;
		}

		/// <summary>
		/// Appends the suffix unless the source already ends with it (ordinal comparison).
		/// </summary>
		public static string EnsureEndsWith(this string source, string suffix)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return source.EndsWith(suffix, StringComparison.Ordinal) ? source : source + suffix;
		}

		/// <summary>
		/// True when the whole string reads as a whole number in the invariant culture, e.g. "42" or
		/// "-7"; "4.2", "" and null are not.
		/// </summary>
		public static bool IsIntegerNumber(this string source)
		{
			return long.TryParse(source, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
		}

		/// <summary>
		/// Writes the string as a PowerShell single-quoted literal: it is enclosed in single quotes
		/// and each single quote inside is doubled, so "it's" becomes 'it''s'. Null stays null.
		/// </summary>
		public static string ToSingleQuotedString(this string source)
		{
			return source == null ? null : "'" + source.Replace("'", "''") + "'";
		}

		public static SecureString ToSecureString(this string source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			var result = new SecureString();
			foreach (char c in source)
			{
				result.AppendChar(c);
			}

			return result;
		}
	}
}
