using Evmeto.IntegrationPack.ServiceNow.Activities;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Encapsulates the logic for dealing with service now.
    /// </summary>
    public class ServiceNowProvider : IServiceNowProvider
    {
        private readonly object _lock = new object();
        private readonly IServiceNowClientFactory _clientFactory;
        private readonly Lazy<TargetReference> _targetReference;

        /// <summary>
        /// Creates a new instance of the <see cref="ServiceNowProvider"/> class.
        /// </summary>
        /// <param name="configuration">Holds the target information for table/view XML generation.</param>
        /// <param name="clientFactory">Creates dynamic clients, which are used to consume ServiceNow services.</param>
        public ServiceNowProvider(ServiceNowOptions configuration, IServiceNowClientFactory clientFactory)
        {
            _clientFactory = clientFactory;
            Configuration = configuration;
            // The reference is built on first use, not here, so constructing the provider makes no
            // service calls and touches no files.
            _targetReference = new Lazy<TargetReference>(LoadTargetReference);
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        public ServiceNowOptions Configuration { get; set; }

        /// <summary>
        /// Gets the target reference.
        /// </summary>
        public TargetReference TargetReference
        {
            // First access either reads the cached XML file or queries the instance and writes
            // that file; later reads reuse the same object for the provider's lifetime.
            get { return _targetReference.Value; }
        }

        /// <summary>
        /// Gets the name of the system.
        /// </summary>
        /// <param name="table">The table.</param>
        public string GetSystemName(string table)
        {
            return TargetReference.GetSystemName(table);
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <param name="name">The name.</param>
        public string GetDisplayName(string name)
        {
            var match = TargetReference.FindTableByNameOrLabel(name);
            if (match != null)
            {
                return match.Label;
            }
            return string.Empty;
        }

        /// <summary>
        /// Determines whether the specified name is database view.
        /// </summary>
        /// <param name="name">The name.</param>
        public bool IsDatabaseView(string name)
        {
            return TargetReference.IsDatabaseView(name);
        }

        /// <summary>
        /// Gets the table labels.
        /// </summary>
        public IEnumerable<string> GetTableDisplayNames()
        {
            // Tables whose parent is sys_import_set_row are import sets and are listed by
            // GetImportSets instead, so the two lists never overlap.
            return TargetReference
                .Tables
                .Where(table => table.Parent != "sys_import_set_row")
                .Select(table => ServiceNowUtils.GetTableNameForDisplay(table.Name, table.Label))
                .Distinct();
        }

        /// <summary>
        /// Gets the import sets.
        /// </summary>
        public IEnumerable<string> GetImportSets()
        {
            return TargetReference
                .Tables
                .Where(table => table.Parent == "sys_import_set_row")
                .Select(table => ServiceNowUtils.GetTableNameForDisplay(table.Name, table.Label))
                .Distinct();
        }

        /// <summary>
        /// Gets the view display names.
        /// </summary>
        public IEnumerable<string> GetViewDisplayNames()
        {
            return TargetReference
                .Views
                .Select(view => ServiceNowUtils.GetTableNameForDisplay(view.Name, view.Label))
                .Distinct();
        }

        /// <summary>
        /// Gets the configured ServiceNow date time format
        /// </summary>
        public string GetServiceNowDateTimeFormat()
        {
            var props = _clientFactory.GetSystemProperties();
            return props.GetDateTimeFormat();
        }

        /// <summary>
        /// Gets the configured ServiceNow date format
        /// </summary>
        public string GetServiceNowDateFormat()
        {
            var props = _clientFactory.GetSystemProperties();
            return props.GetDateFormat();
        }

        /// <summary>
        /// Gets the configured ServiceNow time format
        /// </summary>
        public string GetServiceNowTimeFormat()
        {
            var props = _clientFactory.GetSystemProperties();
            return props.GetTimeFormat();
        }

        /// <summary>
        /// Gets the current user's date time format. Falls back to the instance default if the user's format is not set.
        /// </summary>
        public string GetCurrentUserDateTimeFormat()
        {
            var user = GetSystemUser();
            // Date and time fall back independently, so a user with only a date format set still
            // gets the instance time format.
            var dateFormat = string.IsNullOrEmpty(user.DateFormat) ? GetServiceNowDateFormat() : user.DateFormat;
            var timeFormat = string.IsNullOrEmpty(user.TimeFormat) ? GetServiceNowTimeFormat() : user.TimeFormat;
            // For example, "yyyy-MM-dd" and "HH:mm:ss" join as "yyyy-MM-dd HH:mm:ss" with a single
            // space.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", dateFormat, timeFormat);
        }

        /// <summary>
        /// Gets the configured system user.
        /// </summary>
        public ServiceNowUser GetSystemUser()
        {
            return GetSystemUser(Configuration.UserName);
        }

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="sysId">The system unique identifier.</param>
        /// <returns></returns>
        public IEnumerable<Attachment> GetAttachments(string tableName, string sysId)
        {
            return _clientFactory.GetSystemAttachments().GetAttachments(tableName, sysId);
        }

        /// <summary>
        /// Gets to the attachment document chunks.
        /// </summary>
        /// <param name="attachmentId">The attachment identifier.</param>
        /// <returns></returns>
        public IEnumerable<AttachmentDoc> GetAttachmentDocs(string attachmentId)
        {
            return _clientFactory.GetAttachmentDocs().GetAttachmentDocs(attachmentId);
        }

        /// <summary>
        /// Gets the specified system user.
        /// </summary>
        /// <param name="userName">The user's username.</param>
        public ServiceNowUser GetSystemUser(string userName)
        {
            var service = _clientFactory.GetSystemUsersService();
            return service.GetUser(userName);
        }

        /// <summary>
        /// Gets the system web services.
        /// </summary>
        public IEnumerable<SystemWebService> GetSystemWebServices()
        {
            return _clientFactory.GetSystemWebServices().FindAllWebServices();
        }

        /// <summary>
        /// Gets the system web service inputs.
        /// </summary>
        /// <param name="name">The web service's name.</param>
        public IEnumerable<string> GetSystemWebServiceInputs(string name)
        {
            var webService = GetSystemWebService(name);
            return _clientFactory.GetSystemWebServicesInputParameters().FindParameterNames(webService);
        }

        /// <summary>
        /// Gets the system web service outputs.
        /// </summary>
        /// <param name="name">The web service's name.</param>
        public IEnumerable<string> GetSystemWebServiceOutputs(string name)
        {
            var webService = GetSystemWebService(name);
            return _clientFactory.GetSystemWebServicesOutputParameters().FindParameterNames(webService);
        }

        /// <summary>
        /// Gets the system web service.
        /// </summary>
        /// <param name="name">The web service's unique identifier.</param>
        public SystemWebService GetSystemWebService(string name)
        {
            return _clientFactory.GetSystemWebServices().FindWebService(name);
        }

        /// <summary>
        /// Gets the associated transform map for a table
        /// </summary>
        /// <param name="sourceTable">The source table</param>
        public IEnumerable<TransformMap> GetTransformMapsForTable(string sourceTable)
        {
            // Locate all "Transform Map" entries which target this table as the source
            var entryClient = _clientFactory.GetTransformMapClient();
            // The yield below makes this method lazy: nothing is queried until the caller
            // enumerates the result.
            var maps = entryClient.GetTransformMapsForSourceTable(sourceTable);

            // Get all matching transform entries
            var transformEntryClient = _clientFactory.GetTransformEntryClient();
            foreach (var map in maps)
            {
                var entries = transformEntryClient.GetMapEntries(map.SysId);
                // Entries are appended to each map as it is yielded, so enumerating the same maps
                // twice would add them twice.
                map.TransformEntries.AddRange(entries);
                yield return map;
            }
        }

        /// <summary>
        /// Gets the table or view client.
        /// </summary>
        /// <param name="name">The table's or view's name.</param>
        public ITableOrViewClient GetTableOrViewClient(string name)
        {
            var systemName = GetSystemName(name);
            var fieldMap = GetFieldMap(systemName);
            var webService = GetWebServiceClient(systemName);
            return new TableOrViewClient(fieldMap, webService);
        }

        /// <summary>
        /// Gets the import set client.
        /// </summary>
        /// <param name="name">The import set's name.</param>
        public IImportSetClient GetImportSetClient(string name)
        {
            var systemName = GetSystemName(name);
            var fieldMap = GetFieldMap(systemName);
            var webService = GetWebServiceClient(systemName);
            var client = new ImportSetClient(fieldMap, webService);

            // Each transform map adds one target table, so TransformMaps and TargetTables stay the
            // same length and in matching order.
            foreach (var transformMap in GetTransformMapsForTable(systemName))
            {
                var table = GetTableInfo(transformMap.TargetTable);
                client.TransformMaps.Add(transformMap);
                client.TargetTables.Add(table);
            }

            return client;
        }

        /// <summary>
        /// Determines whether the table is an import set.
        /// </summary>
        /// <param name="tableName">The name.</param>
        public bool IsImportSetTable(string tableName)
        {
            var table = TargetReference.FindTableByNameOrLabel(tableName);
            return table != null && table.Parent == "sys_import_set_row";
        }

        /// <summary>
        /// Runs the scripted web service.
        /// </summary>
        /// <param name="webService">The web service.</param>
        /// <param name="inputs">The input parameters.</param>
        /// <returns>The response.</returns>
        public ScriptedWebServiceResponse RunScriptedWebService(SystemWebService webService, IDictionary<string, string> inputs)
        {
            // Only scripted web service runs are serialised through this lock; other calls on the
            // provider take no lock.
            lock (_lock)
            {
                var client = _clientFactory.GetSystemWebServiceClient(webService);
                return client.Run(inputs);
            }
        }

        /// <summary>
        /// Gets the parent table.
        /// </summary>
        /// <param name="table">The table.</param>
        private TableReference GetParentTable(TableReference table)
        {
            if (!string.IsNullOrEmpty(table.Parent))
            {
                return TargetReference.FindTableByName(table.Parent);
            }
            return null;
        }

        /// <summary>
        /// Gets the web service client.
        /// </summary>
        /// <param name="tableName">The name of the table service.</param>
        /// <param name="displayValue">Determines if values are concerted to their display values.</param>
        private IDirectWebServiceClient GetWebServiceClient(string tableName, bool displayValue = true)
        {
            return _clientFactory.GetTableOrViewClient(tableName, displayValue);
        }

        /// <summary>
        /// Gets a table's names.
        /// </summary>
        private IEnumerable<TableReference> GetTables()
        {
            var labels = _clientFactory.GetSystemDocumentation().GetTableLabelMap();
            var allTables = _clientFactory.GetSystemObjects().FindAllTables();
            // ToDictionary throws if two tables share an Id.
            var tableIdMap = allTables.Where(x => !x.Id.IsNullOrEmpty()).ToDictionary(x => x.Id, x => x.Name);
            // Grouping by name keeps only the first parent when a name appears more than once,
            // where ToDictionary alone would throw.
            var tableParentMap = allTables
                .Where(x => !x.Parent.IsNullOrEmpty())
                .Where(x => !x.Name.IsNullOrEmpty())
                .GroupBy(x => x.Name)
                .ToDictionary(x => x.Key, x => x.First().Parent);
            var tableNames = _clientFactory.GetSystemDictionary().GetTableNames();
            foreach (var name in tableNames)
            {
                var table = new TableReference { Name = name };
                SysDocumentationRecord label;
                if (labels.TryGetValue(name, out label))
                {
                    table.Label = label.Label;
                }

                string parentId;
                if (tableParentMap.TryGetValue(name, out parentId))
                {
                    string parentName;
                    // A table whose parent id matches no known table is returned without a parent
                    // rather than skipped.
                    if (tableIdMap.TryGetValue(parentId, out parentName))
                    {
                        table.Parent = parentName;
                    }
                }

                yield return table;
            }
        }

        /// <summary>
        /// Loads the target reference.
        /// </summary>
        public TargetReference LoadTargetReference()
        {
            TargetReference result;
            var directory = Configuration.Domain ?? string.Empty;
            // The cache file is reused whenever it exists and is never refreshed here, so schema
            // changes on the instance need the file removed. A null Domain gives the working
            // directory itself.
            var path = Path.Combine(Configuration.WorkingDirectory, directory, "TablesAndViews_v4.xml");
            if (File.Exists(path))
            {
                ReadXmlFile(path, out result);
                return result;
            }
            result = new TargetReference();
            // Sorting by name keeps the saved XML in a stable order between runs.
            result.Tables.AddRange(GetTables().OrderBy(x => x.Name));
            result.Views.AddRange(GetViews().OrderBy(x => x.Name));
            SaveToFile(path, result);
            return result;
        }

        private IEnumerable<ViewInfo> GetViews()
        {
            var viewTables = GetDatabaseViewTables().ToList();
            var result = GetDatabaseViews().ToList();
            foreach (var view in result)
            {
                // Views are matched to their tables by view name; a view with no matching rows
                // keeps an empty table list.
                var tables = viewTables.Where(viewTable => viewTable.View == view.Name);
                view.Tables.AddRange(tables);
                yield return view;
            }
        }

        /// <summary>
        /// Gets the field map.
        /// </summary>
        /// <param name="target">The target.</param>
        private FieldMap GetFieldMap(string target)
        {
            // Views take their fields from each member table; plain tables use their own fields
            // plus inherited ones.
            return !TargetReference.IsDatabaseView(target) ? GetTableFieldMap(target) : GetViewFieldMap(target);
        }

        /// <summary>
        /// Gets the field map for a database view.
        /// </summary>
        /// <param name="target">The target view name.</param>
        private FieldMap GetViewFieldMap(string target)
        {
            var result = new FieldMap(target);
            // FindView is not checked for null here, so the target is expected to be a known view.
            var view = TargetReference.FindView(target);
            foreach (var viewTable in view.Tables)
            {
                var table = GetTableInfo(viewTable.Table);
                // The label is set after loading, so it applies to the returned schema but is not
                // written to its cache file.
                table.Label = GetDisplayName(table.TableName);
                result.AddDatabaseViewTable(table, viewTable.VariablePrefix);
            }
            return result;
        }

        /// <summary>
        /// Gets the field map for a simple table.
        /// </summary>
        /// <param name="target">The target table name.</param>
        private FieldMap GetTableFieldMap(string target)
        {
            var result = new FieldMap(target);
            var table = GetTableInfo(target);
            result.AddTable(table);
            return result;
        }

        /// <summary>
        /// Gets the table information.
        /// </summary>
        public TableSchema GetTableInfo(string name)
        {
            TableSchema result;
            var directory = Configuration.Domain ?? string.Empty;
            // Each table schema gets its own cache file, named after the name as passed in.
            var path = Path.Combine(Configuration.WorkingDirectory, directory, name + "_v3.xml");
            if (File.Exists(path))
            {
                ReadXmlFile(path, out result);
                return result;
            }
            result = CreateTableSchema(name);
            SaveToFile(path, result);
            return result;
        }

        /// <summary>
        /// Creates the table schema.
        /// </summary>
        /// <param name="tableName">The table's name.</param>
        public TableSchema CreateTableSchema(string tableName)
        {
            var table = TargetReference.FindTableByNameOrLabel(tableName);
            // Labels and choices below are applied to these same field objects, so they must run
            // before the fields go into the schema.
            var fields = GetFields(table).OrderBy(x => x.Element);
            UpdateLabels(table, fields);
            UpdateChoices(table, fields);
            var result = new TableSchema(tableName);
            result.AddFields(fields);
            return result;
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="table">The table.</param>
        private IEnumerable<FieldInfo> GetFields(TableReference table)
        {
            return GetAllFields(table);
        }

        /// <summary>
        /// Gets all field, including those on parents..
        /// </summary>
        /// <param name="table">The table.</param>
        private IEnumerable<FieldInfo> GetAllFields(TableReference table)
        {
            var fieldMap = new Dictionary<string, FieldInfo>();

            // Import sets have generic objects and don't include the underlying structure,
            // so stop at the import sets & don't enumerate its fields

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
        /// Updates the choices.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="fields">The fields.</param>
        private void UpdateChoices(TableReference table, IEnumerable<FieldInfo> fields)
        {
            if (table == null)
            {
                return;
            }

            // Choices are loaded once per table and then filtered per field.
            var choices = _clientFactory.GetSystemChoices().GetChoicesForTable(table.Name).ToList();
            foreach (var field in fields)
            {
                field.Choices.AddRange(choices.Where(x => x.Element == field.Element));
            }

            var parent = GetParentTable(table);
            // Only fields still without choices are passed up, so a child's choices are never
            // mixed with its parent's.
            UpdateChoices(parent, fields.Where(x => !x.HasChoices));
        }

        /// <summary>
        /// Updates the labels.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="fields">The fields.</param>
        private void UpdateLabels(TableReference table, IEnumerable<FieldInfo> fields)
        {
            if (table == null)
            {
                return;
            }

            var labels = _clientFactory.GetSystemDocumentation().GetFieldLabelMap(table.Name);
            foreach (var field in fields)
            {
                SysDocumentationRecord record;
                if (labels.TryGetValue(field.Element, out record))
                {
                    field.Label = record.Label;
                    field.Hint = record.Hint;
                }
            }

            var parent = GetParentTable(table);
            // A label equal to the element name is treated as unresolved, so only those fields are
            // looked up again on the parent.
            UpdateLabels(parent, fields.Where(x => x.Label == x.Element));
        }

        /// <summary>
        /// Gets all view tables.
        /// </summary>
        private IEnumerable<ViewTableInfo> GetDatabaseViewTables()
        {
            var client = new SystemDatabaseViewTables(GetWebServiceClient("sys_db_view_table"));
            return client.GetAllViews();
        }

        /// <summary>
        /// Gets all views.
        /// </summary>
        private IEnumerable<ViewInfo> GetDatabaseViews()
        {
            var client = new SystemDatabaseViews(GetWebServiceClient("sys_db_view"));
            return client.GetAllViews();
        }

        /// <summary>
        /// Reads the XML file.
        /// </summary>
        /// <typeparam name="T">The return type</typeparam>
        /// <param name="path">The path.</param>
        /// <param name="item">The deserialized XML.</param>
        private static void ReadXmlFile<T>(string path, out T item)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            item = serializer.DeserializeFromFile<T>(path);
        }

        /// <summary>
        /// Writes the XML file.
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="path">The path.</param>
        /// <param name="item">The item.</param>
        private static void SaveToFile<T>(string path, T item)
        {
            // The domain subdirectory may not exist yet on first use.
            var dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            serializer.SerializeToFile(item, path);
        }
    }
}
