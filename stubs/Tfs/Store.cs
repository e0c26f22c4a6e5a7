// Replacement for the TFS work-item client object model (not served for this build): the work item
// store of one project collection, the connection classes and attachment download. Each server address
// holds, in memory, a collection "DefaultCollection" with one project and its process template,
// as a new server would; work items and attachments are kept as the server keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class WorkItemStore
    {
        private readonly Dictionary<int, Dictionary<string, object>> _items = new Dictionary<int, Dictionary<string, object>>();
        private readonly Dictionary<int, List<Attachment>> _attachments = new Dictionary<int, List<Attachment>>();
        private readonly List<Project> _projects = new List<Project>();
        private int _nextId, _nextNode, _nextAttachment;

        internal WorkItemStore(string projectName)
        {
            FieldDefinitions = new FieldDefinitionCollection(new[]
            {
                new FieldDefinition("ID", "System.Id", FieldType.Integer, isEditable: false),
                new FieldDefinition("Title", "System.Title", FieldType.String, isRequired: true),
                new FieldDefinition("State", "System.State", FieldType.String, allowedValues: new[] { "New", "Active", "Resolved", "Closed" }),
                new FieldDefinition("Description", "System.Description", FieldType.Html),
                new FieldDefinition("Assigned To", "System.AssignedTo", FieldType.String),
                new FieldDefinition("Priority", "Microsoft.VSTS.Common.Priority", FieldType.Integer, allowedValues: new[] { "1", "2", "3", "4" }),
                new FieldDefinition("Remaining Work", "Microsoft.VSTS.Scheduling.RemainingWork", FieldType.Double),
                new FieldDefinition("Due Date", "Microsoft.VSTS.Scheduling.DueDate", FieldType.DateTime),
                new FieldDefinition("Blocked", "Custom.Blocked", FieldType.Boolean),
                new FieldDefinition("Area Path", "System.AreaPath", FieldType.TreePath),
                new FieldDefinition("Iteration Path", "System.IterationPath", FieldType.TreePath),
                new FieldDefinition("Area ID", "System.AreaId", FieldType.Integer, isQueryable: false),
                new FieldDefinition("Iteration ID", "System.IterationId", FieldType.Integer, isQueryable: false),
                new FieldDefinition("Work Item Type", "System.WorkItemType", FieldType.String, isEditable: false),
                new FieldDefinition("Team Project", "System.TeamProject", FieldType.String, isEditable: false),
                new FieldDefinition("Created Date", "System.CreatedDate", FieldType.DateTime, isEditable: false),
                new FieldDefinition("Created By", "System.CreatedBy", FieldType.String, isEditable: false),
                new FieldDefinition("Changed Date", "System.ChangedDate", FieldType.DateTime, isEditable: false),
                new FieldDefinition("History", "System.History", FieldType.History, isQueryable: false),
            });

            var project = new Project(this, 1, projectName);
            foreach (var type in new[] { "Bug", "Task", "User Story" })
                project.AddType(type);
            project.AddNode(true, null, "Web");
            project.AddNode(true, null, "Api");
            project.AddNode(true, projectName + "\\Api", "Gateway");
            project.AddNode(false, null, "Sprint 1");
            project.AddNode(false, null, "Sprint 2");
            _projects.Add(project);
        }

        public ProjectCollection Projects => new ProjectCollection(_projects);
        public FieldDefinitionCollection FieldDefinitions { get; }
        internal string UserName { get; set; }

        internal int NextNodeId() => ++_nextNode;

        public WorkItem GetWorkItem(int id)
        {
            if (!_items.TryGetValue(id, out var values))
                throw new DeniedOrNotExistException("TF237090: Does not exist or access is denied.");
            return Load(values);
        }

        public WorkItemCollection Query(string wiql) => new WiqlQuery(this, wiql).Run(_items.Values.Select(Load));

        public IEnumerable<WorkItemOperationError> DestroyWorkItems(IEnumerable<int> ids)
        {
            var errors = new List<WorkItemOperationError>();
            foreach (var id in ids)
            {
                if (!_items.Remove(id))
                    errors.Add(new WorkItemOperationError(id, new DeniedOrNotExistException("TF237090: Does not exist or access is denied.")));
                _attachments.Remove(id);
            }
            return errors;
        }

        internal byte[] Download(int attachmentId) =>
            _attachments.Values.SelectMany(a => a).FirstOrDefault(a => a.Id == attachmentId)?.Content
            ?? throw new FileNotFoundException("TF14061: The attachment " + attachmentId + " does not exist.");

        private WorkItem Load(Dictionary<string, object> values)
        {
            var project = Projects[(string)values["System.TeamProject"]];
            var item = project.WorkItemTypes[(string)values["System.WorkItemType"]].NewWorkItem();
            foreach (var pair in values)
                item.Values[pair.Key] = pair.Value;
            if (_attachments.TryGetValue(item.Id, out var attachments))
                foreach (var attachment in attachments)
                    item.Attachments.Add(attachment);
            return item;
        }

        internal void Save(WorkItem item)
        {
            var project = item.Project;
            SyncNode(item, project, true, "System.AreaPath", "System.AreaId");
            SyncNode(item, project, false, "System.IterationPath", "System.IterationId");
            var invalid = item.Fields.FirstOrDefault(f => !f.IsValid);
            if (invalid != null)
                throw new ValidationException("TF237124: Work Item is not ready to save: field '" + invalid.Name + "' is invalid.");

            var now = DateTime.Now;
            if (item.Id == 0)
            {
                item.Values["System.Id"] = ++_nextId;
                item.Values["System.CreatedDate"] = now;
                item.Values["System.CreatedBy"] = UserName;
                item.Values["System.WorkItemType"] = item.Type.Name;
                item.Values["System.TeamProject"] = project.Name;
                if (item["System.State"] == null)
                    item.Values["System.State"] = "New";
            }
            else if (!_items.ContainsKey(item.Id))
            {
                throw new DeniedOrNotExistException("TF237090: Does not exist or access is denied.");
            }
            item.Values["System.ChangedDate"] = now;

            if (!_attachments.TryGetValue(item.Id, out var stored))
                _attachments[item.Id] = stored = new List<Attachment>();
            foreach (var attachment in item.Attachments.Where(a => !a.IsSaved))
            {
                var file = new FileInfo(attachment.SourcePath);
                attachment.Content = File.ReadAllBytes(file.FullName);
                attachment.Length = file.Length;
                attachment.CreationTimeUtc = file.CreationTimeUtc;
                attachment.LastWriteTimeUtc = file.LastWriteTimeUtc;
                attachment.AttachedTimeUtc = now.ToUniversalTime();
                attachment.Id = ++_nextAttachment;
            }
            stored.RemoveAll(a => !item.Attachments.Contains(a));
            stored.AddRange(item.Attachments.Where(a => !stored.Contains(a)));

            _items[item.Id] = new Dictionary<string, object>(item.Values, StringComparer.OrdinalIgnoreCase);
            foreach (var field in item.Fields)
                field.IsChanged = false;
        }

        /// <summary>Keeps a tree path and its node id in step: the one changed wins, an empty path is the project root.</summary>
        private static void SyncNode(WorkItem item, Project project, bool area, string pathName, string idName)
        {
            Node node;
            if (item.Fields[idName].IsChanged && item[idName] != null)
                node = project.FindNode(area, Convert.ToInt32(item[idName]))
                       ?? throw new ValidationException("TF401347: Invalid tree id given for field '" + idName + "'.");
            else
                node = project.FindNode(area, item[pathName] as string ?? project.Name)
                       ?? throw new ValidationException("TF401347: Invalid tree name given for field '" + pathName + "'.");
            item.Values[pathName] = node.Path;
            item.Values[idName] = node.Id;
        }
    }

    public class DeniedOrNotExistException : Exception
    {
        public DeniedOrNotExistException(string message) : base(message) { }
    }

    public class WorkItemOperationError
    {
        public WorkItemOperationError(int id, Exception exception) { Id = id; Exception = exception; }
        public int Id { get; }
        public Exception Exception { get; }
    }

    /// <summary>The WIQL the pack sends: Select * From WorkItems [Where cond {AND cond}] [order by [field]].</summary>
    internal class WiqlQuery
    {
        private static readonly Regex Shape = new Regex(@"^\s*select\s+\*\s+from\s+workitems(?:\s+where\s+(?<where>.*?))?(?:\s+order\s+by\s+\[(?<order>[^\]]+)\])?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Condition = new Regex(@"\G\s*(?:(?<=\S\s*)and\s+)?\[(?<field>[^\]]+)\]\s*(?<op>not\s+contains|contains|<>|>=|<=|=|>|<)\s*(?<value>'(?:[^']|'')*'|\[[^\]]+\]|[^\s]+)",
            RegexOptions.IgnoreCase);

        private readonly WorkItemStore _store;
        private readonly List<Func<WorkItem, bool>> _conditions = new List<Func<WorkItem, bool>>();
        private readonly string _order;

        public WiqlQuery(WorkItemStore store, string wiql)
        {
            _store = store;
            var shape = Shape.Match(wiql ?? string.Empty);
            if (!shape.Success)
                throw new ValidationException("TF51005: The query references a field that does not exist or has a syntax error: " + wiql);
            var where = shape.Groups["where"].Value;
            var at = 0;
            for (var m = Condition.Match(where); m.Success && m.Index == at; m = Condition.Match(where, at))
            {
                _conditions.Add(Build(m.Groups["field"].Value, m.Groups["op"].Value, m.Groups["value"].Value));
                at = m.Index + m.Length;
            }
            if (where.Substring(at).Trim().Length > 0)
                throw new ValidationException("TF51006: The query statement is missing a clause or has a syntax error near: " + where.Substring(at).Trim());
            _order = shape.Groups["order"].Success ? shape.Groups["order"].Value : "System.Id";
        }

        public WorkItemCollection Run(IEnumerable<WorkItem> items) =>
            new WorkItemCollection(items.Where(i => _conditions.All(c => c(i))).OrderBy(i => i[_order] as IComparable).ThenBy(i => i.Id));

        private Func<WorkItem, bool> Build(string field, string op, string value)
        {
            var definition = _store.FieldDefinitions[field];
            Func<WorkItem, object> right;
            if (value.StartsWith("["))
            {
                var other = value.Trim('[', ']');
                right = i => i[other];
            }
            else
            {
                var constant = Parse(definition.FieldType, value.StartsWith("'") ? value.Substring(1, value.Length - 2).Replace("''", "'") : value);
                right = i => constant;
            }
            op = Regex.Replace(op.ToLowerInvariant(), @"\s+", " ");
            return item =>
            {
                var left = item[definition.ReferenceName];
                var r = right(item);
                if (op == "contains" || op == "not contains")
                {
                    var found = Convert.ToString(left ?? "", CultureInfo.InvariantCulture).IndexOf(Convert.ToString(r, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) >= 0;
                    return op == "contains" ? found : !found;
                }
                var compared = Compare(left, r);
                switch (op)
                {
                    case "=": return compared == 0;
                    case "<>": return compared != 0;
                    case ">": return compared > 0;
                    case "<": return compared < 0;
                    case ">=": return compared >= 0;
                    default: return compared <= 0;
                }
            };
        }

        private static object Parse(FieldType type, string text)
        {
            switch (type)
            {
                case FieldType.Integer: return int.Parse(text, CultureInfo.InvariantCulture);
                case FieldType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
                case FieldType.Boolean: return bool.Parse(text);
                case FieldType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default: return text;
            }
        }

        private static int Compare(object left, object right)
        {
            if (left == null || right == null)
                return (left == null ? 0 : 1) - (right == null ? 0 : 1);
            if (left is string || right is string)
                return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            if (left is DateTime l && right is DateTime r)
                return l.ToUniversalTime().CompareTo(r.ToUniversalTime());
            if (left is bool || right is bool)
                return Convert.ToBoolean(left).CompareTo(Convert.ToBoolean(right));
            return Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture));
        }
    }
}

