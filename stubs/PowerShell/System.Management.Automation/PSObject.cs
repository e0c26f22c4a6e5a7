// Stand-in for Windows PowerShell's PSObject and its members: an object with note properties of its own
// beside the public properties of the object it wraps.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

    public class PSObject
    {
        private readonly List<PSMemberInfo> notes = new List<PSMemberInfo>();

        public PSObject() : this(null) { }

        public PSObject(object obj)
        {
            BaseObject = obj is PSObject other ? other.BaseObject : obj ?? new PSCustomObject();
            ImmediateBaseObject = BaseObject;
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
                : BaseObject.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p => (PSPropertyInfo)new PSAdaptedProperty(BaseObject, p));
            return own.Concat(adapted.Where(a => own.All(o => !string.Equals(o.Name, a.Name, StringComparison.OrdinalIgnoreCase))));
        }

        public override string ToString() =>
            BaseObject is PSCustomObject ? "@{" + string.Join("; ", Properties.Select(p => p.ToString())) + "}" : BaseObject.ToString();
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
