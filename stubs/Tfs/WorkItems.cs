// Replacement for the TFS work-item client object model (not served for this build): work items,
// fields, attachments, projects and the work item store, kept in memory per server address as the
// server would keep them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }

    public class Field
    {
        private readonly WorkItem _workItem;

        internal Field(FieldDefinition definition, WorkItem workItem)
        {
            FieldDefinition = definition;
            _workItem = workItem;
        }

        public FieldDefinition FieldDefinition { get; }
        public string Name => FieldDefinition.Name;
        public string ReferenceName => FieldDefinition.ReferenceName;
        public bool IsComputed => FieldDefinition.IsComputed;
        public bool IsEditable => FieldDefinition.IsEditable;
        public bool IsRequired => FieldDefinition.IsRequired;
        public AllowedValuesCollection AllowedValues => FieldDefinition.AllowedValues;
        public bool HasAllowedValuesList => AllowedValues.Count > 0;
        internal bool IsChanged { get; set; }

        public object Value
        {
            get { _workItem.Values.TryGetValue(ReferenceName, out var value); return value; }
            set { _workItem.Values[ReferenceName] = value; IsChanged = true; }
        }

        public bool IsValid
        {
            // This stub checks only for an empty required field and for a value outside the
            // allowed-values list; the real field status also reports other failures, such as an
            // invalid type or format.
            get
            {
                var text = Value == null ? string.Empty : Convert.ToString(Value, CultureInfo.InvariantCulture);
                if (text.Length == 0)
                    return !IsRequired;
                return !HasAllowedValuesList || AllowedValues.Contains(text);
            }
        }
    }

    public class Attachment
    {
        public Attachment(string path, string comment)
        {
            var file = new FileInfo(path);
            Name = file.Name;
            Extension = file.Extension;
            Comment = comment;
            SourcePath = path;
        }

        internal string SourcePath { get; }
        internal byte[] Content { get; set; }
        public int Id { get; internal set; }
        public string Name { get; }
        public string Extension { get; }
        public string Comment { get; }
        public long Length { get; internal set; }
        public DateTime AttachedTimeUtc { get; internal set; }
        public DateTime AttachedTime => AttachedTimeUtc.ToLocalTime();
        public DateTime CreationTimeUtc { get; internal set; }
        public DateTime CreationTime => CreationTimeUtc.ToLocalTime();
        public DateTime LastWriteTimeUtc { get; internal set; }
        public DateTime LastWriteTime => LastWriteTimeUtc.ToLocalTime();
        public bool IsSaved => Id > 0;
    }

    public class WorkItem
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public WorkItem(WorkItemType type)
        {
            Type = type;
            Fields = new FieldCollection(type.FieldDefinitions.Select(d => new Field(d, this)));
            Attachments = new AttachmentCollection();
        }

        public WorkItemType Type { get; }
        public Project Project => Type.Project;
        public FieldCollection Fields { get; }
        public AttachmentCollection Attachments { get; }

        public object this[string name]
        {
            get => Fields[name].Value;
            set => Fields[name].Value = value;
        }

        public int Id => Values.TryGetValue("System.Id", out var id) && id != null ? Convert.ToInt32(id) : 0;
        public DateTime CreatedDate => Values.TryGetValue("System.CreatedDate", out var d) && d != null ? (DateTime)d : DateTime.MinValue;
        public DateTime ChangedDate => Values.TryGetValue("System.ChangedDate", out var d) && d != null ? (DateTime)d : DateTime.MinValue;

        public string AreaPath
        {
            get => this["System.AreaPath"] as string;
            set => this["System.AreaPath"] = value;
        }

        public string IterationPath
        {
            get => this["System.IterationPath"] as string;
            set => this["System.IterationPath"] = value;
        }

        public void Save() => Project.Store.Save(this);
    }

    public class WorkItemType
    {
        internal WorkItemType(Project project, string name, FieldDefinitionCollection fieldDefinitions)
        {
            Project = project;
            Name = name;
            FieldDefinitions = fieldDefinitions;
        }

        public Project Project { get; }
        public string Name { get; }
        public FieldDefinitionCollection FieldDefinitions { get; }
        public WorkItem NewWorkItem() => new WorkItem(this);
    }

    public class Project
    {
        private readonly List<WorkItemType> _types = new List<WorkItemType>();

        internal Project(WorkItemStore store, int id, string name)
        {
            Store = store;
            Id = id;
            Name = name;
            AreaRoot = new Node(store.NextNodeId(), name, name);
            IterationRoot = new Node(store.NextNodeId(), name, name);
            // This stub always gives these same three categories, while the real client reads each
            // project's categories from the server.
            Categories = new CategoryCollection(new[] { new Category("Requirement Category"), new Category("Task Category"), new Category("Bug Category") });
        }

        public WorkItemStore Store { get; }
        public int Id { get; }
        public string Name { get; }
        /// <summary>
        /// This stub builds the URI from the integer Id, while the real client's project URI ends
        /// in the project's GUID.
        /// </summary>
        public Uri Uri => new Uri("vstfs:///Classification/TeamProject/" + Id);
        internal Node AreaRoot { get; }
        internal Node IterationRoot { get; }
        public NodeCollection AreaRootNodes => AreaRoot.ChildNodes;
        public NodeCollection IterationRootNodes => IterationRoot.ChildNodes;
        public CategoryCollection Categories { get; }
        public WorkItemTypeCollection WorkItemTypes => new WorkItemTypeCollection(_types);

        internal void AddType(string name) => _types.Add(new WorkItemType(this, name, Store.FieldDefinitions));

        /// <summary>Node by path ("Project\Area\Sub"); the project name alone is the root node.</summary>
        internal Node FindNode(bool area, string path) => Flatten(area ? AreaRoot : IterationRoot)
            .FirstOrDefault(n => string.Equals(n.Path, path, StringComparison.OrdinalIgnoreCase));

        internal Node FindNode(bool area, int id) => Flatten(area ? AreaRoot : IterationRoot).FirstOrDefault(n => n.Id == id);

        internal static IEnumerable<Node> Flatten(Node node) => new[] { node }.Concat(node.ChildNodes.SelectMany(Flatten));

        internal Node AddNode(bool area, string parentPath, string name)
        {
            var parent = parentPath == null ? (area ? AreaRoot : IterationRoot) : FindNode(area, parentPath);
            var node = new Node(Store.NextNodeId(), name, parent.Path + "\\" + name);
            parent.ChildNodes.Add(node);
            return node;
        }
    }
}
