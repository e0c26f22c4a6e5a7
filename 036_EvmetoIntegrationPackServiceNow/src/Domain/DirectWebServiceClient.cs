/*
 * Wraps a ServiceNow table web service, reached through proxy types in the supplied assembly,
 * behind typed record operations. Each public operation calls TestDisposed, builds a request
 * object for a named web method with CreateInstance, and sets its properties by name through
 * Reflect. It then calls InvokeWebServiceMethod with the same method name and reads the result
 * back by property name, wrapping rows in DataTransferObject or ImportResponse. Inserts and
 * updates go through FillRequest, which copies a ServiceNowRecord's fields onto the request and
 * turns on any matching boolean Specified flags. A null response, or a result without an
 * identifier or count, is reported as ServiceNowWebException.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class DirectWebServiceClient : ServiceNowClientBase, IDirectWebServiceClient
    {
        public DirectWebServiceClient(
            Uri endpoint,
            string tableName,
            Assembly assembly) : base(tableName, endpoint, assembly) { }

        /// <summary>
        /// Delete an existing record.
        /// </summary>
        public void DeleteRecord(string sysId)
        {
            TestDisposed();

            if (string.IsNullOrEmpty(sysId))
            {
                throw new ArgumentException("A valid Sys ID is required to delete a Service-now.com record.");
            }

            // Build out the request.
            var request = CreateInstance("deleteRecord");
            Reflect.SetPropertyValue(request, "sys_id", sysId);

            var response = InvokeWebServiceMethod("deleteRecord", new[] { request });

            var responseCount = Reflect.GetPropertyValue<string>(response, "count");
            // Deletion counts as failed when the returned count is missing or is the string "0".
            // The count is compared as text, not parsed.
            if (response == null || string.IsNullOrEmpty(responseCount) || responseCount == "0")
            {
                throw new ServiceNowWebException("Failed to delete record.");
            }
        }


        /// <summary>
        /// Gets a listing of all of the fields for a table.
        /// </summary>
        public IEnumerable<string> GetFieldsForInsert()
        {
            TestDisposed();

            var request = CreateInstance("insert");
            // The field names are the property names of the insert request type, so they follow
            // the proxy class rather than a live query. The sequence is lazy and is built when
            // enumerated.
            return Reflect.GetProperties(request).Select(property => property.Name);
        }

        /// <summary>
        /// Gets a listing of all of the fields for a table.
        /// </summary>
        public IEnumerable<string> GetFieldsForPublishing()
        {
            TestDisposed();

            var request = CreateInstance("getResponse");
            return Reflect.GetProperties(request).Select(property => property.Name);
        }

        /// <summary>
        /// Gets a listing of all of the fields for a table.
        /// </summary>
        public IEnumerable<string> GetFieldsForUpdate()
        {
            TestDisposed();

            var request = CreateInstance("update");
            return Reflect.GetProperties(request).Select(property => property.Name);
        }

        /// <summary>
        /// Gets a listing of Sys IDs based on the provided query criteria.
        /// </summary>
        public IEnumerable<string> GetKeys(string encodedQuery)
        {
            TestDisposed();

            var request = CreateInstance("getKeys");
            // The encoded query is passed to the service unchanged.
            Reflect.SetPropertyValue(request, "__encoded_query", encodedQuery);

            var response = InvokeWebServiceMethod("getKeys", new[] { request })
                ?? throw new ServiceNowWebException("Failed to retrieve keys from ServiceNow."); ;
            // The response's sys_id property holds a sequence of identifiers. Empty entries are
            // filtered out lazily, on enumeration.
            return Reflect.GetPropertyValue<IEnumerable<string>>(response, "sys_id")
                .Where(sysId => !string.IsNullOrEmpty(sysId))
                ;
        }

        /// <summary>
        /// Gets a record from a table via its Sys ID.
        /// </summary>
        public DataTransferObject GetRecord(string sysId)
        {
            TestDisposed();

            if (string.IsNullOrEmpty(sysId))
            {
                throw new ArgumentException("A valid Sys ID is required to get a Service-now.com record.");
            }

            // Build out the request.
            var request = CreateInstance("get");

            Reflect.SetPropertyValue(request, "sys_id", sysId);

            var response = InvokeWebServiceMethod("get", new[] { request });

            // Check for no records being returned.
            if (response == null || string.IsNullOrEmpty(Reflect.GetPropertyValue<string>(response, "sys_id")))
            {
                throw new ServiceNowWebException(string.Format("Could not find a record with Sys ID '{0}]'", sysId));
            }

            // Pass back the response via a DTO.
            return new DataTransferObject(response);
        }

        /// <summary>
        /// Gets records from a table via a query string.
        /// </summary>
        public IEnumerable<DataTransferObject> GetRecords(string encodedQuery)
        {
            TestDisposed();

            // Records are keyed by sys_id. cachedIDs guards the dictionary so that Add never sees
            // a duplicate key.
            var records = new Dictionary<string, DataTransferObject>();
            var cachedIDs = new HashSet<string>();

            var lowerBound = 0;
            const int limit = 250;
            var upperBound = limit;

            var request = CreateInstance("getRecords");
            Reflect.SetPropertyValue(request, "__encoded_query", encodedQuery);
            // All pages are ordered by sys_id, so each window is cut from the same ordering on
            // every request.
            Reflect.SetPropertyValue(request, "__order_by", "sys_id");
            Reflect.SetPropertyValue(request, "__limit", limit);

            // Pages are fetched until the service returns an empty one, so a final request that
            // returns no rows is always made.
            while (true)
            {
                Reflect.SetPropertyValue(request, "__first_row", lowerBound);
                Reflect.SetPropertyValue(request, "__last_row", upperBound);

                var response = InvokeWebServiceMethod("getRecords", new[] { request });
                if (response == null)
                {
                    throw new ServiceNowWebException("Failed to retrieve records from ServiceNow.");
                }

                // The page is materialized once so that Any, the loop and Count all see the same
                // records.
                var pagedRecords = ((IEnumerable<object>)response).Select(x => new DataTransferObject(x)).ToList();
                if (!pagedRecords.Any())
                {
                    break;
                }

                foreach (var pagedRecord in pagedRecords)
                {
                    var recordId = pagedRecord.GetValue<string>("sys_id");
                    // Rows without a sys_id are dropped, because they cannot be keyed.
                    if (string.IsNullOrEmpty(recordId))
                    {
                        continue;
                    }

                    // If a row shows up on more than one page, the first copy is kept.
                    if (cachedIDs.Contains(recordId))
                    {
                        continue;
                    }

                    cachedIDs.Add(recordId);
                    records.Add(recordId, pagedRecord);
                }

                // The window advances by the number of rows actually returned, not by limit. For
                // example, pages of 250 then 40 rows give windows 0–250, 250–500 and then 290–540.
                lowerBound += pagedRecords.Count;
                upperBound = lowerBound + limit;
            }

            return records.Values;
        }

        /// <summary>
        /// Gets records from a table via a query string.
        /// </summary>
        public IEnumerable<DataTransferObject> GetRecords(string encodedQuery, int firstRow, int limit, string orderBy, bool ascending)
        {
            // Fetches one window with no de-duplication, for callers that page themselves. The
            // window ends at firstRow + limit; for example, firstRow 100 and limit 50 request rows
            // 100–150.
            TestDisposed();

            var request = CreateInstance("getRecords");
            Reflect.SetPropertyValue(request, "__encoded_query", encodedQuery);
            Reflect.SetPropertyValue(request, "__first_row", firstRow.ToString());
            Reflect.SetPropertyValue(request, "__last_row", (firstRow + limit).ToString());
            // The direction chooses which ordering property receives the field name.
            Reflect.SetPropertyValue(request, ascending ? "__order_by" : "__order_by_desc", orderBy);

            var response = InvokeWebServiceMethod("getRecords", new[] { request })
                ?? throw new ServiceNowWebException("Failed to retrieve records from ServiceNow.");
            // DTOs are created lazily, as the caller enumerates the result.
            return ((IEnumerable<object>)response).Select(x => new DataTransferObject(x));
        }

        public IEnumerable<DataTransferObject> GetAllRecords() => GetRecords(string.Empty);

        /// <summary>
        /// Add an item to the import set.
        /// </summary>
        public IEnumerable<ImportResponse> ImportSet(ServiceNowRecord record)
        {
            TestDisposed();

            // Build out the request.
            var request = CreateInstance("insert");
            FillRequest(request, record);

            var response = InvokeWebServiceMethod("insert", new[] { request })
                ?? throw new ServiceNowWebException("Null response returned from Service-now.com insert request.");

            // The insert response may be one object or a sequence. A single object is wrapped in
            // an array so that both cases yield a sequence of ImportResponse. Properties are read
            // only when the result is enumerated.
            return ((IEnumerable<object>)(response as IEnumerable<object> ?? new[] { response })).Select(
                x => new ImportResponse
                {
                    SysId = Reflect.GetPropertyValue<string>(x, "sys_id"),
                    TableName = Reflect.GetPropertyValue<string>(x, "table"),
                    DisplayName = Reflect.GetPropertyValue<string>(x, "display_name"),
                    DisplayValue = Reflect.GetPropertyValue<string>(x, "display_value"),
                    Status = Reflect.GetPropertyValue<string>(x, "status"),
                    StatusMessage = Reflect.GetPropertyValue<string>(x, "status_message"),
                });
        }

        public string InsertRecord(ServiceNowRecord record)
        {
            TestDisposed();

            // Build out the request.
            var request = CreateInstance("insert");
            FillRequest(request, record);

            var response = InvokeWebServiceMethod("insert", new[] { request })
                ?? throw new ServiceNowWebException("Null response returned from Service-now.com insert request.");
            // Returns the sys_id that the service assigned to the new record, read from the
            // response.
            return Reflect.GetPropertyValue<string>(response, "sys_id");
        }

        /// <summary>
        /// Update an existing record.
        /// </summary>
        public void UpdateRecord(ServiceNowRecord record)
        {
            TestDisposed();


            // The update is rejected when every field is sys_id, so the record must carry at least
            // one field to change. An empty Fields collection is rejected too, because All is true
            // for an empty sequence.
            if (record.Fields.All(x => x.Element == "sys_id"))
            {
                throw new InvalidActivityException("Update record object must include at least one optional field.");
            }

            // Build out the request.
            var request = CreateInstance("update");
            FillRequest(request, record);

            var response = InvokeWebServiceMethod("update", new[] { request })
                ?? throw new ServiceNowWebException("Null response returned from Service-now.com update request.");
        }


        /// <summary>
        /// Same query shape as the windowed GetRecords, but returns only non-empty identifiers. The
        /// list is materialized before it is returned.
        /// </summary>
        public IList<string> GetKeys(string encodedQuery, int firstRow, int limit, string orderBy, bool ascending)
        {
            TestDisposed();

            var request = CreateInstance("getKeys");
            Reflect.SetPropertyValue(request, "__encoded_query", encodedQuery);
            Reflect.SetPropertyValue(request, "__first_row", firstRow.ToString());
            Reflect.SetPropertyValue(request, "__last_row", (firstRow + limit).ToString());
            Reflect.SetPropertyValue(request, ascending ? "__order_by" : "__order_by_desc", orderBy);

            var response = InvokeWebServiceMethod("getKeys", new[] { request })
                ?? throw new ServiceNowWebException("Failed to retrieve keys from ServiceNow."); ;
            return Reflect.GetPropertyValue<IEnumerable<string>>(response, "sys_id")
                .Where(sysId => !string.IsNullOrEmpty(sysId))
                .ToList()
                ;
        }

        /// <summary>
        /// Sets the companion "&lt;field&gt;Specified" property to true if the target type has one.
        /// This marks the value as present for serialization.
        /// </summary>
        private static void EnableSpecifiedField(object target, string fieldName)
        {
            var specifiedFieldName = $"{fieldName}Specified";
            var targetType = target.GetType();

            if (Reflect.HasProperty(targetType, specifiedFieldName))
            {
                Reflect.SetPropertyValue(target, specifiedFieldName, true);
            }
        }

        /// <summary>
        /// Populates a record target from a record object. Only the specified fields are populated.
        /// </summary>
        private static void FillRequest(object target, ServiceNowRecord record)
        {
            // Each field's value is written to the request property of the same name. The
            // Specified flag is set only when a boolean companion property exists, so fields
            // without one are just assigned.
            foreach (var requestField in record.Fields)
            {
                Reflect.SetPropertyValue(target, requestField.Element, record.GetValueOf(requestField));
                if (HasSpecifiedField(target, requestField.Element))
                {
                    EnableSpecifiedField(target, requestField.Element);
                }
            }
        }

        /// <summary>
        /// Returns true only when "&lt;field&gt;Specified" exists and is typed bool. Any other
        /// property with that name is ignored.
        /// </summary>
        private static bool HasSpecifiedField(object target, string fieldName)
        {
            var specifiedFieldName = $"{fieldName}Specified";
            var result = Reflect.GetProperty(target, specifiedFieldName);

            // Check that it's a boolean.
            return result != null && result.PropertyType == typeof(bool);
        }

        /// <summary>
        /// The finalizer passes false to the base Dispose.
        /// </summary>
        ~DirectWebServiceClient()
        {
            Dispose(false);
        }
    }
}
