// Stand-in for the SharePoint Online client object model (Microsoft.SharePoint.Client), which can't be
// had here: the members pack 002 calls. As in the real model, calls are queued on the context and run
// against the server (SharePoint.Stub.SharePointTenant, in memory) by ExecuteQuery, where a missing
// object fails with a ServerException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security;
using SharePoint.Stub;

namespace Microsoft.SharePoint.Client
{
    public class ClientRequestException : Exception
    {
        public ClientRequestException(string message) : base(message) { }
    }

    public class ServerException : Exception
    {
        public ServerException(string message) : base(message) { }
    }

    public class ServerObjectNullReferenceException : Exception
    {
        public ServerObjectNullReferenceException() : base("The object specified does not exist.") { }
    }

    public class IdcrlException : Exception
    {
        public IdcrlException(string message) : base(message) { }
    }

    public sealed class SharePointOnlineCredentials : ICredentials
    {
        readonly NetworkCredential _credential;

        public SharePointOnlineCredentials(string username, SecureString password)
        {
            _credential = new NetworkCredential(username, password);
        }

        public NetworkCredential GetCredential(Uri uri, string authType) => _credential;
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public class ClientRuntimeContext : IDisposable
    {
        readonly List<Action> _queue = new List<Action>();

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl;
        }

        public string Url { get; }
        public ICredentials Credentials { get; set; }
        internal int QueryCount { get; private set; }
        internal SharePointTenant Tenant { get; private set; }

        internal void Queue(Action action) => _queue.Add(action);

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // The retrieval expressions are ignored. After any query every property reads from the
            // server record, while the real client throws for a property that no Load named.
            Queue(() => clientObject.Require());
        }

        public IEnumerable<T> LoadQuery<T>(IQueryable<T> clientObjects) where T : ClientObject
        {
            var loaded = new List<T>();
            Queue(() => loaded.AddRange(clientObjects.ToList()));
            return loaded;
        }

        public void ExecuteQuery()
        {
            var actions = _queue.ToList();
            _queue.Clear();
            Tenant = SharePointTenant.For(Url)
                ?? throw new WebException("The remote name could not be resolved: '" + new Uri(Url).Host + "'");
            var credential = Credentials?.GetCredential(new Uri(Url), "Basic");
            if (!Tenant.SignIn(credential?.UserName, credential?.Password))
                throw new IdcrlException("The sign-in name or password does not match one in the Microsoft account system.");
            if (Tenant.FindWeb(Url) == null)
                throw new WebException("The remote server returned an error: (404) Not Found.");
            QueryCount++;
            foreach (var action in actions)
                action();
        }

        public void Dispose() { }
    }

    public class ClientContext : ClientRuntimeContext
    {
        Web _web;

        public ClientContext(string webFullUrl) : base(webFullUrl) { }

        public Web Web => _web ?? (_web = new Web(this, () => Tenant.FindWeb(Url)));
    }

    /// <summary>An object of the client model: it stands for a server record that it finds once a query ran.</summary>
    public abstract class ClientObject
    {
        readonly Func<SpObject> _locate;
        readonly int _createdAt;
        SpObject _server;
        internal readonly Dictionary<string, object> Changes = new Dictionary<string, object>();

        protected ClientObject(ClientRuntimeContext context, Func<SpObject> locate)
        {
            Context = context;
            _locate = locate;
            _createdAt = context.QueryCount;
        }

        internal static T Create<T>(ClientRuntimeContext context, Func<SpObject> locate) where T : ClientObject =>
            (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                null, new object[] { context, locate }, null);

        /// <summary>An object for a record that a query already found.</summary>
        internal static T Found<T>(ClientRuntimeContext context, SpObject server) where T : ClientObject
        {
            var found = Create<T>(context, () => server);
            found._server = server;
            return found;
        }

        public ClientRuntimeContext Context { get; }

        internal SpObject Server => _server ?? (_server = _locate());

        internal bool Queried => _server != null || Context.QueryCount > _createdAt;

        public bool? ServerObjectIsNull => Queried ? Server == null : (bool?)null;

        /// <summary>
        /// Gives true for any name once the object was found, unlike the real client, which gives
        /// true only for properties that were loaded.
        /// </summary>
        public bool IsPropertyAvailable(string propertyName) => Queried && Server != null;

        internal virtual string Missing => GetType().Name + " cannot be found.";

        internal SpObject Require() => Server ?? throw new ServerException(Missing);

        protected T Get<T>([CallerMemberName] string name = null)
        {
            if (Changes.TryGetValue(name, out var changed)) return (T)changed;
            if (!Queried) throw new InvalidOperationException("The property or field '" + name + "' has not been initialized.");
            var server = Server ?? throw new ServerObjectNullReferenceException();
            return server[name] is T value ? value : default(T);
        }

        protected void Set(object value, [CallerMemberName] string name = null) => Changes[name] = value;

        /// <summary>Queues the writing of the values set since the last query.</summary>
        internal void QueueUpdate(params ClientObject[] withThese)
        {
            var changes = new[] { this }.Concat(withThese).Select(o => new { o, values = o.Changes.ToList() }).ToList();
            foreach (var c in changes) c.o.Changes.Clear();
            Context.Queue(() =>
            {
                foreach (var c in changes)
                {
                    var server = c.o.Require();
                    foreach (var kv in c.values) server[kv.Key] = kv.Value;
                }
            });
        }
    }

    public class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
    {
        readonly Func<SpObject, IEnumerable<SpObject>> _items;
        readonly Func<SpObject, T> _wrap;

        internal ClientObjectCollection(ClientRuntimeContext context, Func<SpObject> owner,
            Func<SpObject, IEnumerable<SpObject>> items) : base(context, owner)
        {
            _items = items;
            _wrap = record => Found<T>(context, record);
        }

        internal IEnumerable<SpObject> Records => _items(Require());

        public int Count => Records.Count();

        public IEnumerator<T> GetEnumerator() => Records.ToList().Select(_wrap).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal T Lookup(Func<SpObject, bool> match, string missing)
        {
            Func<SpObject> locate = () => Server == null ? null : _items(Server).FirstOrDefault(match);
            var item = Create<T>(Context, locate);
            Context.Queue(() => { if (locate() == null) throw new ServerException(missing); });
            return item;
        }
    }
}
