/*
 * Ties an Orchestrator activity's request and response to a Remedy session so that activity code
 * can read inputs, publish outputs and log. WithForm and Monitor both return the same nested
 * per-form context. That context loads the form's field list on first use and reuses it to map
 * inputs to a new or updated request, to build queries from the activity filters, and to publish
 * each retrieved request. Inputs and outputs are matched to form fields by field name. The monitor
 * settings configure a RequestMonitor that is created on first use, and StartingNow runs it and
 * publishes what it returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class ExecuteContext : RemedyContextBase, IExecuteContext
    {
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;

        public ExecuteContext(IRemedySession remedySession, IActivityRequest request, IActivityResponse response) : base(remedySession)
        {
            _request = request;
            _response = response;

            // With no response there is nothing to write log entries to, so the null logger
            // receives them instead.
            Logger = response == null ? (IActivityLogger)NullLogger.Instance : new ActivityLogger("BMC Remedy ARS", _response);
        }

        public IInputCollection Inputs => _request.Inputs;
        public IFilterCollection Filters => _request.Filters;
        public IActivityLogger Logger { get; private set; }

        /// <summary>
        /// Returns NullRuntimeValue.Instance rather than null when the input is absent, so callers
        /// can chain a conversion and then test the result for empty.
        /// </summary>
        public IRuntimeValue GetInputValue(string name)
        {
            if (!_request.Inputs.Contains(name))
            {
                return NullRuntimeValue.Instance;
            }

            return _request.Inputs[name];
        }

        /// <summary>
        /// BuildRequestFromInputs relies on this so that fields with no matching input are left
        /// unset rather than cleared.
        /// </summary>
        public bool TryGetValue(string name, out IRuntimeValue value)
        {
            if (_request.Inputs.Contains(name))
            {
                value = _request.Inputs[name];
                return true;
            }

            value = null;
            return false;
        }

        public void Publish(string name, object value)
        {
            _response.Publish(name, value);
        }

        public void Publish(IDictionary value)
        {
            _response.Publish(value);
        }

        public void LogInfo(string messageFormat, params object[] arguments)
        {
            Logger.LogInfo(messageFormat, arguments);
        }

        public IExecuteContextWithForm WithForm(string form)
        {
            return new ExecuteContextWithForm(this, form);
        }

        /// <summary>
        /// Returns the same nested type as WithForm, exposed only through its monitor interface.
        /// </summary>
        public IMonitorContext Monitor(string form)
        {
            return new ExecuteContextWithForm(this, form);
        }

        private class ExecuteContextWithForm : IExecuteContextWithForm, IMonitorContext
        {
            private readonly ExecuteContext _parent;
            private readonly string _form;
            /// <summary>
            /// Field lists are fetched from the session on first access and cached for this
            /// context's lifetime, so every request built and every request published uses one
            /// consistent field set.
            /// </summary>
            private readonly Lazy<List<RemedyField>> _fields;
            private readonly Lazy<List<RemedyField>> _attachmentFields;
            /// <summary>
            /// Created on the first monitor setting or on StartingNow, and shared by all later
            /// monitor calls on this context.
            /// </summary>
            private readonly Lazy<RequestMonitor> _requestMonitor;

            public ExecuteContextWithForm(ExecuteContext parent, string form)
            {
                _parent = parent;
                _form = form;
                _fields = new Lazy<List<RemedyField>>(() => parent.GetFields(form).ToList());
                _attachmentFields = new Lazy<List<RemedyField>>(() => parent.GetAttachmentFields(form).ToList());
                _requestMonitor = new Lazy<RequestMonitor>(CreateMonitor);
            }

            private IEnumerable<RemedyField> Fields => _fields.Value;
            private IEnumerable<RemedyField> AttachmentFields => _attachmentFields.Value;
            private IRemedySession RemedySession => _parent.RemedySession;

            private RequestMonitor RequestMonitor => _requestMonitor.Value;

            private RequestMonitor CreateMonitor()
            {
                // Reading Fields here forces the field list to load before the monitor is built.
                return new RequestMonitor(_parent.RemedySession, _parent.Logger)
                {
                    Fields = Fields,
                    Filters = _parent.Filters,
                    Form = _form
                };
            }

            public string CreateRequest()
            {
                LogInfo("Creating new request in the '{0}' form.", _form);
                var request = BuildRequestFromInputs();
                // The returned id comes from the session and is logged and passed back to the
                // caller.
                var id = RemedySession.CreateRequest(_form, request);
                LogInfo("Created request {1} in the '{0}' form.", _form, id);
                return id;
            }

            public void DeleteRequest(string requestId)
            {
                LogInfo("Deleting request {0} from the '{1}' form.", requestId, _form);
                RemedySession.DeleteRequest(_form, requestId);
            }

            public void UpdateRequest(string requestId)
            {
                LogInfo("Updating request {1} in the '{0}' form..", _form, requestId);
                // Only fields that have a matching input are written, so other fields on the
                // request keep their server values.
                var request = BuildRequestFromInputs();
                request.Id = requestId;
                RemedySession.UpdateRequest(_form, request);
            }

            /// <summary>
            /// Checks the field name, the path and that the file exists, in that order, before
            /// building the request. The update also writes every other input that names a form
            /// field, along with the attachment.
            /// </summary>
            public void UploadAttachment(string requestId)
            {
                LogInfo("Uploading attachment to request {1} in the '{0}' form..", _form, requestId);
                var attachmentName = _parent.GetInputValue("Remedy Field").AsString();
                if (string.IsNullOrEmpty(attachmentName))
                {
                    throw ExceptionFactory.MissingRequiredInputException("Remedy Field");
                }

                var file = _parent.GetInputValue("File Path").AsString();
                if (string.IsNullOrEmpty(file))
                {
                    throw ExceptionFactory.MissingRequiredInputException("File Path");
                }

                if (File.Exists(file) == false)
                {
                    throw ExceptionFactory.FileDoesNotExists(file);
                }

                var request = BuildRequestFromInputs();
                request.Id = requestId;
                var field =
                    AttachmentFields.FirstOrDefault(x => x.Name == attachmentName);
                if (field == null)
                {
                    throw ExceptionFactory.FieldNotFoundException(attachmentName);
                }
                var fileValue = new RemedyValue(RemedyDataType.Attachment, file);
                request.SetValue(field.Id, fileValue);
                request.Id = requestId;
                RemedySession.UpdateRequest(_form, request);

                // Publishes the inputs back as outputs so later activities can read them.
                _parent.Publish("File Path", file);
                _parent.Publish("Remedy Field", attachmentName);
            }

            public void DownloadAttachment(string requestId)
            {
                LogInfo("Downloading attachment from request {1} in the '{0}' form..", _form, requestId);

                var attachmentName = _parent.GetInputValue("Remedy Field").AsString();
                if (string.IsNullOrEmpty(attachmentName))
                {
                    throw ExceptionFactory.MissingRequiredInputException("Remedy Field");
                }

                var existingFolder = _parent.GetInputValue("Download Folder").AsString();
                if (string.IsNullOrEmpty(existingFolder))
                {
                    throw ExceptionFactory.MissingRequiredInputException("Download Folder");
                }

                var ifFileExist = _parent.GetInputValue("If File Exists").AsString();
                if (string.IsNullOrEmpty(ifFileExist))
                {
                    throw ExceptionFactory.MissingRequiredInputException("If File Exists");
                }

                // Single throws InvalidOperationException when no attachment field has this name
                // or when more than one does.
                var field = AttachmentFields.Where(x => x.Name == attachmentName)
                    .Select(a =>a)
                    .Single();

                string remoteFileName;
                try
                {
                    // The unchecked cast keeps the low 32 bits of the field id and never throws an
                    // overflow exception.
                    remoteFileName = RemedySession.GetAttachmentFileName(_form, requestId, unchecked((int)field.Id));
                }
                catch (NullReferenceException)
                {
                    throw ExceptionFactory.NoAttachmentFoundForField(attachmentName);
                }

                // Only the file-name part of the remote name is kept, so the file is written
                // directly inside the download folder.
                var destination = Path.Combine(existingFolder, GetLocalFileName(remoteFileName));
                // Published before the existence check, so these two outputs are set on every
                // path, including Skip.
                _parent.Publish("Download Folder", existingFolder);
                _parent.Publish("Remedy Field", attachmentName);
                if (File.Exists(destination))
                {
                    // "Skip" publishes Downloaded as false and an empty path, then returns without
                    // downloading. Any value other than the two named cases leaves destination
                    // unchanged, so the download targets the existing file.
                    switch (ifFileExist)
                    {
                        case "Skip":
                            _parent.Publish("Downloaded", false);
                            _parent.Publish("File Path", "");
                            return;
                        case "Create a file with unique name":
                            var baseFolder = Path.GetDirectoryName(destination);
                            var baseName = Path.GetFileName(destination);
                            if (string.IsNullOrEmpty(baseFolder) == false)
                            {
                                // For example, report.txt becomes report-yyyyMMdd-HHmmssfff.txt,
                                // filled in with the current local time. If the destination has no
                                // directory part, the name is left as it is.
                                destination = Path.Combine(baseFolder,
                                    string.Format(CultureInfo.InvariantCulture,
                                        "{0}-{1}{2}",
                                        Path.GetFileNameWithoutExtension(baseName),
                                        DateTime.Now.ToString("yyyyMMdd-HHmmssfff"),
                                        Path.GetExtension(baseName)));
                            }
                            break;
                    }
                }

                RemedySession.DownloadAttachment(_form, requestId, unchecked((int)field.Id), destination);
                _parent.Publish("Downloaded", true);
                _parent.Publish("File Path", destination);
            }

            public int GetAndPublishRequests()
            {
                var requests = GetRequests();
                return PublishRange(requests);
            }

            public int GetAndPublishRequests(string sortBy, int firstRetrieve, int maxItems, bool ascending)
            {
                // The activity's filters are turned into a Remedy qualification string against the
                // cached fields.
                var qualification = _parent.Filters.GenerateQuery(Fields);
                LogInfo("Retrieve requests from the {0} form using the qualification: {1}.", _form, qualification);

                // An empty sortBy sorts on field id 1 with an empty name; otherwise the field is
                // looked up by name or id.
                var sortField = string.IsNullOrEmpty(sortBy)
                    ? new RemedyField(1u, "")
                    : Fields.FindByNameOrId(sortBy);

                var requests = RemedySession.GetRequests(_form, qualification, Fields, sortField, firstRetrieve, maxItems,
                    ascending);
                var count = PublishRange(requests);
                LogInfo("Retrieved {0} requests from the '{1}' form.", count, _form);
                return count;
            }

            /// <summary>
            /// The qualification string is used exactly as passed, so the activity filters are
            /// ignored and nothing is logged.
            /// </summary>
            public int GetAndPublishRequests(string qualification)
            {
                var requests = RemedySession.GetRequests(_form, qualification, Fields);
                return PublishRange(requests);
            }

            /// <summary>
            /// Each monitor setting writes to the shared RequestMonitor and returns this context,
            /// so settings can be chained before StartingNow.
            /// </summary>
            IMonitorContext IMonitorContext.WithIntervalInSeconds(int value)
            {
                RequestMonitor.MonitorInterval = TimeSpan.FromSeconds(value);
                return this;
            }

            IMonitorContext IMonitorContext.IncludeNewRequests(bool value)
            {
                RequestMonitor.IncludeNewRequests = value;
                return this;
            }

            IMonitorContext IMonitorContext.IncludeUpdatedRequests(bool value)
            {
                RequestMonitor.IncludeUpdatedRequests = value;
                return this;
            }

            int IMonitorContext.StartingNow()
            {
                // Uses whatever interval and include flags were set earlier on the shared monitor.
                var requests = RequestMonitor.Monitor();
                var count = PublishRange(requests);
                LogInfo("Retrieved {0} requests from the '{1}' form.", count, _form);
                return count;
            }

            public IEnumerable<RemedyRequest> GetRequests()
            {
                var qualification = _parent.Filters.GenerateQuery(Fields);
                return RemedySession.GetRequests(_form, qualification, Fields);
            }

            private void LogInfo(string message, params object[] arguments)
            {
                _parent.LogInfo(message, arguments);
            }

            private static string GetLocalFileName(string remoteFileName)
            {
                var fileName = Path.GetFileName(remoteFileName);
                // Rejects names that are empty or made only of dots, such as "." or "...", since
                // Trim('.') leaves nothing.
                if (string.IsNullOrEmpty(fileName) || fileName.Trim('.').Length == 0)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "The attachment name '{0}' is not a valid file name.", remoteFileName));
                }

                return fileName;
            }

            private RemedyRequest BuildRequestFromInputs()
            {
                var request = new RemedyRequest();
                // Inputs whose names match no form field are ignored.
                foreach (var field in Fields)
                {
                    IRuntimeValue value;
                    if (_parent.TryGetValue(field.Name, out value))
                    {
                        request.SetValue(field, value);
                    }
                }

                return request;
            }

            /// <summary>
            /// Enumerates the sequence once and counts each request as it is published. An
            /// exception stops the loop, leaving earlier requests already published.
            /// </summary>
            private int PublishRange(IEnumerable<RemedyRequest> requests)
            {
                var cnt = 0;
                foreach (var request in requests)
                {
                    Publish(request);
                    cnt++;
                }

                return cnt;
            }

            private void Publish(RemedyRequest request)
            {
                try
                {
                    DoPublish(request);
                }
                catch (Exception ex)
                {
                    // Wraps any failure together with the request that caused it.
                    throw ExceptionFactory.PublishRequestException(request, ex);
                }
            }

            private void DoPublish(RemedyRequest request)
            {
                var outputValues = new Dictionary<string, object>();
                // Produces one output dictionary per request, keyed by field name. Fields the
                // request has no value for are omitted, and each value is converted using the
                // field's FieldLimit.
                foreach (var field in Fields)
                {
                    RemedyValue value;
                    if (request.TryGetValue(field.Id, out value))
                    {
                        outputValues[field.Name] = value.ToOrchestratorValue(field.FieldLimit);
                    }
                }

                _parent.Publish(outputValues);
            }
        }
    }
}
