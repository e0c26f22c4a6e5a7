/*
 * Formats table names as "Label [name]" for display and extracts the name back out of that form.
 */
using System.Globalization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
	public static class ServiceNowUtils
	{
		public static string GetTableNameForDisplay(string name, string label)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", label, name);
		}

		/// <summary>
		/// For "Incident [incident]", '[' is at index 9 and the length is 19 - 9 - 2 = 8, giving
		/// "incident". Strings without a trailing ']' or without '[' are returned unchanged.
		/// </summary>
		public static string ParseTableName(this string name)
		{
			if (!name.EndsWith("]"))
				return name;

			var index = name.IndexOf("[");
			if (index == -1)
				return name;

			var length = name.Length - index - 2;
			return name.Substring(index + 1, length);
		}
	}
}
