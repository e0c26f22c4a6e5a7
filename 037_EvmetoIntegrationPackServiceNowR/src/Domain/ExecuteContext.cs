/*
 * Carries out the ServiceNow activities for one Orchestrator request: deleting, inserting and
 * updating records, querying and counting them, monitoring a table, moving attachments and
 * inserting import sets. The constructor builds a client factory, explorer, attachment service,
 * import set service and logger, all sharing one REST client, and every table operation turns the
 * user-facing table name into a system name first. Field metadata comes from the explorer and is
 * used both to turn request filters and order-by labels into an encoded query and to publish
 * results. Results go to the activity response through RecordPublisher or ImportSetPublisher, and
 * the record count returned is what the caller reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class ExecuteContext
    {
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;
        private readonly IServiceNowClientFactory _clientFactory;
        private readonly IServiceNowExplorer _explorer;
        private readonly IAttachmentService _attachmentService;
        private readonly IImportSetService _importSetService;
        private readonly ServiceNowConfig _config;
        private readonly IActivityLogger _logger;
        private readonly IRestClient _restClient;

        /// <summary>
        /// The REST client passed in here is shared by the client factory, the attachment service,
        /// the import set service and IdentifyAndReconcile. Logging goes through the same response
        /// that results are published to.
        /// </summary>
        public ExecuteContext(IActivityRequest request, IActivityResponse response, IRestClient restClient, ServiceNowConfig config)
        {
            _request = request;
            _response = response;
            _restClient = restClient;
            _clientFactory = new ServiceNowClientFactory(restClient);
            _explorer = new ServiceNowExplorer(config, _clientFactory);
            _attachmentService = new AttachmentService(restClient);
            _importSetService = new ImportSetService(restClient);
            _config = config;
            _logger = new ActivityLogger("ServiceNow", response);
        }

        public IFilterCollection Filters => _request.Filters;

        /// <summary>
        /// An input missing from the request gives NullRuntimeValue.Instance instead of throwing,
        /// so callers can read optional inputs without checking first.
        /// </summary>
        public IRuntimeValue GetValue(string name)
        {
            return _request.Inputs.TryGetValue(name, out var value)
                ? value
                : NullRuntimeValue.Instance;
        }

        public void DeleteRecord(string tableName, string sysId)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);
            var client = GetTableClient(systemName);

            LogInfo("Delete from " + systemName + " where sys_id = " + sysId);
            client.DeleteRecord(sysId);
            LogInfo("Deleted from " + systemName + " where sys_id = " + sysId);
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated: no folder is
        /// created, no log line is written and no file is downloaded. Each attachment is written to
        /// disk before its PublishedAttachment is yielded, so stopping partway leaves only the
        /// files already reached.
        /// </summary>
        public IEnumerable<PublishedAttachment> DownloadAttachment(
            string tableName,
            string sysId,
            string fileMask,
            string destFolder)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);
            LogInfo("Retrieving attachment information for " + systemName + " record with sys_id = " + sysId + ".");

            // Missing folders are created, including any missing parent folders, so a fresh
            // destination path works without setup.
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }

            var attachments = ListAttachments(systemName, sysId, fileMask);
            foreach (var attachment in attachments)
            {
                DownloadAttachment(attachment, destFolder);
                yield return new PublishedAttachment(attachment, destFolder);
            }
        }

        /// <summary>
        /// A null or empty mask returns every attachment on the record. Otherwise the mask becomes
        /// a regular expression tested against each FileName, and the Where filter runs lazily as
        /// the caller enumerates.
        /// </summary>
        private IEnumerable<Attachment> ListAttachments(string tableName, string sysId, string fileMask)
        {
            var attachments = _attachmentService.ListAttachments(tableName, sysId);
            if (fileMask.IsNullOrEmpty())
            {
                return attachments;
            }

            var fileMaskRegex = FindFilesPatternToRegex.Convert(fileMask);
            return attachments.Where(x => fileMaskRegex.IsMatch(x.FileName));
        }

        private void DownloadAttachment(Attachment attachment, string destFolder)
        {
            var content = _attachmentService.DownloadAttachment(attachment.SysId);

            LogInfo("Downloading attachment " + attachment.FileName + " to " + destFolder + ".");
            File.WriteAllBytes(GetAttachmentPath(destFolder, attachment.FileName), content);
            LogInfo("Attachment download successfull.");
        }

        /// <summary>
        /// Stops attachment names from writing outside the destination. For example, destFolder
        /// C:\out with file name ..\x.txt resolves to C:\x.txt, which does not start with C:\out\,
        /// so it throws.
        /// </summary>
        private static string GetAttachmentPath(string destFolder, string fileName)
        {
            var baseFolder = Path.GetFullPath(destFolder);
            var filePath = Path.GetFullPath(Path.Combine(baseFolder, fileName));
            // The trailing separator matters: without it, C:\outside\x.txt would pass a check
            // against the prefix C:\out.
            var basePrefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? baseFolder
                : baseFolder + Path.DirectorySeparatorChar;

            if (!filePath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("The attachment file name " + fileName + " resolves to a location outside of " + destFolder + ".");
            }

            return filePath;
        }

        /// <summary>
        /// Builds the encoded query from the request's filter criteria and wraps it in a
        /// QueryRecordsCommand. The field list is loaded once and reused for the query, the
        /// order-by lookup and publishing.
        /// </summary>
        public int GetRecords(GetRecordsCommand command)
        {
            var systemName = ServiceNowUtils.ParseTableName(command.TableName);
            var fields = _explorer.ListFields(systemName).ToList();

            var queryCommand = new QueryRecordsCommand(BuildQuery(systemName, fields), command);
            return GetRecords(queryCommand, systemName, fields);
        }

        /// <summary>
        /// The query string goes to the table client unchanged, so it must already be an encoded
        /// query.
        /// </summary>
        public int GetRecordCount(string tableName, string query)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);

            var client = GetTableClient(systemName);
            return client.GetRecordCount(query);
        }

        /// <summary>
        /// Unlike the overload above, this one builds the encoded query from the given filter
        /// criteria, and BuildQuery loads the field list itself.
        /// </summary>
        public int GetRecordCount(string tableName, IEnumerable<IFilterCriteria> filters)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);

            var query = BuildQuery(systemName, filters);
            var client = GetTableClient(systemName);
            return client.GetRecordCount(query);
        }

        /// <summary>
        /// The filters are matched to fields by label, and any unknown label throws before a query
        /// is sent.
        /// </summary>
        private string BuildQuery(string systemName, IEnumerable<IFilterCriteria> filters)
        {
            var fields = _explorer.ListFields(systemName).ToList();

            var filterCriteriaBuilder = new FilterCriteriaBuilder();
            var filterCriterias = filterCriteriaBuilder.BuildFilterCriteria(filters, systemName, fields);

            var queryBuilder = new QueryBuilder(fields);
            queryBuilder.AddCriteria(filterCriterias);

            return queryBuilder.BuildQuery();
        }

        private string BuildQuery(string systemName, IList<FieldInfo> fields)
        {
            var filterCriteriaBuilder = new FilterCriteriaBuilder();
            var filterCriterias = filterCriteriaBuilder.BuildFilterCriteria(_request, systemName, fields);

            var queryBuilder = new QueryBuilder(fields);
            queryBuilder.AddCriteria(filterCriterias);

            return queryBuilder.BuildQuery();
        }

        public int GetRecords(QueryRecordsCommand command)
        {
            var systemName = ServiceNowUtils.ParseTableName(command.TableName);
            var fields = _explorer.ListFields(systemName).ToList();

            return GetRecords(command, systemName, fields);
        }

        /// <summary>
        /// Receives the command's encoded query, paging values, sort direction and display-value
        /// setting and passes them to the table client as they are. Only the order-by label is
        /// translated here. It returns the number of records published.
        /// </summary>
        private int GetRecords(QueryRecordsCommand command, string systemName, ICollection<FieldInfo> fields)
        {
            var client = GetTableClient(systemName);

            LogInfo("Retrieving records from the " + systemName + " table with query " + command.EncodedQuery + ".");

            var systemFiledName = GetSystemFiledName(command, systemName, fields);
            var records = client.GetRecords(
                command.EncodedQuery,
                command.FirstRow,
                command.Limit,
                systemFiledName,
                command.AscendingOrder,
                command.DisplayValue);

            LogInfo("Finished retrieving records from the " + systemName + " table.");

            return Publish(records, fields);
        }

        /// <summary>
        /// OrderBy holds a field label, which is turned into the field's element name. A null or
        /// empty OrderBy is passed through unchanged, and an unknown label throws
        /// FieldNotFoundException.
        /// </summary>
        private static string GetSystemFiledName(GetRecordsCommand command, string systemName, IEnumerable<FieldInfo> fields)
        {
            return !command.OrderBy.IsNullOrEmpty() ? FilterCriteriaBuilder.GetFieldByLabel(systemName, fields, command.OrderBy).Element : command.OrderBy;
        }

        /// <summary>
        /// Field values come from all request inputs, formatted by the builder from
        /// GetRecordBuilder, and the new record's sys_id is published as Sys ID.
        /// </summary>
        public void InsertRecord(string tableName)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);
            var client = GetTableClient(systemName);
            var fields = _explorer.ListFields(systemName);

            var record = GetRecordBuilder(fields);
            record.AddInputs(_request.Inputs);

            LogInfo("Inserting record into " + systemName + " table.");
            var sysId = client.InsertRecord(record.Build());

            LogInfo("Inserted record with sys_id " + sysId + " into " + systemName + " table.");
            _response.Publish("Sys ID", sysId);
        }

        /// <summary>
        /// Filtering and polling are left to TableMonitor, which receives the request's filters and
        /// a fresh FilterCriteriaBuilder. Its result is published with the same field list that was
        /// used to interpret the filters.
        /// </summary>
        public int MonitorRecords(MonitorRecordsCommand command)
        {
            var systemName = ServiceNowUtils.ParseTableName(command.TargetName);

            var client = GetTableClient(systemName);
            var fields = _explorer.ListFields(systemName).ToList();
            var filterCriteriaBuilder = new FilterCriteriaBuilder();
            var tableMonitor = new TableMonitor(systemName, client, fields, _request.Filters, filterCriteriaBuilder, _logger);

            var result = tableMonitor.Execute(command);
            return Publish(result, fields);
        }

        /// <summary>
        /// The whole file is read into memory before upload. The attachment name is the file name
        /// alone, without its folder, and the published attachment points at the source file's
        /// folder.
        /// </summary>
        public PublishedAttachment UploadAttachment(InsertAttachmentCommand command)
        {
            var systemName = ServiceNowUtils.ParseTableName(command.TargetTable);

            var content = File.ReadAllBytes(command.FilePath);
            var attachmentDto = new AttachmentUploadInfo
            {
                TableName = systemName,
                TableSysId = command.Target,
                AttachmentFileName = Path.GetFileName(command.FilePath),
                ContentType = command.ContentType,
                Attachment = content
            };

            var attachment = _attachmentService.UploadAttachment(attachmentDto);
            return new PublishedAttachment(attachment, Path.GetDirectoryName(command.FilePath));
        }

        public void UpdateRecord(string tableName, string sysId)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);
            var client = GetTableClient(systemName);
            var fields = _explorer.ListFields(systemName);

            var record = GetRecordBuilder(fields);
            record.AddInputs(_request.Inputs);

            LogInfo("Update " + systemName + " record with sys_id " + sysId + ".");
            client.UpdateRecord(record.Build());

            LogInfo("Updated " + systemName + " record with sys_id " + sysId);
        }

        public string IdentifyAndReconcile(string payload)
        {
            LogInfo("Invoking identification and reconciliation");
            return _restClient.IdentifyAndReconcile(payload);
        }

        /// <summary>
        /// Import set fields come from the import set explorer's FieldsForInsert instead of
        /// ListFields. The return value is the number of result entries in the response.
        /// </summary>
        public int InsertImportSet(string tableName)
        {
            var systemName = ServiceNowUtils.ParseTableName(tableName);
            var fields = _explorer.GetImportSetExplorer(systemName).FieldsForInsert;

            var record = GetRecordBuilder(fields);
            record.AddInputs(_request.Inputs);

            LogInfo("Inserting record into import set table " + systemName + ".");
            var response = _importSetService.InsertImportSet(systemName, record.Build());
            LogInfo("Import set insert successfull");

            return Publish(response);
        }

        private int Publish(InsertImportSetResponse response)
        {
            var publisher = new ImportSetPublisher(_response);
            return publisher.Publish(response);
        }

        public int Publish(IEnumerable<IDataTransferObject> records, ICollection<FieldInfo> fields)
        {
            var publisher = new RecordPublisher(_response);
            return publisher.Publish(records, fields);
        }

        public void LogInfo(string message)
        {
            _logger.LogInfo(message);
        }

        /// <summary>
        /// Dates in inputs are read in the display format taken from the ServiceNow config.
        /// </summary>
        internal RecordBuilder GetRecordBuilder(IEnumerable<FieldInfo> fields)
        {
            var formatProvider = new DateTimeFormatProvider(_config, DateTimeFormatProvider.FormatType.DisplayFormat);
            return new RecordBuilder(fields, formatProvider);
        }

        /// <summary>
        /// Every table operation gets its client here from the shared factory, keyed by system
        /// name.
        /// </summary>
        internal IServiceNowTableClient GetTableClient(string systemName)
        {
            return _clientFactory.GetServiceNowClient(systemName);
        }
    }
}
