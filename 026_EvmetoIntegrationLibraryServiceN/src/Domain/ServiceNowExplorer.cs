/*
 * Builds and caches a picture of a ServiceNow instance's tables and database views, plus per-table
 * field schemas, for listing names and inspecting fields. The target reference is created lazily
 * on first use. If an XML file for it exists in the working directory, it is read from there.
 * Otherwise it is assembled from the dictionary, object, documentation and view clients and then
 * written to that file. Table schemas follow the same read-or-build-and-save pattern, one file per
 * table, with fields, labels and choices gathered by walking up the parent table chain. Existing
 * files are reused as they stand, so later changes on the instance are not picked up while those
 * files remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
	public class ServiceNowExplorer : IServiceNowExplorer
	{
		private readonly ServiceNowConfig _config;
		private readonly IServiceNowClientFactory _clientFactory;
		/// <summary>
		/// Deferring the load keeps the constructor free of network and file work;
		/// LoadTargetReference runs once, on the first read of TargetReference.
		/// </summary>
		private readonly Lazy<TargetReference> _targetReference;

		public ServiceNowExplorer(ServiceNowConfig config, IServiceNowClientFactory clientFactory)
		{
			_config = config;
			_clientFactory = clientFactory;
			_targetReference = new Lazy<TargetReference>(LoadTargetReference);
		}

		public TargetReference TargetReference => _targetReference.Value;

		public string GetSystemName(string table)
		{
			return TargetReference.GetSystemName(table);
		}

		/// <summary>
		/// Returns an empty string, not null, when no table matches the name.
		/// </summary>
		public string GetDisplayName(string name)
		{
			var table = TargetReference.FindTableByNameOrLabel(name);

			if (table != null)
				return table.Label;

			return string.Empty;
		}

		/// <summary>
		/// Only the direct parent is checked, so tables that derive from sys_import_set_row through
		/// an intermediate table are still listed. Each entry is formatted as "Label [name]", e.g.
		/// label "Incident" and name "incident" give "Incident [incident]". ParseTableName turns
		/// that back into "incident".
		/// </summary>
		public IEnumerable<string> ListTableNames()
		{
			// Filter out various system names for which users have no use, and which can cause problems
			// when used directly
			return TargetReference.Tables.Where(x => x.Parent != "sys_import_set_row")
				.Select(x => ServiceNowUtils.GetTableNameForDisplay(x.Name, x.Label))
				.Distinct();
		}

		public IEnumerable<string> ListTableAndViewNames()
		{	
			// Distinct is applied to each list separately, so a view whose display string equals a
			// table's appears twice.
			return ListTableNames().Concat(ListViewNames());
		}

		public IEnumerable<string> ListImportSetTableNames()
		{
			return TargetReference.Tables.Where(table => table.Parent == "sys_import_set_row")
				.Select(table => ServiceNowUtils.GetTableNameForDisplay(table.Name, table.Label))
				.Distinct();
		}

		private IEnumerable<string> ListViewNames()
		{
			return TargetReference.Views.Select(x => ServiceNowUtils.GetTableNameForDisplay(x.Name, x.Label)).Distinct();
		}

		public IEnumerable<FieldInfo> ListFields(string name)
		{
			var systemName = GetSystemName(name);
			// The field map is built under the resolved system name, not the display string passed
			// in.
			var fieldMap = GetFieldMap(systemName);

			// Filter out fields of unknown types as we won't be able to create them anyway
			return fieldMap.Fields.Where(x => x.FieldType != FieldType.Unknown);
		}

		public IImportSetExplorer GetImportSetExplorer(string name)
		{
			var systemName = GetSystemName(name);
			// The import set explorer receives this explorer and the same client factory.
			return new ImportSetExplorer(systemName, this, _clientFactory);
		}

		/// <summary>
		/// A null result ends the parent walks in GetFields, UpdateLabels and UpdateChoices.
		/// </summary>
		private TableReference GetParentTable(TableReference table)
		{
			if (!string.IsNullOrEmpty(table.Parent))
				return TargetReference.FindTableByName(table.Parent);

			return null;
		}

		/// <summary>
		/// Object records store their parent as an id, which is mapped back to a table name through
		/// tableIdMap. When a name has several records with parents, the first one's parent wins.
		/// Table names come from the dictionary. A table whose parent id cannot be resolved is
		/// skipped entirely rather than returned without a parent. For example, "incident" with a
		/// parent id that maps to "task" gets Parent = "task". A missing label simply leaves Label
		/// unset.
		/// </summary>
		private IEnumerable<TableReference> GetTables()
		{
			var labels = _clientFactory.GetSystemDocumentation().GetTableLabelMap();
			var sysObjects = _clientFactory.GetSystemObjects().FindAllTables();

			var tableIdMap = sysObjects.ToDictionary(x => x.Id, x => x.Name);
			var tableParentMap = sysObjects.Where(x=>!x.Parent.IsNullOrEmpty())
				.GroupBy(x => x.Name)
				.ToDictionary(x => x.Key, x => x.First().Parent);

			foreach (var tableName in _clientFactory.GetSystemDictionary().GetTableNames())
			{
				var table = new TableReference {Name = tableName};
				if (labels.TryGetValue(tableName, out var label))
					table.Label = label.Label;

				if (tableParentMap.TryGetValue(tableName, out var parentId))
				{
					if (!tableIdMap.TryGetValue(parentId, out var parentName))
						continue;

					table.Parent = parentName;
				}

				yield return table;
			}
		}

		/// <summary>
		/// Tables and views are sorted by name before saving. The fixed file name means any
		/// existing file is reused no matter which instance produced it.
		/// </summary>
		public TargetReference LoadTargetReference()
		{
			TargetReference reference;
			var path = Path.Combine(_config.WorkingDirectory, "TablesAndViews_v4.xml");
			if (File.Exists(path))
			{
				ReadXmlFile(path, out reference);
				return reference;
			}

			reference = new TargetReference();
			reference.Tables.AddRange(GetTables().OrderBy(x => x.Name));
			reference.Views.AddRange(GetViews().OrderBy(x => x.Name));

			SaveToFile(path, reference);
			return reference;
		}

		private IEnumerable<ViewInfo> GetViews()
		{
			// Both lists are materialised first, so each query runs once rather than once per
			// view. Rows are then matched to views by comparing View with the view Name.
			var viewTables = GetDatabaseViewTables().ToList();
			var views = GetDatabaseViews().ToList();

			foreach (var view in views)
			{
				var viewTablesForView = viewTables
					.Where(viewTable => viewTable.View == view.Name);
				
				view.Tables.AddRange(viewTablesForView);

				yield return view;
			}
		}


		private FieldMap GetFieldMap(string target)
		{
			if (!TargetReference.IsDatabaseView(target))
				return GetTableFieldMap(target);

			return GetViewFieldMap(target);
		}

		private FieldMap GetViewFieldMap(string target)
		{
			var fieldMap = new FieldMap(target);

			var viewInfo = TargetReference.FindView(target);
			foreach (var viewTable in viewInfo.Tables)
			{
				var tableInfo = GetTableInfo(viewTable.Table);
				// The label is looked up again on every call and set on the returned schema, even
				// when that schema was read from a cached file.
				tableInfo.Label = GetDisplayName(tableInfo.TableName);
				fieldMap.AddDatabaseViewTable(tableInfo, viewTable.VariablePrefix);
			}

			return fieldMap;
		}

		private FieldMap GetTableFieldMap(string target)
		{
			var fieldMap = new FieldMap(target);

			var tableInfo = GetTableInfo(target);
			fieldMap.AddTable(tableInfo);

			return fieldMap;
		}

		/// <summary>
		/// Schemas are cached as "{name}_v3.xml" in the working directory, with the name used
		/// unchanged in the file name.
		/// </summary>
		public TableSchema GetTableInfo(string name)
		{
			TableSchema schema;

			var path = Path.Combine(_config.WorkingDirectory, $"{name}_v3.xml");
			if (File.Exists(path))
			{
				ReadXmlFile(path, out schema);
				return schema;
			}

			schema = CreateTableSchema(name);

			SaveToFile(path, schema);
			return schema;
		}

		public TableSchema CreateTableSchema(string tableName)
		{
			// When no table matches, the result is null: GetFields then returns nothing and both
			// update methods return at once, giving a schema with no fields.
			var table = TargetReference.FindTableByNameOrLabel(tableName);

			// Get field definitions
			var fields = GetFields(table)
				.OrderBy(x => x.Element)
				.ToList();

			UpdateLabels(table, fields);
			UpdateChoices(table, fields);

			var schema = new TableSchema(tableName);
			schema.AddFields(fields);

			return schema;
		}

		/// <summary>
		/// Walks from the table up through its parents until there is no parent or the
		/// sys_import_set_row base is reached, so that base table's own fields are never included.
		/// The first definition of an element wins, so a child table's field overrides the parent's
		/// field of the same name.
		/// </summary>
		private IEnumerable<FieldInfo> GetFields(TableReference table)
		{
			var fieldMap = new Dictionary<string, FieldInfo>();

			while (table != null && table.Name != "sys_import_set_row")
			{
				foreach (var field in _clientFactory.GetSystemDictionary().GetFieldsForTable(table.Name).Where(x => !fieldMap.ContainsKey(x.Element)))
				{
					fieldMap[field.Element] = field;
				}

				table = GetParentTable(table);
			}

			return fieldMap.Values;
		}

		/// <summary>
		/// Choices found on this table are added to matching fields. Fields that still have no
		/// choices are retried on the parent, recursively, until there is no parent. Unlike
		/// GetFields, this walk does not stop at sys_import_set_row.
		/// </summary>
		private void UpdateChoices(TableReference table, IEnumerable<FieldInfo> fields)
		{
			if (table == null)
				return;

			var choices = _clientFactory.GetSystemChoices().GetChoicesForTable(table.Name).ToList();

			foreach (var field in fields)
			{
				field.Choices.AddRange(choices.Where(x => x.Element == field.Element));
			}

			var childFields = fields.Where(x => !x.HasChoices).ToList();
			UpdateChoices(GetParentTable(table), childFields);
		}

		private void UpdateLabels(TableReference table, IEnumerable<FieldInfo> fields)
		{
			if (table == null)
				return;

			var labelMap = _clientFactory.GetSystemDocumentation().GetFieldLabelMap(table.Name);

			foreach (var field in fields)
			{
				if(labelMap.TryGetValue(field.Element, out var doc))
				{
					field.Label = doc.Label;
					field.Hint = doc.Hint;
				}
			}

			// A Label still equal to its Element counts as unlabelled, and those fields are
			// retried on the parent table.
			var childFields = fields.Where(x => x.Label == x.Element).ToList();
			UpdateLabels(GetParentTable(table), childFields);
		}

		private IEnumerable<ViewTableInfo> GetDatabaseViewTables()
		{
			var viewTables = new SystemDatabaseViewTables(_clientFactory.GetServiceNowClient("sys_db_view_table"));
			return viewTables.GetAllViews();
		}

		private IEnumerable<ViewInfo> GetDatabaseViews()
		{
			var dbViews = new SystemDatabaseViews(_clientFactory.GetServiceNowClient("sys_db_view"));
			return dbViews.GetAllViews();
		}

		private static void ReadXmlFile<T>(string path, out T item)
		{
			var serializer = new XmlSerializer(typeof(T));

			item = serializer.DeserializeFromFile<T>(path);
		}

		private static void SaveToFile<T>(string path, T item)
		{
			EnsureDirectory(path);

			var serializer = new XmlSerializer(typeof(T));
			serializer.SerializeToFile(item, path);
		}

		/// <summary>
		/// Throws ArgumentException when the path has no directory part. For example, an empty
		/// WorkingDirectory makes Path.Combine return a bare file name.
		/// </summary>
		private static void EnsureDirectory(string path)
		{
			var directory = Path.GetDirectoryName(path);
			if (directory == null || directory.IsNullOrEmpty())
				throw new ArgumentException("Invalid path");

			if (Directory.Exists(directory))
				return;

			Directory.CreateDirectory(directory);
		}
	}
}
