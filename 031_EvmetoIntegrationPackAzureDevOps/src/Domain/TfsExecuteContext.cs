/*
 * Holds the parameters for one Azure DevOps / TFS work-item operation, set through chained With*
 * methods. It runs each operation against the client exposed by the wrapped execute context and
 * publishes the results back through that same context. Create and update first apply the
 * Iteration Path and Area Path inputs. They then pass every field of the work item through
 * SetFieldValue, which converts the matching input by field type, before saving. Query and monitor
 * results are turned into one published column per field by PublishWorkItems. Monitoring keeps a
 * static timestamp and a static cache that all instances in the process share, so each monitor run
 * resumes from where the last one published.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    public class TfsExecuteContext : ITfsExecuteContext
    {
        /// <summary>
        /// Sole source of the client, the inputs, the filters and the publish methods; every
        /// operation below reads from it or writes through it.
        /// </summary>
        private readonly IExecuteContext _executeContext;

        public string Collection { get; set; }
        public string Project { get; set; }
        public string WorkItemType { get; set; }
        /// <summary>
        /// Kept as text and converted with int.Parse at call time by update, delete and the
        /// attachment operations, so a non-numeric value fails there with a FormatException, not
        /// when it is set.
        /// </summary>
        public string WorkItemId { get; set; }
        /// <summary>
        /// Compared by exact, case-sensitive string match against "New", "Updated" and "New and
        /// Updated" in the monitor code.
        /// </summary>
        public string MonitorType { get; set; }
        public string FilePath { get; set; }
        public string Comment { get; set; }
        public string AttachmentId { get; set; }
        public string FolderPath { get; set; }
        /// <summary>
        /// Converted with Enum.Parse into AttachmentOptions when an attachment is saved, so it must
        /// spell a member name exactly; any other text throws ArgumentException.
        /// </summary>
        public string IfAttachmentExists { get; set; }
        /// <summary>
        /// Static lower bound for monitor queries, first set to local time when the type is loaded.
        /// It moves forward after each published batch and is shared by every instance.
        /// </summary>
        private static DateTime _timestamp = DateTime.Now;
        /// <summary>
        /// Static list of (work item id, date) pairs from the most recent non-empty monitor batch.
        /// ReconcileCache replaces it as a whole and never appends to it.
        /// </summary>
        private static List<Tuple<int, DateTime>> _cache = new List<Tuple<int, DateTime>>();

        public TfsExecuteContext(IExecuteContext executeContext)
        {
            _executeContext = executeContext;
        }

        /// <summary>
        /// Each With* method only stores its argument and returns the same instance, so calls can
        /// be chained before one of the operations is invoked.
        /// </summary>
        public ITfsExecuteContext WithCollection(string collection)
        {
            Collection = collection;
            return this;
        }

        public ITfsExecuteContext WithProject(string project)
        {
            Project = project;
            return this;
        }

        public ITfsExecuteContext WithWorkItemType(string workItemType)
        {
            WorkItemType = workItemType;
            return this;
        }

        public ITfsExecuteContext WithWorkItemId(string workItemId)
        {
            WorkItemId = workItemId;
            return this;
        }

        public ITfsExecuteContext WithMonitorType(string monitorType)
        {
            MonitorType = monitorType;
            return this;
        }

        public ITfsExecuteContext WithFilePath(string path)
        {
            FilePath = path;
            return this;
        }

        public ITfsExecuteContext WithComment(string comment)
        {
            Comment = comment;
            return this;
        }

        public ITfsExecuteContext WithAttachmentId(string attachmentId)
        {
            AttachmentId = attachmentId;
            return this;
        }

        public ITfsExecuteContext WithFolderPath(string path)
        {
            FolderPath = path;
            return this;
        }

        public ITfsExecuteContext WithIfAttachmentExists(string ifAttachmentExists)
        {
            IfAttachmentExists = ifAttachmentExists;
            return this;
        }

        public void CreateWorkItemAndPublish()
        {
            var workItem = _executeContext.TfsClient.CreateWorkItem(Collection, Project, WorkItemType);

            // Paths are applied before the field loop, and SetFieldValue returns early for these
            // two names so they are not set a second time. An empty input leaves the value the
            // client gave the new item.
            if (InputsContainField("Iteration Path"))
            {
                var iterationPath = _executeContext.Inputs["Iteration Path"].AsString();
                if (!string.IsNullOrEmpty(iterationPath))
                {
                    workItem.IterationPath = iterationPath;
                }
            }

            if (InputsContainField("Area Path"))
            {
                var areaPath = _executeContext.Inputs["Area Path"].AsString();
                if (!string.IsNullOrEmpty(areaPath))
                {
                    workItem.AreaPath = areaPath;
                }
            }

            // Every field goes through SetFieldValue, even those with no input, because it also
            // checks IsValid. A single invalid or rejected field throws and the item is never
            // saved.
            foreach (Field field in workItem.Fields)
            {
                SetFieldValue(field, workItem);
            }

            // The save has to come before publishing, because workItem.Id only holds the id
            // assigned by the server once the item has been saved.
            _executeContext.TfsClient.SaveWorkItem(workItem);

            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Project", Project);
            _executeContext.Publish("Work Item Type", WorkItemType);
            _executeContext.Publish("Work Item Id", workItem.Id);
        }

        public void UpdateWorkItemAndPublish()
        {
            // Loads the existing item by its parsed id. Project and Work Item Type are published
            // as set on this context, not read back from the loaded item.
            var workItem = _executeContext.TfsClient.GetWorkItemById(Collection, int.Parse(WorkItemId));

            if (InputsContainField("Iteration Path"))
            {
                var iterationPath = _executeContext.Inputs["Iteration Path"].AsString();
                if (!string.IsNullOrEmpty(iterationPath))
                {
                    workItem.IterationPath = iterationPath;
                }
            }

            if (InputsContainField("Area Path"))
            {
                var areaPath = _executeContext.Inputs["Area Path"].AsString();
                if (!string.IsNullOrEmpty(areaPath))
                {
                    workItem.AreaPath = areaPath;
                }
            }

            foreach (Field field in workItem.Fields)
            {
                SetFieldValue(field, workItem);
            }

            _executeContext.TfsClient.SaveWorkItem(workItem);

            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Project", Project);
            _executeContext.Publish("Work Item Type", WorkItemType);
            _executeContext.Publish("Work Item Id", workItem.Id);
        }

        public void DeleteWorkItemAndPublish()
        {
            // Publishes the id as the original string, whereas create and update publish the
            // numeric Id of the saved item.
            _executeContext.TfsClient.DeleteWorkItem(Collection, int.Parse(WorkItemId));
            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Work Item Id", WorkItemId);
        }

        public void GetWorkItemAndPublish()
        {
            // The same definition list drives both the query builder and the published column
            // names, so every defined field gets a column even when no item has a value for it.
            FieldDefinitionCollection fields = _executeContext.TfsClient.GetAllWorkItemFieldDefinitionCollection(Collection);
            string query = QueryBuilder.Build(_executeContext.Filters, fields);

            WorkItemCollection workItems = _executeContext.TfsClient.QueryWorkItems(Collection, query);

            var count = PublishWorkItems(workItems.Cast<WorkItem>(), fields);
            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Count", count);
        }

        public void GetProjectAndPublish()
        {
            ProjectCollection projects = _executeContext.TfsClient.GetProjects(Collection);

            var tfsProjects = new List<TfsProject>();

            // For each project, the areas list begins with the project name, followed by each area
            // root path and all of its descendants. Iterations are built the same way but without
            // the project name in front.
            foreach (Project project in projects)
            {
                var areas = new List<string>();
                areas.Add(project.Name);
                foreach (Node node in project.AreaRootNodes)
                {
                    areas.Add(node.Path);
                    areas.AddRange(GetChildren(node.ChildNodes));
                }

                var iterations = new List<string>();
                foreach (Node node in project.IterationRootNodes)
                {
                    iterations.Add(node.Path);
                    iterations.AddRange(GetChildren(node.ChildNodes));
                }

                // Each list is flattened to a single semicolon-joined string, so an empty list
                // publishes as an empty string.
                var tfsProject = new TfsProject
                {
                    Name = project.Name,
                    Categories = string.Join(";", project.Categories.Cast<Category>().Select(category => category.Name)),
                    WorkItemTypes = string.Join(";", project.WorkItemTypes.Cast<WorkItemType>().Select(type => type.Name)),
                    Areas = string.Join(";", areas),
                    Iterations = string.Join(";", iterations),
                };

                tfsProjects.Add(tfsProject);
            }

            var projectCount = _executeContext.PublishRange(tfsProjects);

            _executeContext.Publish("Count", projectCount);
            _executeContext.Publish("Collection", Collection);

        }

        /// <summary>
        /// Walks the tree in pre-order, adding each node before its children. For example, a child
        /// C that has a child G yields C then G. The recursion depth is the depth of the tree.
        /// </summary>
        private IEnumerable<string> GetChildren(NodeCollection children)
        {
            var returnValues = new List<string>();
            foreach (Node node in children)
            {
                returnValues.Add(node.Path);
                returnValues.AddRange(GetChildren(node.ChildNodes));
            }

            return returnValues;
        }

        /// <summary>
        /// Blocks the calling thread and sleeps before each query, with pollingInterval given in
        /// seconds; zero polls without delay. It loops until a query returns at least one item not
        /// seen before, publishes that batch, and returns.
        /// </summary>
        public void MonitorWorkItemAndPublish(int pollingInterval)
        {
            FieldDefinitionCollection fieldList = _executeContext.TfsClient.GetAllWorkItemFieldDefinitionCollection(Collection);

            while (true)
            {
                Thread.Sleep(TimeSpan.FromSeconds(pollingInterval));

                // If MonitorType matches none of the three values, the query stays empty and is
                // still sent as it is.
                string query = string.Empty;

                if (MonitorType == "New")
                {
                    query = QueryBuilder.BuildForNewMonitor(_executeContext.Filters, fieldList, _timestamp);
                }
                else if (MonitorType == "Updated")
                {
                    query = QueryBuilder.BuildForUpdatedMonitor(_executeContext.Filters, fieldList, _timestamp);
                }
                else if (MonitorType == "New and Updated")
                {
                    query = QueryBuilder.BuildForNewAndUpdatedMonitor(_executeContext.Filters, fieldList, _timestamp);
                }

                try
                {
                    WorkItemCollection workItems = _executeContext.TfsClient.QueryWorkItems(Collection, query);

                    // Removes items already published with the same id and date, so a re-run over
                    // the same timestamp window does not publish duplicates.
                    var workItemsForPublish = ReconcileCache(MonitorType, workItems);

                    // An empty result after reconciliation means nothing new has appeared, and the
                    // loop sleeps and polls again.
                    if (workItemsForPublish.Count > 0)
                    {
                        // The new lower bound is the date of the last item in result order, so
                        // where the next query starts depends on the order in which the built
                        // query returns items.
                        if (MonitorType == "New")
                        {
                            _timestamp = workItemsForPublish.Last().CreatedDate;
                        }
                        else if (MonitorType == "Updated")
                        {
                            _timestamp = workItemsForPublish.Last().ChangedDate;
                        }
                        else if (MonitorType == "New and Updated")
                        {
                            _timestamp = workItemsForPublish.Last().ChangedDate;
                        }

                        var count = PublishWorkItems(workItemsForPublish, fieldList);
                        _executeContext.Publish("Count", count);
                        break;
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions whose message contains this code are reported as a warning and
                    // polling carries on. Any other exception is rethrown and ends the monitor.
                    if (exception.Message.Contains("TF400324"))
                    {
                        _executeContext.ReportWarningEvent("Monitor Work Item", $"A TFS connection error has occurred.  The monitor will try to reconnect and will resume monitoring once connection is regained. Exception: {exception.Message}");
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // Reached only through the break above, so Collection is published after the batch and
            // its count.
            _executeContext.Publish("Collection", Collection);
        }

        /// <summary>
        /// When the cache is empty, every queried item is returned. Otherwise items matching a
        /// cached pair on both id and date are dropped. For example, with a cache of {(5, 10:00)}
        /// and a query returning 5@10:00 and 7@10:02, only 7 is returned and the cache becomes {(7,
        /// 10:02)}. An item that changes again gets a new date and passes.
        /// </summary>
        private List<WorkItem> ReconcileCache(string monitorType, WorkItemCollection workItems)
        {
            List<WorkItem> returnValue = null;

            if (_cache.Any())
            {
                switch (MonitorType)
                {
                    case "New":
                        // New mode keys on CreatedDate; the other two modes key on ChangedDate, so
                        // in those modes an edit makes an item count as unseen again.
                        returnValue = workItems.Cast<WorkItem>().Where(x => !_cache.Any(y => y.Item1 == x.Id && y.Item2 == x.CreatedDate)).ToList();
                        break;
                    case "Updated":
                        returnValue = workItems.Cast<WorkItem>().Where(x => !_cache.Any(y => y.Item1 == x.Id && y.Item2 == x.ChangedDate)).ToList();
                        break;
                    case "New and Updated":
                        returnValue = workItems.Cast<WorkItem>().Where(x => !_cache.Any(y => y.Item1 == x.Id && y.Item2 == x.ChangedDate)).ToList();
                        break;
                }
            }
            else
            {
                returnValue = workItems.Cast<WorkItem>().ToList();
            }

            // The cache is left as it is when nothing new was found, so the pairs from the last
            // published batch keep filtering later polls.
            if (returnValue != null && returnValue.Any())
            {
                switch (MonitorType)
                {
                    case "New":
                        _cache = returnValue.Select(x => new Tuple<int, DateTime>(x.Id, x.CreatedDate)).ToList();
                        break;
                    case "Updated":
                        _cache = returnValue.Select(x => new Tuple<int, DateTime>(x.Id, x.ChangedDate)).ToList();
                        break;
                    case "New and Updated":
                        _cache = returnValue.Select(x => new Tuple<int, DateTime>(x.Id, x.ChangedDate)).ToList();
                        break;
                }
            }

            return returnValue;
        }

        public void AddAttachmentAndPublish()
        {
            // The client returns the new attachment's id, which is published alongside the inputs
            // used.
            var attachmentId = _executeContext.TfsClient.AddAttachment(Collection, int.Parse(WorkItemId), FilePath, Comment);
            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Work Item Id", WorkItemId);
            _executeContext.Publish("Attachment Id", attachmentId);
        }

        public void DeleteAttachmentAndPublish()
        {
            // Both ids are parsed as integers; the original strings are what gets published.
            _executeContext.TfsClient.DeleteAttachment(Collection, int.Parse(WorkItemId), int.Parse(AttachmentId));
            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Work Item Id", WorkItemId);
            _executeContext.Publish("Attachment Id", AttachmentId);
        }

        public void SaveAttachmentAndPublish()
        {
            // The client returns the path it actually wrote, which is published as File Path and
            // may differ from FolderPath depending on the option chosen.
            var filePath = _executeContext.TfsClient.SaveAttachment(Collection, int.Parse(WorkItemId), int.Parse(AttachmentId), FolderPath, (AttachmentOptions)Enum.Parse(typeof(AttachmentOptions), IfAttachmentExists));
            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Work Item Id", WorkItemId);
            _executeContext.Publish("Attachment Id", AttachmentId);
            _executeContext.Publish("File Path", filePath);
        }

        public void GetAttachmentsAndPublish()
        {
            // Copies each attachment's metadata into a WorkItemAttachment object, so PublishRange
            // receives one plain object per attachment.
            var attachments = _executeContext.TfsClient.GetAttachments(Collection, int.Parse(WorkItemId))
                .Cast<Attachment>()
                .Select(attachment => new WorkItemAttachment
                {
                    AttachedTime = attachment.AttachedTime,
                    AttachedTimeUtc = attachment.AttachedTimeUtc,
                    Comment = attachment.Comment,
                    CreationTime = attachment.CreationTime,
                    CreationTimeUtc = attachment.CreationTimeUtc,
                    Id = attachment.Id,
                    LastWriteTime = attachment.LastWriteTime,
                    LastWriteTimeUtc = attachment.LastWriteTimeUtc,
                    Length = attachment.Length,
                    Name = attachment.Name,
                    Extension = attachment.Extension
                })
                .ToList();

            var count = _executeContext.PublishRange(attachments);
            _executeContext.Publish("Count", count);
            _executeContext.Publish("Collection", Collection);
            _executeContext.Publish("Work Item Id", WorkItemId);
        }

        /// <summary>
        /// Builds one column per field definition, named by RenameField and pre-filled with an
        /// empty string for each work item. Row t is then filled from item t's fields. For example,
        /// two items with definitions Title and ID give columns "Title" and "Work Item Id" of two
        /// entries each. A null value stays as "".
        /// </summary>
        private int PublishWorkItems(IEnumerable<WorkItem> workItems, FieldDefinitionCollection fields)
        {
            var fieldValues = fields.Cast<FieldDefinition>().ToDictionary(RenameField, field => Enumerable.Repeat("", workItems.AsQueryable().Count()).ToList());

            int t = 0;

            foreach (var workItem in workItems)
            {
                foreach (Field field in workItem.Fields)
                {
                    string value = field.Value != null ? field.Value.ToString() : string.Empty;

                    // Fields without a matching definition are skipped, so the columns always
                    // follow the definition list and not the fields of each item.
                    if (fieldValues.TryGetValue(RenameField(field), out List<string> values))
                    {
                        values[t] = value;
                    }
                }
                // The row index moves on once per item, whether or not that item had any matching
                // fields, so every column stays aligned with the same items.
                t++;
            }

            foreach (var fieldValue in fieldValues)
            {
                _executeContext.PublishRange(fieldValue.Key, fieldValue.Value);
            }

            // Returns the number of items, which equals the row count of every published column.
            return workItems.AsQueryable().Count();
        }

        /// <summary>
        /// Assigns only fields that have an input; Area ID and Iteration ID always count as having
        /// one. Path fields are skipped because they were set earlier. A non-editable field that
        /// has an input throws, except Work Item Type. Editable fields are checked against allowed
        /// values and then set by field type. IsValid is checked for every field, including those
        /// without input.
        /// </summary>
        private void SetFieldValue(Field field, WorkItem workItem)
        {
            if (InputsContainField(field.Name))
            {
                if (field.Name == "Area Path" || field.Name == "Iteration Path")
                {
                    return;
                }

                if (!field.IsEditable)
                {
                    if (field.Name != "Work Item Type")
                    {
                        throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "The field: \"{0}\" is not editable.", field.Name));
                    }
                }
                else
                {
                    // The input text must be one of the allowed values when a list exists. For
                    // example, State allowing New and Active with the input Closed throws, listing
                    // "New","Active".
                    if (field.AllowedValues.Count > 0 && !field.AllowedValues.Contains(_executeContext.Inputs[field.Name].AsString()))
                    {
                        throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "The value: \"{0}\" is not a valid value for the field: \"{1}\" for this Work Item. Valid values are: {2}.", _executeContext.Inputs[field.Name].AsString(), field.Name, string.Join(",", field.AllowedValues.Cast<string>().Select(value => "\"" + value + "\""))));
                    }

                    // Field types not listed here pass through with no value set, and still reach
                    // the IsValid check below.
                    switch (field.FieldDefinition.FieldType)
                    {
                        case FieldType.DateTime:
                            SetDateTimeFieldValue(field, workItem);
                            break;
                        case FieldType.Double:
                            SetDoubleFieldValue(field, workItem);
                            break;
                        case FieldType.Guid:
                            SetGuidFieldValue(field, workItem);
                            break;
                        case FieldType.Boolean:
                            SetBooleanFieldValue(field, workItem);
                            break;
                        case FieldType.Integer:
                            SetIntegerFieldValue(field, workItem);
                            break;
                        case FieldType.TreePath:
                            SetTreePathFieldValue(field, workItem);
                            break;
                        case FieldType.String:
                        case FieldType.PlainText:
                        case FieldType.History:
                        case FieldType.Html:
                            SetStringFieldValue(field, workItem);
                            break;
                    }
                }
            }

            if (!field.IsValid)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "The value: \"{0}\" is invalid for the field: \"{1}\".", field.Value != null ? field.Value.ToString() : string.Empty, field.Name));
            }
        }

        /// <summary>
        /// Maps the "ID" field to the published name "Work Item Id". There are two overloads, so
        /// the dictionary keys built from definitions and the lookups made from fields produce the
        /// same name.
        /// </summary>
        private string RenameField(FieldDefinition field)
        {
            return field.Name == "ID"
               ? "Work Item Id"
               : field.Name;
        }

        private string RenameField(Field field)
        {
            return field.Name == "ID"
               ? "Work Item Id"
               : field.Name;
        }

        /// <summary>
        /// Area ID and Iteration ID always report as present, so SetFieldValue always reaches
        /// SetIntegerFieldValue for them. That method then checks the separate "Area" and
        /// "Iteration" inputs itself.
        /// </summary>
        private bool InputsContainField(string fieldName)
        {
            if (fieldName == "Area ID" || fieldName == "Iteration ID")
            {
                return true;
            }
            else
            {
                return _executeContext.Inputs.Contains(fieldName);
            }
        }

        private void SetTreePathFieldValue(Field field, WorkItem workItem)
        {
            throw new NotImplementedException("FieldType.TreePath");
        }

        /// <summary>
        /// Like the other typed setters, this one assigns only when the input is non-empty, so an
        /// empty input keeps the current value. Text that is not a GUID throws a FormatException
        /// from the Guid constructor.
        /// </summary>
        private void SetGuidFieldValue(Field field, WorkItem workItem)
        {
            if (!_executeContext.Inputs[field.Name].IsNullOrEmpty())
            {
                workItem[field.Name] = new Guid(_executeContext.Inputs[field.Name].AsString());
            }
        }

        private void SetBooleanFieldValue(Field field, WorkItem workItem)
        {
            if (!_executeContext.Inputs[field.Name].IsNullOrEmpty())
            {
                workItem[field.Name] = _executeContext.Inputs[field.Name].AsBoolean();
            }
        }

        private void SetDateTimeFieldValue(Field field, WorkItem workItem)
        {
            if (!_executeContext.Inputs[field.Name].IsNullOrEmpty())
            {
                workItem[field.Name] = _executeContext.Inputs[field.Name].AsDateTime();
            }
        }

        private void SetDoubleFieldValue(Field field, WorkItem workItem)
        {
            if (!_executeContext.Inputs[field.Name].IsNullOrEmpty())
            {
                workItem[field.Name] = _executeContext.Inputs[field.Name].AsDouble();
            }
        }

        private void SetIntegerFieldValue(Field field, WorkItem workItem)
        {
            // Area ID and Iteration ID come from the optional path inputs named "Area" and
            // "Iteration", resolved to numeric ids through the client rather than parsed directly.
            if (field.Name == "Area ID")
            {
                if (_executeContext.Inputs.Contains("Area") && !_executeContext.Inputs["Area"].IsNullOrEmpty())
                {
                    SetAreaIdFieldValue(field, workItem);
                }
            }
            else if (field.Name == "Iteration ID")
            {
                if (_executeContext.Inputs.Contains("Iteration") && !_executeContext.Inputs["Iteration"].IsNullOrEmpty())
                {
                    SetIterationIdFieldValue(field, workItem);
                }
            }
            else
            {
                // Every other integer field is converted straight from the input of the same name.
                if (!_executeContext.Inputs[field.Name].IsNullOrEmpty())
                {
                    workItem[field.Name] = _executeContext.Inputs[field.Name].AsInt32();
                }
            }
        }

        private void SetStringFieldValue(Field field, WorkItem workItem)
        {
            if (!_executeContext.Inputs[field.Name].IsNullOrEmpty())
            {
                workItem[field.Name] = _executeContext.Inputs[field.Name].AsString();
            }
        }

        /// <summary>
        /// Resolves the iteration path through the client using the Collection, Project and Work
        /// Item Type inputs, not this context's properties. A false result throws, so the item is
        /// never saved with an unresolved iteration.
        /// </summary>
        private void SetIterationIdFieldValue(Field field, WorkItem workItem)
        {
            int iterationId = 0;
            bool succeeded = _executeContext.TfsClient.GetIterationId(
                _executeContext.Inputs["Collection"].AsString(),
                _executeContext.Inputs["Project"].AsString(),
                _executeContext.Inputs["Work Item Type"].AsString(),
                _executeContext.Inputs["Iteration"].AsString(),
                ref iterationId);
            if (!succeeded)
            {
                throw new ApplicationException("Specified Iteration path not found");
            }
            workItem[field.Name] = iterationId;
        }

        /// <summary>
        /// Same lookup as for iterations, but for the "Area" input. The resolved id is written to
        /// the Area ID field only when the lookup succeeds.
        /// </summary>
        private void SetAreaIdFieldValue(Field field, WorkItem workItem)
        {
            int areaId = 0;
            bool succeeded = _executeContext.TfsClient.GetAreaId(
                _executeContext.Inputs["Collection"].AsString(),
                _executeContext.Inputs["Project"].AsString(),
                _executeContext.Inputs["Work Item Type"].AsString(),
                _executeContext.Inputs["Area"].AsString(),
                ref areaId);
            if (!succeeded)
            {
                throw new ApplicationException("Specified Area path not found");
            }
            workItem[field.Name] = areaId;
        }
    }
}
