/*
 * Lists Salesforce object types filtered by capability and fetches each object's schema details
 * through an ISchemaProvider, optionally memoizing both in a process-wide cache. Design-time
 * instances read schema through storage under the common application data folder and keep no
 * cache. Runtime instances use the service directly and share SalesforceProviderCache.Instance.
 * Object types reach callers as display strings of the form "Label [Name]", and GetObjectInfo
 * turns such a string back into the API name before the lookup. SalesforceProviderCache keys
 * details by server URL and object type, so several orgs can share one process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.IntegrationModule.Common.Extensions;
using SFSchemaProvider = Evmeto.IntegrationLibrary.Salesforce.Storage.SchemaProvider;

namespace Evmeto.Salesforce.Common
{
    public class SalesforceProvider : ISalesforceProvider
    {
        /// <summary>
        /// This is the last path segment of the design-time storage folder, so a different value
        /// here means a separate directory.
        /// </summary>
        private const string SchemaVersion = "Schema_v1.0";

        public static SalesforceProvider CreateForDesignTime(ISalesforceService service)
        {
            // Storage is built from the service config and the versioned app-data folder below.
            var storageConfig = new StorageConfig(service.Config, AppDataDirectory);
            var schemaProvider = new SFSchemaProvider(service, storageConfig, NullLogger);
            return new SalesforceProvider(service, schemaProvider);
        }

        public static SalesforceProvider CreateForRuntime(ISalesforceService service)
        {
            var schemaProvider = new SFSchemaProvider(service);
            // Runtime instances share one singleton cache, so repeated cmdlet calls in the same
            // process reuse earlier schema lookups.
            return new SalesforceProvider(service, schemaProvider, SalesforceProviderCache.Instance);
        }

        private readonly ISalesforceService _service;
        private readonly ISchemaProvider _schemaProvider;
        private readonly SalesforceProviderCache _cache;
        private SalesforceProvider(ISalesforceService service, ISchemaProvider schemaProvider)
        {
            _service = service;
            _schemaProvider = schemaProvider;
            _cache = null;
        }

        public SalesforceProvider(ISalesforceService service, ISchemaProvider schemaProvider, SalesforceProviderCache cache)
        {
            _service = service;
            _schemaProvider = schemaProvider;
            _cache = cache;
        }

        private static string AppDataDirectory => System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Evmeto\\Salesforce",
            SchemaVersion);

        private static NullLogger NullLogger => new NullLogger();

        public IEnumerable<string> CreatableObjectTypes
        {
            // The four capability lists differ only in the predicate they pass, and that predicate
            // also makes each list's cache key distinct.
            get { return ObjectTypes(o => o.Createable); }
        }

        public IEnumerable<string> UpdateableObjectTypes
        {
            get { return ObjectTypes(o => o.Updateable); }
        }

        public IEnumerable<string> DeletableObjectTypes
        {
            get { return ObjectTypes(o => o.Deletable); }
        }

        public IEnumerable<string> QueryableObjectTypes
        {
            get { return ObjectTypes(o => o.Queryable); }
        }

        /// <summary>
        /// With a cache the list is stored per server URL and per condition, keyed by the
        /// condition's method name, so each filter keeps its own list.
        /// </summary>
        private IEnumerable<string> ObjectTypes(Func<ObjectInfo, bool> condition)
        {
            if (_cache != null)
            {
                // The server URL comes first in the key, so two orgs using the same filter never
                // share a list.
                return _cache.GetObjects(_service.Config.ServerUrl + "|" + condition.Method.Name, () => GetObjects(condition));
            }

            return GetObjects(condition);
        }

        private IEnumerable<string> GetObjects(Func<ObjectInfo, bool> condition)
        {
            // This is a lazy query: without a cache it runs again on every enumeration, whereas
            // the cache materializes it once with ToList.
            return _schemaProvider.GetObjects().Where(condition).Select(FormatObjectTypeName);
        }

        public ObjectInfo GetObjectInfo(string objectTypeLabel)
        {
            // The display string from a discovery selection is reduced to the API name, which is
            // what both the cache and the schema provider are keyed by.
            var objType = GetObjectType(objectTypeLabel);
            if (_cache != null)
            {
                return _cache.GetObjectDetails(_service.Config.ServerUrl, objType, GetObjectDetails);
            }

            return GetObjectDetails(objType);
        }

        private ObjectInfo GetObjectDetails(string objectType)
        {
            return _schemaProvider.GetObjectDetails(objectType);
        }

        private static string FormatObjectTypeName(ObjectInfo obj)
        {
            // For example, Label "Account" and Name "Account" give "Account [Account]", the form
            // that GetObjectType parses back.
            return obj.Label + " [" + obj.Name + "]";
        }

        private static string GetObjectType(string label)
        {
            // Recylebin [Recylebin]
            if (!label.Contains("["))
            {
                return label;
            }

            // Takes the text after the last '[' and drops its final character. For example, "My
            // Object [My_Object__c]" splits into "My Object " and "My_Object__c]", giving
            // "My_Object__c". The last character is removed whatever it is.
            var split = label.Split('[');
            var objType = split[split.Count() - 1];
            return objType.Substring(0, objType.Length - 1);
        }
    }

    /// <summary>
    /// A process-wide memo of object lists and object details. It is created once through
    /// Lazy&lt;T&gt; and has no method that removes entries.
    /// </summary>
    public sealed class SalesforceProviderCache
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory only once, even when several threads
        /// ask for Instance at the same moment.
        /// </summary>
        private static readonly Lazy<SalesforceProviderCache> Lazy = new Lazy<SalesforceProviderCache>(() => new SalesforceProviderCache());

        /// <summary>
        /// The key is whatever string the caller passes; SalesforceProvider passes
        /// "serverUrl|predicate name".
        /// </summary>
        private readonly IDictionary<string, IEnumerable<string>> _objects = new Dictionary<string, IEnumerable<string>>();
        private readonly object _objectsAccess = new object();

        private readonly IDictionary<ObjectKey, ObjectInfo> _objectDetails = new Dictionary<ObjectKey, ObjectInfo>();
        private readonly object _objectDetailsAccess = new object();

        private SalesforceProviderCache()
        {
        }

        public static SalesforceProviderCache Instance => Lazy.Value;

        public IEnumerable<string> GetObjects(string serverUrl, Func<IEnumerable<string>> getObjects)
        {
            // The lock is held while getObjects runs. A slow fetch for one key therefore makes
            // every other list lookup wait, but no key is fetched twice.
            lock (_objectsAccess)
            {
                IEnumerable<string> objects;

                if (_objects.TryGetValue(serverUrl, out objects))
                {
                    return objects;
                }

                // ToList runs the query once and stores the result, so callers get the same list
                // instance on later hits.
                objects = getObjects().ToList();
                _objects[serverUrl] = objects;
                return objects;
            }
        }

        public ObjectInfo GetObjectDetails(string serverUrl, string objType, Func<string, ObjectInfo> getObjectDetails)
        {
            var key = new ObjectKey(serverUrl, objType);
            
            lock (_objectDetailsAccess)
            {
                ObjectInfo info;

                if (_objectDetails.TryGetValue(key, out info))
                {
                    return info;
                }

                // Whatever getObjectDetails returns is stored and returned from then on, without
                // calling it again.
                info = getObjectDetails(objType);
                _objectDetails[key] = info;
                return info;
            }
        }

        /// <summary>
        /// A value-equality key over server URL and object type. Both strings are compared
        /// ordinally, and either may be null.
        /// </summary>
        private class ObjectKey
        {
            private readonly string _serverUrl;
            private readonly string _objType;

            public ObjectKey(string serverUrl, string objType)
            {
                _serverUrl = serverUrl;
                _objType = objType;
            }

            private bool Equals(ObjectKey other)
            {
                return string.Equals(_serverUrl, other._serverUrl) && string.Equals(_objType, other._objType);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != GetType())
                {
                    return false;
                }
                return Equals((ObjectKey)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Null parts hash to 0. Multiplying by 397 before the XOR makes swapped pairs
                    // hash differently in most cases, and unchecked lets the product wrap instead
                    // of throwing.
                    return ((_serverUrl != null ? _serverUrl.GetHashCode() : 0) * 397) ^ (_objType != null ? _objType.GetHashCode() : 0);
                }
            }
        }

        private class FieldKey
        {
            private readonly ObjectKey _objectKey;
            private readonly string _fieldName;

            public FieldKey(string serverUrl, string objType, string fieldName)
            {
                _objectKey = new ObjectKey(serverUrl, objType);
                _fieldName = fieldName;
            }

            private bool Equals(FieldKey other)
            {
                return Equals(_objectKey, other._objectKey) && string.Equals(_fieldName, other._fieldName);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != GetType())
                {
                    return false;
                }
                return Equals((FieldKey)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return ((_objectKey != null ? _objectKey.GetHashCode() : 0) * 397) ^ (_fieldName != null ? _fieldName.GetHashCode() : 0);
                }
            }
        }
    }
}
