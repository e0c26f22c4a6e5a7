// Replacement for the TFS work-item client object model (not served for this build): the collection
// types and value types that the Azure DevOps pack calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public enum FieldType { String, Integer, DateTime, PlainText, Html, TreePath, History, Double, Guid, Boolean }

    public abstract class ReadOnlyList<T> : IEnumerable<T>
    {
        protected readonly List<T> Items;
        protected ReadOnlyList(IEnumerable<T> items) { Items = items.ToList(); }
        public int Count => Items.Count;
        public T this[int index] => Items[index];
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class AllowedValuesCollection : ReadOnlyList<string>
    {
        public AllowedValuesCollection(IEnumerable<string> values) : base(values ?? Enumerable.Empty<string>()) { }
        public bool Contains(string value) => Items.Contains(value);
    }

    public class FieldDefinition
    {
        public FieldDefinition(string name, string referenceName, FieldType fieldType, bool isQueryable = true,
            bool isComputed = false, bool isEditable = true, bool isRequired = false, IEnumerable<string> allowedValues = null)
        {
            Name = name; ReferenceName = referenceName; FieldType = fieldType; IsQueryable = isQueryable;
            IsComputed = isComputed; IsEditable = isEditable; IsRequired = isRequired;
            AllowedValues = new AllowedValuesCollection(allowedValues);
        }

        public string Name { get; }
        public string ReferenceName { get; }
        public FieldType FieldType { get; }
        public bool IsQueryable { get; }
        public bool IsComputed { get; }
        public bool IsEditable { get; }
        public bool IsRequired { get; }
        public AllowedValuesCollection AllowedValues { get; }

        public Type SystemType
        {
            get
            {
                switch (FieldType)
                {
                    case FieldType.Integer: return typeof(int);
                    case FieldType.Double: return typeof(double);
                    case FieldType.DateTime: return typeof(DateTime);
                    case FieldType.Guid: return typeof(Guid);
                    case FieldType.Boolean: return typeof(bool);
                    default: return typeof(string);
                }
            }
        }
    }

    public class FieldDefinitionCollection : ReadOnlyList<FieldDefinition>
    {
        public FieldDefinitionCollection(IEnumerable<FieldDefinition> definitions) : base(definitions) { }

        /// <summary>By display name or reference name; an unknown name throws, as on the server.</summary>
        public FieldDefinition this[string name] =>
            TryGet(name) ?? throw new FieldDefinitionNotExistException("TF26027: A field definition " + name + " in the work item type definition file does not exist.");

        public bool Contains(string name) => TryGet(name) != null;

        internal FieldDefinition TryGet(string name) =>
            Items.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)
                                      || string.Equals(d.ReferenceName, name, StringComparison.OrdinalIgnoreCase));
    }

    public class FieldDefinitionNotExistException : Exception
    {
        public FieldDefinitionNotExistException(string message) : base(message) { }
    }

    public class FieldCollection : ReadOnlyList<Field>
    {
        public FieldCollection(IEnumerable<Field> fields) : base(fields) { }

        public Field this[string name] =>
            Items.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)
                                      || string.Equals(f.ReferenceName, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new FieldDefinitionNotExistException("TF26027: A field definition " + name + " does not exist.");

        public bool Contains(string name) => Items.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)
                                                             || string.Equals(f.ReferenceName, name, StringComparison.OrdinalIgnoreCase));
    }

    public class Node
    {
        public Node(int id, string name, string path) { Id = id; Name = name; Path = path; ChildNodes = new NodeCollection(); }
        public int Id { get; }
        public string Name { get; }
        public string Path { get; }
        public NodeCollection ChildNodes { get; }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> _nodes = new List<Node>();
        public int Count => _nodes.Count;
        internal void Add(Node node) => _nodes.Add(node);
        public IEnumerator<Node> GetEnumerator() => _nodes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _nodes.GetEnumerator();
    }

    public class Category
    {
        public Category(string name) { Name = name; }
        public string Name { get; }
    }

    public class CategoryCollection : ReadOnlyList<Category>
    {
        public CategoryCollection(IEnumerable<Category> categories) : base(categories) { }
    }

    public class WorkItemTypeCollection : ReadOnlyList<WorkItemType>
    {
        public WorkItemTypeCollection(IEnumerable<WorkItemType> types) : base(types) { }

        /// <summary>
        /// An unknown type throws ArgumentException in this stub, unlike the real collection, which
        /// throws WorkItemTypeDeniedOrNotExistException.
        /// </summary>
        public WorkItemType this[string name] =>
            Items.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("TF237087: The work item type " + name + " does not exist.");
    }

    public class ProjectCollection : ReadOnlyList<Project>
    {
        public ProjectCollection(IEnumerable<Project> projects) : base(projects) { }

        public Project this[string name] =>
            Items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("TF200016: The following project does not exist: " + name);
    }

    public class WorkItemCollection : ReadOnlyList<WorkItem>
    {
        public WorkItemCollection(IEnumerable<WorkItem> items) : base(items) { }
    }

    public class AttachmentCollection : IEnumerable<Attachment>
    {
        private readonly List<Attachment> _attachments = new List<Attachment>();
        public int Count => _attachments.Count;
        public Attachment this[int index] => _attachments[index];
        public int Add(Attachment attachment) { _attachments.Add(attachment); return _attachments.Count - 1; }
        public void Remove(Attachment attachment) => _attachments.Remove(attachment);
        public IEnumerator<Attachment> GetEnumerator() => _attachments.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _attachments.GetEnumerator();
    }
}