namespace Microsoft.TeamFoundation.WorkItemTracking.Proxy
{
    public class WorkItemServer
    {
        private readonly WorkItemStore _store;
        internal WorkItemServer(WorkItemStore store) { _store = store; }

        /// <summary>Downloads the attachment into a new temporary file and returns its path.</summary>
        public string DownloadFile(int attachmentId)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, _store.Download(attachmentId));
            return path;
        }
    }
}

namespace Microsoft.TeamFoundation.Client
{
    using Microsoft.TeamFoundation.WorkItemTracking.Proxy;

    /// <summary>A server address and its collections; one in-memory server per address for the process.</summary>
    public class TfsConfigurationServer
    {
        private static readonly Dictionary<string, Dictionary<string, WorkItemStore>> Servers =
            new Dictionary<string, Dictionary<string, WorkItemStore>>(StringComparer.OrdinalIgnoreCase);

        public TfsConfigurationServer(Uri uri, ICredentials credentials)
        {
            Uri = uri;
            Credentials = credentials;
            var key = uri.GetLeftPart(UriPartial.Path).TrimEnd('/');
            lock (Servers)
            {
                if (!Servers.TryGetValue(key, out var collections))
                    Servers[key] = collections = new Dictionary<string, WorkItemStore>(StringComparer.OrdinalIgnoreCase)
                    {
                        ["DefaultCollection"] = new WorkItemStore("Evmeto")
                    };
                Collections = collections;
            }
        }

