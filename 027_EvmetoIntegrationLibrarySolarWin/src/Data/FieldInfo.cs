/*
 * Describes one queryable field: its column name, the label shown in results, its type string,
 * write flags and optional lookup data. Construction rejects an empty name, label or type. The
 * static lookups resolve a field by label first, then by column name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;

namespace Evmeto.IntegrationLibrary.SolarWinds.Data
{
	public class FieldInfo
	{
		public FieldInfo(string name, string displayName, string type)
		{
			Name = name;
			DisplayName = displayName;
			Type = type;

			// Runs after all three assignments because it reads the values back through
			// reflection.
			Validate();
		}

		/// <summary>
		/// The label defaults to the column name.
		/// </summary>
		public FieldInfo(string name, string type) : this(name, name, type)
		{
		}

		public string Name { get; }
		public string DisplayName { get; }
		public string Type { get; }
		public bool CanCreate { get; set; }
		public bool CanUpdate { get; set; }
		public bool Required { get; set; }
		public bool WriteOnly { get; set; }

		public string Xpath { get; set; }
		public IEnumerable<string> BrowserList { get; set; }
		public IDictionary<long, string> BrowserMap { get; set; }

		private void Validate()
		{
			Validate(nameof(Name));
			Validate(nameof(DisplayName));
			Validate(nameof(Type));
		}

		private void Validate(string propName)
		{
			PropertyInfo prop = typeof(FieldInfo).GetProperty(propName, BindingFlags.Public | BindingFlags.Instance);

			if (prop.PropertyType == typeof(string) && ((string)prop.GetValue(this)).IsNullOrEmpty())
			{
				throw new SolarWindsServiceException(propName + " must be specified");
			}
		}

		public static FieldInfo FindField(string name, IList<FieldInfo> fields)
		{
			// A label match wins over a name match: with A (Name "X", DisplayName "Y") and B (Name
			// "Y"), looking up "Y" returns A. Returns null when neither matches.
			return fields.FirstOrDefault(f => f.DisplayName == name) ?? fields.FirstOrDefault(f => f.Name == name);
		}

		/// <summary>
		/// Same lookup as FindField, but an unknown name throws instead of returning null.
		/// </summary>
		public static FieldInfo GetField(string name, IList<FieldInfo> fields)
		{
			FieldInfo field = FindField(name, fields);
			if (field != null)
			{
				return field;
			}

			throw new SolarWindsServiceException("Cannot find field '" + name + "' in specified list.");
		}
	}
}
