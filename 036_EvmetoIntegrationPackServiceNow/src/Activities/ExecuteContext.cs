/*
 * Carries the per-run state of an activity (provider, request, response and a logger bound to the
 * response) and implements each ServiceNow operation the activities call. Most operations share
 * one path: resolve a table display name to its system name, get a table, view or import-set
 * client from the provider, build a record from the request inputs, send it, and publish what
 * comes back through the response. Attachments are written to disk from ordered base64 chunks,
 * through a temporary file that is then moved or gunzipped into place.
 */
using FindFilesPatternToRegex = Evmeto.IntegrationLibrary.ServiceNow.Extensions.FindFilesPatternToRegex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    /// <summary>
    /// Built once per activity run; every method reads from the same request and publishes to the
    /// same response.
    /// </summary>
    public class ExecuteContext
    {
        private readonly IServiceNowProvider _provider;
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;
        private readonly IActivityLogger _logger;

        public ExecuteContext(IServiceNowProvider provider, IActivityRequest request, IActivityResponse response)
        {
            _provider = provider;
            _request = request;
            _response = response;
            // The logger writes through the same response object that receives the published
            // outputs.
            _logger = new ActivityLogger("ServiceNow", response);
        }

        public IInputCollection Inputs => _request.Inputs;

        public IRuntimeValue GetValue(string name)
        {
            // An absent input yields the shared null runtime value instead of null, so callers can
            // chain AsString and similar calls without a null check.
            return _request.Inputs.TryGetValue(name, out var value) ? value : NullRuntimeValue.Instance;
        }

        public void DeleteRecord(string tableName, string sysId)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);

            LogInfo("Delete from {0} where sys_id = {1}", table, sysId);

            var client = GetTableClient(table);
            client.DeleteRecord(sysId);
        }

        /// <summary>
        /// As an iterator, none of this body runs until the result is enumerated, including the
        /// directory creation and the log line.
        /// </summary>
        public IEnumerable<PublishedAttachment> DownloadAttachment(string tableName, string sysId, string fileMask, string destinationFolder)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);

            LogInfo("Retrieving attachment information for {0} record with sys_id = {1}.", table, sysId);

            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }

            var attachments = ListAttachments(table, sysId, fileMask);

            foreach (var attachment in attachments)
            {
                // The file is fully written before its item is yielded, so a consumer that sees a
                // published attachment can rely on the file being on disk.
                DownloadAttachmentDocuments(attachment, destinationFolder);

                yield return new PublishedAttachment(attachment, destinationFolder);
            }
        }

        private IEnumerable<Attachment> ListAttachments(string tableName, string sysId, string fileMask)
        {
            var attachments = _provider.GetAttachments(tableName, sysId);

            // A null or empty mask returns the provider's list unfiltered.
            if (fileMask.IsNullOrEmpty())
                return attachments;

            // The mask is turned into a regular expression and tested against each attachment's
            // file name; the filter is applied lazily as the caller enumerates.
            var regex = FindFilesPatternToRegex.Convert(fileMask);
            return attachments.Where(x => regex.IsMatch(x.FileName));
        }

        private void DownloadAttachmentDocuments(Attachment attachment, string destinationFolder)
        {
            // An attachment arrives as several documents; sorting by Position restores the byte
            // order before the chunks are concatenated.
            var docs = _provider.GetAttachmentDocs(attachment.SysId).OrderBy(x => x.Position).ToList();

            LogInfo("Downloading attachment {0} to {1}.", attachment.FileName, destinationFolder);

            var targetFile = Path.Combine(destinationFolder, attachment.FileName);
            // The trailing separator keeps a sibling such as C:\out2 from passing as inside
            // C:\out. A file name like ..\x.txt resolves to the parent folder, fails the prefix
            // check and throws before anything is written.
            var baseFolder = Path.GetFullPath(destinationFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(targetFile).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The attachment file name '{0}' does not resolve to a location inside the destination folder.", attachment.FileName));

            // A random name in the destination folder keeps a partly written download from being
            // mistaken for the real file.
            var tmpFile = Path.Combine(destinationFolder, Path.GetRandomFileName());

            using (var stream = new FileStream(tmpFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Each document's Data is base64 decoded as the loop reaches it and appended in
                // position order.
                var chunks = docs.Select(x => Convert.FromBase64String(x.Data));

                foreach (var chunk in chunks)
                {
                    stream.Write(chunk, 0, chunk.Length);
                }
            }

            // Compressed attachments are gzip data and are expanded into the target; otherwise the
            // temp file already holds the final bytes.
            if (attachment.Compressed)
            {
                UnzipAttachment(tmpFile, targetFile);
                File.Delete(tmpFile);
            }
            else
            {
                // File.Move throws if targetFile already exists, so an existing file is removed
                // first. The compressed path overwrites it through FileMode.Create.
                File.Delete(targetFile);
                File.Move(tmpFile, targetFile);
            }
        }

        private static void UnzipAttachment(string sourcePath, string destinationPath)
        {
            // Decompression streams in 2048-byte blocks, so memory use does not grow with file
            // size.
            var buffer = new byte[2048];

            using (var fs = File.Open(sourcePath, FileMode.Open, FileAccess.Read))
            using (var stream = new GZipStream(fs, CompressionMode.Decompress))
            using (var outputStream = File.Open(destinationPath, FileMode.Create, FileAccess.ReadWrite))
            {
                int count;
                // Read returns 0 only at the end of the gzip stream; each iteration writes exactly
                // the bytes just read.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    outputStream.Write(buffer, 0, count);
                }
            }
        }

        /// <summary>
        /// The query is built from the activity's filters, limited to fields the table client marks
        /// for publishing, then paged by FirstRow and Limit. Returns how many records were
        /// published.
        /// </summary>
        public int GetRecords(GetRecordsCommand command)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(command.TargetName);

            var client = GetTableClient(table);

            var queryBuilder = new QueryBuilder(client.GetFieldsForPublishing());
            queryBuilder.AddFilters(_request.Filters);
            var query = queryBuilder.BuildQuery();

            LogInfo("Retrieving records from the {0} table with query {1}.", table, query);
            var records = client.GetRecords(query, command.FirstRow, command.Limit, command.OrderBy, command.AscendingOrder);

            return PublishRange(records);
        }

        /// <summary>
        /// Unlike the filter-based overload, the encoded query string is passed to ServiceNow
        /// unchanged.
        /// </summary>
        public int GetRecords(QueryRecordsCommand command)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(command.TargetName);
            var client = GetTableClient(table);
               
            LogInfo("Retrieving records from the {0} table with query {1}.", table, command.EncodedQuery);
            var records = client.GetRecords(command.EncodedQuery, command.FirstRow, command.Limit, command.OrderBy, command.AscendingOrder);

            return PublishRange(records);
        }

        /// <summary>
        /// After the insert the record is read back by its new sys_id, so the published outputs
        /// hold server-populated values rather than the inputs that were sent.
        /// </summary>
        public void InsertRecord(string tableName)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);

            LogInfo("Inserting record into {0} table.", table);
            var tableOrView = _provider.GetTableOrViewClient(table);
            var fields = tableOrView.GetFieldsForInsert();

            var recordBuilder = GetRecordBuilder(fields);
            recordBuilder.AddInputs(Inputs);

            var sysId = tableOrView.InsertRecord(recordBuilder.Build());

            LogInfo("Retrieving record from {0} table with sys_id {1}", table, sysId);
            var record = tableOrView.GetRecord(sysId);
            Publish(record);
        }

        /// <summary>
        /// One import can produce several responses; each is published as its own output set and
        /// their count is returned.
        /// </summary>
        public int ImportSet(string tableName)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);

            LogInfo("Inserting record into import set table {0}.", table);
            var tableOrView = _provider.GetImportSetClient(table);
            var fields = tableOrView.GetFieldsForInsert();

            var recordBuilder = GetRecordBuilder(fields);
            recordBuilder.AddInputs(Inputs);

            var responses = tableOrView.ImportSet(recordBuilder.Build());

            return PublishRange(responses);
        }

        /// <summary>
        /// Publishes one output set per response and returns how many there were.
        /// </summary>
        public int PublishRange(IEnumerable<ImportResponse> responses)
        {
            var count = 0;
            foreach (var response in responses)
            {
                Publish(response);
                count++;
            }

            return count;
        }

        public void Publish(ImportResponse response)
        {
            // The published keys are fixed names; a null property on the response is published as
            // a null value.
            var outputs = new Dictionary<string, string>
            {
                {"Table Name", response.TableName},
                {"Sys ID", response.SysId},
                {"Display Name", response.DisplayName},
                {"Display Value", response.DisplayValue},
                {"Import Status", response.Status},
                {"Import Status Message", response.StatusMessage},
            };

            _response.Publish(outputs);
        }

        public int MonitorRecords(MonitorRecordsCommand command)
        {
            // Monitoring and filtering are delegated to TableMonitor, which shares this run's
            // filters and logger; each matching record is published.
            var tableMonitor = new TableMonitor(_provider, _request.Filters, _logger);
            var records = tableMonitor.Execute(command);
            return PublishRange(records);
        }

        /// <summary>
        /// Only the service's declared inputs that are present on the request are forwarded;
        /// missing ones are left out rather than sent empty. The structured outputs are published
        /// and the raw SOAP response is returned.
        /// </summary>
        public string RunWebService(string serviceName)
        {
            LogInfo("Running scripted web service '{0}'.", serviceName);
          
            var ws = _provider.GetSystemWebService(serviceName);
            var wsInputs = _provider.GetSystemWebServiceInputs(serviceName);

            var inputs = new Dictionary<string, string>();
            foreach (var input in wsInputs)
            {
                if (_request.Inputs.TryGetValue(input, out var value))
                    inputs[input] = value.AsString();
            }

            ScriptedWebServiceResponse response = _provider.RunScriptedWebService(ws, inputs);

            var publisher = new ServiceNowRecordPublisher(_response);
            publisher.Publish(response.Outputs);

            return response.SoapResponse;
        }

        public void UploadAttachment(InsertAttachmentCommand command)
        {
            // The upload is a record inserted into ecc_queue with topic and agent
            // AttachmentCreator. Source is table:target, e.g. incident:<sys_id>, and name is file
            // name:content type, e.g. report.pdf:application/pdf.
            var eccQueue = GetTableClient("ecc_queue");

            var recordBuilder = GetRecordBuilder(eccQueue.GetFieldsForInsert());
            recordBuilder.AddInput("topic", "AttachmentCreator");
            recordBuilder.AddInput("agent", "AttachmentCreator");

            var table = ServiceNowUtils.GetSystemNameFromDisplayName(command.TargetTable);
            var source = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", table, command.Target);
            recordBuilder.AddInput("source", source);

            var name = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", Path.GetFileName(command.Attachment), command.ContentType);
            recordBuilder.AddInput("name", name);

            // The whole file is read into memory and base64 encoded into the payload field.
            var attachment = Convert.ToBase64String(File.ReadAllBytes(command.Attachment));

            recordBuilder.AddInput("payload", attachment);

            var sysId = eccQueue.InsertRecord(recordBuilder.Build());
            var record = eccQueue.GetRecord(sysId);
            Publish(record);
        }

        /// <summary>
        /// The record sent is built only from the request inputs; sysId is used here for logging
        /// and to read the record back for publishing.
        /// </summary>
        public void UpdateRecord(string tableName, string sysId)
        {
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);

            LogInfo("Update {0} record with sys_id {1}.", table, sysId);

            var tableOrView = GetTableClient(table);
          
            var fields = tableOrView.GetFieldsForUpdate();
            var recordBuilder = GetRecordBuilder(fields);
            recordBuilder.AddInputs(Inputs);

            tableOrView.UpdateRecord(recordBuilder.Build());

            LogInfo("Updated {0} record with sys_id {1}", table, sysId);

            LogInfo("Retrieving record from {0} table with sys_id {1}", table, sysId);
            var record = tableOrView.GetRecord(sysId);

            Publish(record);
        }

        public void Publish(ServiceNowRecord record)
        {
            // A new publisher is created per call; it holds no state beyond the response it writes
            // to.
            var publisher = new ServiceNowRecordPublisher(_response);
            publisher.Publish(record);
        }

        public int PublishRange(IEnumerable<ServiceNowRecord> records)
        {
            var publisher = new ServiceNowRecordPublisher(_response);
            return publisher.Publish(records);
        }

        public void LogInfo(string format, params object[] arguments)
        {
            _logger.LogInfo(format, arguments);
        }

        public IDateTimeFormatProvider GetDateTimeFormatter()
        {
            // The formatter is built from the provider, so record builders format date and time
            // inputs according to what the provider supplies.
            return new DateTimeFormatProvider(_provider);
        }

        internal RecordBuilder GetRecordBuilder(IEnumerable<FieldInfo> fields)
        {
            return new RecordBuilder(fields, GetDateTimeFormatter());
        }

        internal ITableOrViewClient GetTableClient(string name)
        {
            return _provider.GetTableOrViewClient(name);
        }
    }
}