        public Uri Uri { get; }
        public ICredentials Credentials { get; }
        internal Dictionary<string, WorkItemStore> Collections { get; }

        public IEnumerable<string> GetCollectionNames() => Collections.Keys.ToList();

        public TfsTeamProjectCollection GetTeamProjectCollection(string name) =>
            Collections.TryGetValue(name ?? string.Empty, out var store)
                ? new TfsTeamProjectCollection(this, name, store)
                : throw new ArgumentException("TF30063: The project collection " + name + " does not exist on " + Uri + ".");
    }

    public class TfsTeamProjectCollection
    {
        private readonly WorkItemStore _store;

        internal TfsTeamProjectCollection(TfsConfigurationServer server, string name, WorkItemStore store)
        {
            ConfigurationServer = server;
            Name = name;
            _store = store;
        }

        public TfsConfigurationServer ConfigurationServer { get; }
        public string Name { get; }

        /// <summary>
        /// Nothing is checked here: any credentials, or none, succeed and only set the name stored
        /// as Created By. The real call authenticates against the server and throws when it is
        /// refused.
        /// </summary>
        public void EnsureAuthenticated()
        {
            var credential = ConfigurationServer.Credentials?.GetCredential(ConfigurationServer.Uri, "Basic");
            _store.UserName = string.IsNullOrEmpty(credential?.UserName) ? "Service Account" : credential.UserName;
        }

        public T GetService<T>() where T : class =>
            typeof(T) == typeof(WorkItemServer) ? new WorkItemServer(_store) as T : _store as T;
    }
}
