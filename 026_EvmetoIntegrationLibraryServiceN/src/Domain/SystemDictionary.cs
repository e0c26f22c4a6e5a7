/*
 * Queries the system dictionary through a table client to list table names and to build FieldInfo
 * objects for a table's active fields. Each dictionary record is turned into a field with its
 * choice style, read-only and mandatory flags, default value and internal type. Known sys_ fields
 * are forced to read-only. Scripted defaults are dropped.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
	public class SysDictionaryEntry
	{
		public string Name { get; set; }
		public string Label { get; set; }
	}

	public class SystemDictionaryClient : ISystemDictionaryClient
	{
		private const string ElementField = "element";
		private const string ReadOnlyField = "read_only";
		private const string MandatoryField = "mandatory";
		private const string DefaultValueField = "default_value";
		private const string InternalTypeField = "internal_type";
		private const string ChoiceField = "choice";

		private readonly IServiceNowTableClient _service;

		public SystemDictionaryClient(IServiceNowTableClient service)
		{
			_service = service;
		}

		public IEnumerable<string> GetTableNames()
		{
			// Dictionary entries with internal type "collection" each name a table. Null names are
			// removed and duplicates collapsed.
			var query = string.Format(CultureInfo.InvariantCulture, "active=true^internal_type=collection");

			return _service.GetRecords(query, true).Select(x => x.GetValue<string>("name")).Where(x => x != null).Distinct();
		}

		public IEnumerable<FieldInfo> GetFieldsForTable(string tableName)
		{
			// Only active entries with a non-empty element are returned, i.e. the columns of the
			// named table itself.
			var query = string.Format(CultureInfo.InvariantCulture, "name={0}^active=true^elementISNOTEMPTY", tableName);

			return _service.GetRecords(query, true)
				.Select(record => CreateFieldFrom(record));
		}

		private static FieldInfo CreateFieldFrom(IDataTransferObject response)
		{
			var element = response.GetValue<string>(ElementField);

			return new FieldInfo(element)
			{
				Choice = ParseChoiceStyle(response.GetValue<string>(ChoiceField)),
				ReadOnly = response.GetValue<bool>(ReadOnlyField) || IsSystemField(element),
				DefaultValue = CleanDefaultValue(response.GetValue<string>(DefaultValueField)),
				Mandatory = response.GetValue<bool>(MandatoryField),
				FieldType = FieldType.Parse(response.GetValue<string>(InternalTypeField))
			};
		}

		/// <summary>
		/// Null, empty and script defaults such as "javascript:..." all become an empty string. Any
		/// other value is kept as written.
		/// </summary>
		private static string CleanDefaultValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			if (value.StartsWith("javascript:"))
				return string.Empty;

			return value;
		}

		private static readonly List<string> KnownSystemFields = new List<string>
		{
			"sys_class_name", 
			"sys_created_by", 
			"sys_created_on", 
			"sys_domain", 
			"sys_domain_path", 
			"sys_id", 
			"sys_mod_count", 
			"sys_updated_by", 
			"sys_updated_on"
		};

		public static bool IsSystemField(string name)
		{
			return KnownSystemFields.Contains(name);
		}

		/// <summary>
		/// The dictionary stores the choice setting as display text. Null or unrecognised text maps
		/// to ChoiceStyle.None.
		/// </summary>
		private static ChoiceStyle ParseChoiceStyle(string value)
		{
			switch (value)
			{
				case "Suggestion":	// Enabling Suggestion causes it to take this value
					return ChoiceStyle.Suggestion;

				case "Dropdown with -- None --":
					return ChoiceStyle.DropDown;

				case "Dropdown without -- None -- (must specify a default value)":
					return ChoiceStyle.DropDownMustSpecifiy;

				default:
					return ChoiceStyle.None;
			}
		}
	}
}
