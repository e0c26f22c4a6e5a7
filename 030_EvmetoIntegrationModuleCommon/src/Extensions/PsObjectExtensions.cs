using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class PsObjectExtensions
	{
		/// <summary>
		/// Adds a note property; a property of the same name already on the object makes PowerShell
		/// throw ExtendedTypeSystemException.
		/// </summary>
		public static void AddNoteProperty(this PSObject source, string name, object value)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			source.Properties.Add(new PSNoteProperty(name, value));
		}

		public static void AddRange<T>(this PSMemberInfoCollection<T> source, IEnumerable<T> members) where T : PSMemberInfo
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			foreach (T member in members ?? Enumerable.Empty<T>())
			{
				source.Add(member);
			}
		}

		/// <summary>
		/// The object's properties by name, looked up without regard to case as PowerShell does.
		/// </summary>
		public static IDictionary<string, object> ToDictionary(this PSObject source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (PSPropertyInfo property in source.Properties)
			{
				result[property.Name] = property.Value;
			}

			return result;
		}
	}
}
