// Stand-in for Windows PowerShell's PSObject and its members: an object with note properties of its own
// beside the public properties of the object it wraps.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace System.Management.Automation
{
    public abstract class PSMemberInfo
    {
        public string Name { get; protected set; }
        public abstract object Value { get; set; }
        public override string ToString() => $"{Name}={Value}";
    }

    public abstract class PSPropertyInfo : PSMemberInfo
    {
    }

    public class PSNoteProperty : PSPropertyInfo
    {
        public PSNoteProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public override object Value { get; set; }
    }

    /// <summary>A public property of the wrapped object.</summary>
    public class PSAdaptedProperty : PSPropertyInfo
    {
        private readonly object owner;
        private readonly System.Reflection.PropertyInfo property;

        public PSAdaptedProperty(object owner, System.Reflection.PropertyInfo property)
        {
            this.owner = owner;
            this.property = property;
            Name = property.Name;
        }

        public override object Value
        {
            get => property.GetValue(owner);
            set => property.SetValue(owner, value);
        }
    }

    /// <summary>Members found by name, ignoring case, as PowerShell looks them up.</summary>
    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        private readonly Func<IEnumerable<T>> members;
        private readonly Action<T> add;

        public PSMemberInfoCollection(Func<IEnumerable<T>> members, Action<T> add)
        {
            this.members = members;
            this.add = add;
        }

        public T this[string name] => members().FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

        public void Add(T member) => add(member);

        public IEnumerator<T> GetEnumerator() => members().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Serializable as Windows PowerShell's (so it crosses an AppDomain): it travels as its serializer writes it to
    /// depth 1 and comes back as its deserializer reads it, a snapshot whose type names take the "Deserialized."
    /// prefix. Note properties keep the depth, a wrapped object's public properties go one below, known primitive
    /// types stay themselves, dictionaries become Hashtables and other collections ArrayLists (at any depth), and any
    /// other object at depth 0 becomes its ToString().
    /// </summary>
    [Serializable]
    public class PSObject : ISerializable, IDeserializationCallback
    {
        private static readonly Type[] KnownTypes =
            { typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(Uri), typeof(Version), typeof(byte[]) };

        private readonly List<PSMemberInfo> notes = new List<PSMemberInfo>();
        private bool deserialized;
        private string toStringFromDeserialization;
        private SerializationInfo deserializing;

        public PSObject() : this(null) { }

        public PSObject(object obj)
        {
            BaseObject = obj is PSObject other ? other.BaseObject : obj ?? new PSCustomObject();
            ImmediateBaseObject = BaseObject;
        }

        protected PSObject(SerializationInfo info, StreamingContext context) : this(info.GetValue("Base", typeof(object)))
        {
            deserialized = true;
            deserializing = info;
        }

        // The note values are whole only once the graph is: read them then, as the formatter's own collections do.
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            toStringFromDeserialization = deserializing.GetString("ToString");
            foreach (var name in (string[])deserializing.GetValue("TypeNames", typeof(string[])))
                TypeNames.Add(name);
            var values = (object[])deserializing.GetValue("Values", typeof(object[]));
            notes.AddRange(((string[])deserializing.GetValue("Names", typeof(string[]))).Select((name, i) => new PSNoteProperty(name, values[i])));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var snapshot = AsPSObject(Serialized(this, 1));
            info.AddValue("Base", snapshot.BaseObject is PSCustomObject ? null : snapshot.BaseObject);
            info.AddValue("ToString", snapshot.toStringFromDeserialization);
            info.AddValue("TypeNames", snapshot.TypeNames.ToArray());
            info.AddValue("Names", snapshot.notes.Select(n => n.Name).ToArray());
            info.AddValue("Values", snapshot.notes.Select(n => n.Value).ToArray());
        }

        private static bool IsKnownType(object value) => value.GetType().IsPrimitive || KnownTypes.Contains(value.GetType());

        /// <summary>The value as the deserializer reads back what the serializer wrote of it at this depth.</summary>
        private static object Serialized(object value, int depth)
        {
            var source = value as PSObject;
            var inner = source == null ? value : source.BaseObject;
            var known = inner == null || IsKnownType(inner);
            if (known && (source == null || source.notes.Count == 0 && source.TypeNames.Count == 0))
                return inner;
            var complex = !known && !(inner is IEnumerable);
            if (complex && depth == 0)
                return value.ToString();
            // A .NET object not yet serialized brings its type names, and unless a collection its ToString and public properties.
            var wrapped = (source == null || !source.deserialized) && !known && !(inner is PSCustomObject);
            object core = null;
            if (known)
                core = inner;
            else if (inner is IDictionary table)
            {
                var copy = new Hashtable();
                foreach (DictionaryEntry entry in table)
                    copy[Serialized(entry.Key, depth)] = Serialized(entry.Value, depth);
                core = copy;
            }
            else if (inner is IEnumerable items)
                core = new ArrayList(items.Cast<object>().Select(i => Serialized(i, depth)).ToList());
            else if (inner is Enum)
                core = Convert.ChangeType(inner, Enum.GetUnderlyingType(inner.GetType()));
            var snapshot = new PSObject(core)
            {
                deserialized = true,
                toStringFromDeserialization = source?.toStringFromDeserialization ?? (wrapped && complex ? inner.ToString() : null),
            };
            var hierarchy = new List<string>();
            for (var type = wrapped ? inner.GetType() : null; type != null; type = type.BaseType)
                hierarchy.Add(type.FullName);
            foreach (var name in (source?.TypeNames ?? Enumerable.Empty<string>()).Concat(hierarchy))
                snapshot.TypeNames.Add(name.StartsWith("Deserialized.", StringComparison.Ordinal) ? name : "Deserialized." + name);
            foreach (var property in (source ?? new PSObject(inner)).AllProperties().Where(p => !(p is PSAdaptedProperty) || wrapped && complex))
                snapshot.notes.Add(new PSNoteProperty(property.Name, Serialized(property.Value, property is PSAdaptedProperty ? depth - 1 : depth)));
            return snapshot;
        }

        public object BaseObject { get; }
        public object ImmediateBaseObject { get; }

        public System.Collections.ObjectModel.Collection<string> TypeNames { get; } = new System.Collections.ObjectModel.Collection<string>();

        public PSMemberInfoCollection<PSPropertyInfo> Properties =>
            new PSMemberInfoCollection<PSPropertyInfo>(AllProperties, p => Add(p));

        public PSMemberInfoCollection<PSMemberInfo> Members =>
            new PSMemberInfoCollection<PSMemberInfo>(() => AllProperties().Cast<PSMemberInfo>(), Add);

        public static PSObject AsPSObject(object obj) => obj as PSObject ?? new PSObject(obj);

        private void Add(PSMemberInfo member)
        {
            if (notes.Any(n => string.Equals(n.Name, member.Name, StringComparison.OrdinalIgnoreCase)))
                throw new ExtendedTypeSystemException($"The member \"{member.Name}\" is already present.");
            notes.Add(member);
        }

        private IEnumerable<PSPropertyInfo> AllProperties()
        {
            var own = notes.OfType<PSPropertyInfo>().ToList();
            if (BaseObject is IDictionary dictionary && !(BaseObject is PSObject))
                return own;
            var adapted = BaseObject is PSCustomObject || BaseObject is string || BaseObject.GetType().IsPrimitive
                ? Enumerable.Empty<PSPropertyInfo>()
                : BaseObject.GetType().GetProperties(Reflection.BindingFlags.Public | Reflection.BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).Select(p => (PSPropertyInfo)new PSAdaptedProperty(BaseObject, p));
            return own.Concat(adapted.Where(a => own.All(o => !string.Equals(o.Name, a.Name, StringComparison.OrdinalIgnoreCase))));
        }

        public override string ToString() => toStringFromDeserialization ??
            (BaseObject is PSCustomObject ? "@{" + string.Join("; ", Properties.Select(p => p.ToString())) + "}" : BaseObject.ToString());
    }

    /// <summary>What a PSObject made without an object wraps: it has only the note properties added to it.</summary>
    public class PSCustomObject
    {
    }

    public sealed class PSCredential
    {
        public PSCredential(string userName, Security.SecureString password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public Security.SecureString Password { get; }

        public Net.NetworkCredential GetNetworkCredential() => new Net.NetworkCredential(UserName, Password);
    }
}
