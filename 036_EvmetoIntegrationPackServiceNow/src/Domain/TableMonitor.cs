/*
 * Blocks until a table yields new or changed records, then returns them. Execute retries DoExecute
 * after each web error. Each poll queries the user filters plus a time window, and GetRecords
 * drops records already in the table's cached batch. A non-empty result replaces that cache, and
 * UpdateTimeStamp moves the table's window start to the batch's newest timestamp, which
 * GetTimeStamp reads on the next poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Polls a table until it finds new or changed records. The cache and the window start are
    /// static and kept per table, so a monitor of another table does not move them.
    /// </summary>
    public class TableMonitor
    {
        private static readonly Dictionary<string, List<ServiceNowRecord>> ResultCache = new Dictionary<string, List<ServiceNowRecord>>();
        /// <summary>
        /// This is the window start for a table with no stored timestamp. It is set once, when the
        /// type is first used, and shared by every table.
        /// </summary>
        private static DateTime _timestamp = DateTime.Now;
        private static readonly Dictionary<string, DateTime> TableTimestamps = new Dictionary<string, DateTime>();

        private readonly IServiceNowProvider _provider;
        private readonly IFilterCollection _filters;
        private readonly IActivityLogger _logger;

        private MonitorRecordsCommand _command;
        private ITableOrViewClient _client;
        private string _tableName;
        private List<ServiceNowRecord> _lastRecords;

        public TableMonitor(IServiceNowProvider provider, IFilterCollection filters, IActivityLogger logger)
        {
            _provider = provider;
            _filters = filters;
            _logger = logger;
        }

        public ICollection<ServiceNowRecord> Execute(MonitorRecordsCommand command)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));

            while (true) 
            {
                try
                {
                    DoExecute(command);
                    // Returns this monitor's own batch, which later polls do not change.
                    return _lastRecords;
                }
                catch (WebException ex)
                {
                    _logger.ReportWarning("ServiceNow Error", ex.Message);
                    // DoExecute also sleeps before it queries, so after an error the next query
                    // comes two intervals later.
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(command.MonitorInterval));
                }
            }
        }

        void DoExecute(MonitorRecordsCommand command)
        {
            var systemTableName = ServiceNowUtils.GetSystemNameFromDisplayName(command.TargetName);
            _client = _provider.GetTableOrViewClient(systemTableName);
            _tableName = systemTableName;

            var builder = new QueryBuilder(_client.GetFieldsForPublishing())
            {
                ExcludeNewRecords = !command.MonitorNewRecords
            };

            while (true)
            {
                Thread.Sleep(TimeSpan.FromSeconds(command.MonitorInterval));

                // The start is inclusive and the end exclusive: a start of 10:00:00 and an end of
                // 10:00:30 take records stamped from 10:00:00 up to just before 10:00:30.
                var end = DateTime.Now;

                // Clear out the previous filters
                builder.ClearFilters();
                // The start comes from the stored timestamp and not from the last end, so an empty
                // poll keeps the start and the next window grows.
                builder.AddFilters(GetFilters(command, GetTimeStamp(), end));

                var query = builder.BuildQuery();

                _logger.LogInfo("Monitoring {0} table for records with encoded query '{1}'".FormatWith(systemTableName, query));

                var records = GetRecords(query).ToList();
                if (records.Any())
                {
                    _logger.LogInfo("Monitor {0} table retrieved {1} records.".FormatWith(systemTableName, records.Count));
                    // Only the latest batch is kept, and later deduplication compares against it
                    // alone.
                    lock (ResultCache)
                        ResultCache[_tableName] = records;
                    _lastRecords = records;

                    // The window start is inclusive, so the newest record falls in the next window
                    // again, and the cache stored above filters it out.
                    UpdateTimeStamp(records);
                    return;
                }

                _logger.LogInfo("Monitor {0} table retrieved 0 records.".FormatWith(systemTableName));
            }
        }

        /// <summary>
        /// Yields each fetched record whose sys_id is not in the cached batch. A cached record is
        /// yielded again only if its Updated value differs, and never in new-only mode. For
        /// example, if A is cached as updated at 10:00 and the response holds A at 10:00 and B,
        /// only B is yielded.
        /// </summary>
        IEnumerable<ServiceNowRecord> GetRecords(string encodedQuery)
        {
            var response = _client.GetRecords(encodedQuery).ToList();
            if (!response.Any())
                yield break;
                
            Dictionary<string, ServiceNowRecord> cache;
            // The cache is copied under the lock so the comparison below runs without holding it.
            lock (ResultCache)
                cache = ResultCache.TryGetValue(_tableName, out var last)
                    ? last.ToDictionary(x => x.SysId, x => x)
                    : new Dictionary<string, ServiceNowRecord>();

            foreach (var result in response)
            {
                ServiceNowRecord cached;
                if (!cache.TryGetValue(result.SysId, out cached))
                {
                    yield return result;
                    continue;
                }

                if(_command.MonitorNewRecords && !_command.MonitorUpdatedRecords)
                    continue;

                if (result.Updated != cached.Updated)
                    yield return result;
            }
        } 
            
        /// <summary>
        /// User filters come first. The window bounds go on sys_updated_on when updated records are
        /// monitored, otherwise on sys_created_on.
        /// </summary>
        public IEnumerable<IFilterCriteria> GetFilters(MonitorRecordsCommand command, DateTime start, DateTime end)
        {
            // Add user configured filters
            foreach (var filter in _filters)
                yield return filter;

            // Add filters to include records between the start and end times
            var monitorField = command.MonitorUpdatedRecords ? "sys_updated_on" : "sys_created_on";
            yield return new FilterCriteria(monitorField, Relation.GreaterThanOrEqual, new RuntimeValue(start));
            yield return new FilterCriteria(monitorField, Relation.LessThan, new RuntimeValue(end));
        }

        public void UpdateTimeStamp(ICollection<ServiceNowRecord> records)
        {
            DateTime newest;
            // Last throws on an empty list, and DoExecute calls this only after Any. In new-only
            // mode the newest Created value is stored, matching the created-time window.
            if (_command.MonitorNewRecords && !_command.MonitorUpdatedRecords) 
                newest = records.Select(x => x.Created).OrderBy(x => x).Last();
            else 
                newest = records.Select(x => x.Updated).OrderBy(x => x).Last();
            lock (TableTimestamps)
                TableTimestamps[_tableName] = newest;
        }

        private DateTime GetTimeStamp()
        {
            lock (TableTimestamps)
                return TableTimestamps.TryGetValue(_tableName, out var start) ? start : _timestamp;
        }
    }
}
