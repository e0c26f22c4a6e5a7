// Replacement of the VMware.Vim vSphere SDK binding (no registry serves it): the client, references and
// faults. The client's server is the in-memory inventory of Inventory.cs that answers for the server URL.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VMware.Vim
{
    public enum TaskInfoState { queued, running, success, error }

    public class ManagedObjectReference
    {
        public ManagedObjectReference() { }

        // "Type-value", as ToString writes it: "VirtualMachine-vm-42".
        public ManagedObjectReference(string id)
        {
            var dash = id.IndexOf('-');
            if (dash <= 0) throw new ArgumentException("Invalid managed object reference: " + id);
            Type = id.Substring(0, dash);
            Value = id.Substring(dash + 1);
        }

        public string Type { get; set; }
        public string Value { get; set; }

        public override string ToString() => Type + "-" + Value;
        public override bool Equals(object obj) => obj is ManagedObjectReference other && other.Type == Type && other.Value == Value;
        public override int GetHashCode() => ToString().GetHashCode();
    }

    public class VimException : Exception
    {
        public VimException(string message, MethodFault fault = null) : base(message) { MethodFault = fault; }
        public MethodFault MethodFault { get; }

        internal static VimException Fault(string message)
        {
            return new VimException(message, new MethodFault { FaultMessage = new[] { new LocalizableMessage { Message = message } } });
        }
    }

    public abstract class VimClient
    {
        internal Inventory Inventory { get; set; }
        public ServiceContent ServiceContent { get; protected set; }

        public abstract UserSession Login(string serviceUrl, string username, string password);
        public abstract void Logout();

        private Inventory Server => Inventory ?? throw VimException.Fault("Not signed in.");

        /// <summary>
        /// This stub ignores the properties argument and returns the whole stored view, while the
        /// real client fills in only the listed properties.
        /// </summary>
        public ViewBase GetView(ManagedObjectReference moRef, string[] properties)
        {
            if (moRef == null) throw new ArgumentNullException(nameof(moRef));
            return Server.Get(moRef) ?? throw VimException.Fault("The object '" + moRef + "' has already been deleted or has not been completely created");
        }

        public List<EntityViewBase> GetViews(IEnumerable<ManagedObjectReference> moRefs, string[] properties)
        {
            return moRefs.Select(r => (EntityViewBase)GetView(r, properties)).ToList();
        }

        // Views of the type (and its subtypes) under beginEntity, whose property paths match each filter's
        // regular expression, case-insensitively unless the expression says otherwise.
        public List<EntityViewBase> FindEntityViews(Type viewType, ManagedObjectReference beginEntity, NameValueCollection filter, string[] properties)
        {
            var found = Server.All.OfType<EntityViewBase>().Where(viewType.IsInstanceOfType);
            if (beginEntity != null) found = found.Where(v => Server.IsUnder(v, beginEntity));
            if (filter != null)
            {
                foreach (string key in filter.AllKeys)
                {
                    var pattern = filter[key];
                    found = found.Where(v => Regex.IsMatch(PropertyText(v, key) ?? string.Empty, pattern ?? string.Empty, RegexOptions.IgnoreCase));
                }
            }
            return found.ToList();
        }

        private static string PropertyText(object obj, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (obj == null) return null;
                var prop = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                obj = prop?.GetValue(obj);
            }
            return obj is ManagedObjectReference moRef ? moRef.Value : obj?.ToString();
        }
    }

    public class VimClientImpl : VimClient
    {
        public override UserSession Login(string serviceUrl, string username, string password)
        {
            var inventory = Inventory.For(serviceUrl);
            if (!inventory.Accepts(username, password)) throw VimException.Fault("Cannot complete login due to an incorrect user name or password.");
            Inventory = inventory;
            ServiceContent = inventory.ServiceContent;
            return new UserSession { UserName = username, Key = Guid.NewGuid().ToString() };
        }

        /// <summary>
        /// This stub only drops the inventory, while the real client also ends the session on the
        /// server.
        /// </summary>
        public override void Logout()
        {
            Inventory = null;
        }
    }
}
