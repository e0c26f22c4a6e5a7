/*
 * Reads and writes the records of one ServiceNow table through IRestClient, using resources of the
 * form table/{name}. Whole-table and query reads fetch 500 rows at a time, ordered by sys_id, and
 * move the offset forward by the rows returned until a page comes back empty. They keep the first
 * record seen for each sys_id. Page reads, inserts and updates send
 * sysparm_exclude_reference_link=true and a display-value flag, and writes also set
 * sysparm_input_display_value=true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service;

public class ServiceNowTableClient : IServiceNowTableClient
{
    private readonly string _table;
    private readonly IRestClient _restClient;
    /// <summary>
    /// Rows per page for the paging loops; each page is one GET.
    /// </summary>
    private static readonly int BatchSize = 500;
    private const string Table = "table";

    public ServiceNowTableClient(string table, IRestClient restClient)
    {
        _table = table;
        _restClient = restClient;
    }

    /// <summary>
    /// Goes through the paging loop, so a match costs two requests: one page holding the record and
    /// an empty page that ends the loop. Returns null when nothing matches.
    /// </summary>
    public IDataTransferObject GetRecord(string sysId, bool displayValue = true)
    {
        var query = $"sys_id={sysId}";

        return GetRecords(query, displayValue).FirstOrDefault();
    }

    public IEnumerable<IDataTransferObject> GetRecords(string encodedQuery,
        bool displayValue = true)
    {
        var records = new List<IDataTransferObject>();
        var recordsFound = new HashSet<string>();

        var rowOffset = 0;
        while (true)
        {
            // E.g. 1203 matching rows are fetched at offsets 0, 500 and 1000, then a fourth call
            // at 1203 returns nothing and stops the loop.
            var nextBatch = GetRecords(encodedQuery, rowOffset, BatchSize, "sys_id", true, displayValue).ToList();
            if (!nextBatch.Any())
            {
                break;
            }

            foreach (var item in nextBatch)
            {
                var sysId = item.GetValue("sys_id");
                // Rows without a sys_id are dropped, and a sys_id that appears on more than one
                // page is kept only once.
                if (sysId is { Length: > 0 } && !recordsFound.Contains(sysId))
                {
                    records.Add(item);
                    recordsFound.Add(sysId);
                }
            }

            rowOffset += nextBatch.Count;
        }

        return records;
    }

    /// <summary>
    /// Same loop as the query overload with an empty query, so only the ordering by sys_id is sent.
    /// </summary>
    public IEnumerable<IDataTransferObject> GetAllRecords(bool displayValue = true)
    {
        var records = new List<IDataTransferObject>();
        var recordsFound = new HashSet<string>();

        var rowOffset = 0;
        while (true)
        {
            var nextBatch = GetRecords(string.Empty, rowOffset, BatchSize, "sys_id", true, displayValue).ToList();
            if (!nextBatch.Any())
            {
                break;
            }

            foreach (var item in nextBatch)
            {
                var sysId = item.GetValue("sys_id");
                if (sysId is { Length: > 0 } && !recordsFound.Contains(sysId))
                {
                    records.Add(item);
                    recordsFound.Add(sysId);
                }
            }

            rowOffset += nextBatch.Count;
        }

        return records;
    }

    private static class QueryStringParams
    {
        public const string DisplayValue = "sysparm_display_value";
        public const string ExcludeReferenceLink = "sysparm_exclude_reference_link";
        public const string InputDisplayValue = "sysparm_input_display_value";
        public const string Limit = "sysparm_limit";
        public const string Offset = "sysparm_offset";
        public const string Query = "sysparm_query";
        public const string RecordCount = "sysparm_count";
    }

    /// <summary>
    /// One page only. firstRow and limit go straight to sysparm_offset and sysparm_limit, and dates
    /// are read with the user display format, or with the system format when display values are off.
    /// </summary>
    public IEnumerable<IDataTransferObject> GetRecords(string encodedQuery, int firstRow, int limit, string orderBy, bool ascending, bool displayValue)
    {
        var query = BuildQuery(encodedQuery, orderBy, ascending);

        var queryParams = CreateQueryStringParams(displayValue);
        queryParams.Add(QueryStringParams.Query, query);
        queryParams.Add(QueryStringParams.Offset, firstRow);
        queryParams.Add(QueryStringParams.Limit, limit);

        // The request is sent right away, but DataTransferObject instances are made lazily each
        // time the returned sequence is enumerated; the paging loops call ToList once.
        var response = _restClient.Get(TableResource, queryParams);

        var formatProvider = new DateTimeFormatProvider(_restClient.Configuration,
            displayValue ? DateTimeFormatProvider.FormatType.DisplayFormat : DateTimeFormatProvider.FormatType.SystemFormat);

        return response.Result.Select(record => new DataTransferObject(record, formatProvider));
    }

    /// <summary>
    /// Uses the aggregate "stats/{table}" resource with sysparm_count=true and none of the display
    /// or reference-link flags, then returns the count from Result.Stats.
    /// </summary>
    public int GetRecordCount(string encodedQuery)
    {
        var queryParams = new Dictionary<string, object>
        {
            [QueryStringParams.Query] = encodedQuery,
            [QueryStringParams.RecordCount] = "true"
        };

        var response = _restClient.GetAggregate("stats/" + _table, queryParams);

        return response.Result.Stats.Count;
    }

    public string InsertRecord(IDictionary<string, object> values)
    {
        var record = Insert(TableResource, values);

        // Throws KeyNotFoundException if the first returned record has no sys_id field.
        return record["sys_id"];
    }

    private Dictionary<string, string> Insert(string resource, IDictionary<string, object> record)
    {
        var queryParams = CreateQueryStringParams();
        queryParams.Add(QueryStringParams.InputDisplayValue, "true");
        var response = _restClient.Insert(resource, queryParams, ToJson(record));

        // An empty Result list is treated as a failed insert; otherwise only the first record is
        // returned.
        if (!response.Result.Any())
        {
            throw new ServiceNowClientException("Invalid REST insert result");
        }

        return response.Result.First();
    }

    private static string ToJson(IDictionary<string, object> record)
    {
        var serializer = new RestSharp.Serialization.Json.JsonSerializer();
        return serializer.Serialize(record);
    }

    public void UpdateRecord(IDictionary<string, object> values)
    {
        // values must hold a non-null "sys_id"; the whole dictionary, sys_id included, is sent as
        // the PUT body to table/{name}/{sys_id}.
        var sysId = values["sys_id"].ToString();

        var queryParams = CreateQueryStringParams();
        queryParams.Add(QueryStringParams.InputDisplayValue, "true");

        _restClient.Update(SysIdResource(sysId), queryParams, ToJson(values));
    }

    private static IDictionary<string, object> CreateQueryStringParams(bool displayValue = true)
    {
        var values = new Dictionary<string, object>();

        // We don't want to use the ServiceNow representation of a record since it will insert URLs & summary fields
        values[QueryStringParams.ExcludeReferenceLink] = "true";
        // bool.ToString gives "True" or "False", which is lowered to "true" or "false".
        values.Add(QueryStringParams.DisplayValue, displayValue.ToString().ToLower());

        return values;
    }

    public void DeleteRecord(string sysId)
    {
        _restClient.Delete(SysIdResource(sysId));
    }

    /// <summary>
    /// E.g. ("active=true", "sys_id", true) gives "active=true^ORDERBYsys_id" and ("", "sys_id",
    /// false) gives "ORDERBYDESCsys_id"; an empty orderBy returns the query unchanged, null
    /// included.
    /// </summary>
    private static string BuildQuery(string encodedQuery, string orderBy, bool ascending)
    {
        if (string.IsNullOrEmpty(orderBy))
        {
            return encodedQuery;
        }

        if (string.IsNullOrEmpty(encodedQuery))
        {
            return ascending ? "ORDERBY" + orderBy : "ORDERBYDESC" + orderBy;
        }

        return encodedQuery + (ascending ? "^ORDERBY" + orderBy : "^ORDERBYDESC" + orderBy);
    }

    /// <summary>
    /// E.g. table "incident" gives "table/incident", resolved under the REST base URL.
    /// </summary>
    private string TableResource => $"{Table}/{_table}";

    private string SysIdResource(string sysId)
    {
        return $"{TableResource}/{sysId}";
    }
}
