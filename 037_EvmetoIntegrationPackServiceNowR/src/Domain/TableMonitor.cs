/*
 * Polls a ServiceNow table until records created or updated inside a time window appear, then
 * returns them as the activity's result. Each poll sleeps for the monitor interval and builds an
 * encoded query from the user filters plus a window on sys_created_on or sys_updated_on. The
 * window runs from the static start time up to now. Records already returned by the previous
 * execution are dropped unless their update time changed. The result cache and the start time are
 * static, so every TableMonitor in the process shares them, and each successful execution moves
 * the window forward for the next. Client errors are logged as warnings, and polling restarts
 * after one interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Common;

using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class TableMonitor
    {
        private readonly string _systemName;
        private readonly IServiceNowTableClient _table;
        private readonly ICollection<FieldInfo> _fields;
        private readonly IFilterCollection _filters;
        private readonly FilterCriteriaBuilder _filterCriteriaBuilder;
        private readonly IActivityLogger _logger;
        /// <summary>
        /// Execute sets this field and every helper reads it, so Execute must run before
        /// BuildQuery, GetRecords, GetFilters or UpdateStartTime.
        /// </summary>
        private MonitorRecordsCommand _command;

        /// <summary>
        /// A cache containing results of the previous execution
        /// </summary>
        private static readonly List<IDataTransferObject> ResultCache = new List<IDataTransferObject>();

        /// <summary>
        /// This is set at type initialisation, so the first window covers changes made since the
        /// class was first used in this process.
        /// </summary>
        private static DateTime _startTime = DateTime.Now;

        public TableMonitor(string systemName,
            IServiceNowTableClient table,
            ICollection<FieldInfo> fields,
            IFilterCollection filters,
            FilterCriteriaBuilder filterCriteriaBuilder,
            IActivityLogger logger)
        {
            _systemName = systemName;
            _table = table;
            _fields = fields;
            _filters = filters;
            _filterCriteriaBuilder = filterCriteriaBuilder;
            _logger = logger;
        }

        public IEnumerable<IDataTransferObject> Execute(MonitorRecordsCommand command)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));
            while (true)
            {
                try
                {
                    DoExecute();
                    // The shared cache list itself is returned, holding just the records of the
                    // latest successful poll.
                    return ResultCache;
                }
                catch (ServiceNowClientException ex)
                {
                    // recoverable error means we don't have to exit the activity
                    _logger.ReportWarning("ServiceNow Monitor Error", ex.Message);
                    // Only ServiceNowClientException is retried; any other exception, including a
                    // missing monitor field, ends the activity.
                    Thread.Sleep(TimeSpan.FromSeconds(command.MonitorInterval));
                }
            }
        }

        private void DoExecute()
        {
            while (true)
            {
                // Because the sleep comes before the first query, even an immediate result arrives
                // no sooner than one interval after the call.
                Thread.Sleep(TimeSpan.FromSeconds(_command.MonitorInterval));

                var end = DateTime.Now;
                var query = BuildQuery(end);

                _logger.LogInfo($"Monitoring {_systemName}. Polling with query '{query}'");

                // ToList forces the lazy GetRecords here, so its comparison against the previous
                // cache finishes before the cache is cleared below.
                var records = GetRecords(query).ToList();
                if (records.Any())
                {
                    _logger.LogInfo($"Monitoring {_systemName}: retrieved {records.Count} records.");
                    ResultCache.Clear();
                    ResultCache.AddRange(records);
                    // The start time becomes the newest timestamp among the returned records.
                    // Because the window's lower bound is inclusive, those records come back on
                    // the next poll and are filtered out by the cache check unless they changed
                    // again.
                    UpdateStartTime(records);
                    return;
                }

                // With no match, the cache and start time stay as they are, so the next poll keeps
                // the same start and only moves the window's end.
                _logger.LogInfo($"Monitoring {_systemName}: retrieved 0 records.");
            }
        }

        private string BuildQuery(DateTime now)
        {
            var filterCriteria = BuildFilterCriteria(now);

            // When new records are not monitored, the query builder is told to exclude them.
            var queryBuilder = new QueryBuilder(_fields)
            {
                ExcludeNewRecords = !_command.MonitorNewRecords
            };

            queryBuilder.AddCriteria(filterCriteria);

            return queryBuilder.BuildQuery();
        }

        private IEnumerable<FilterDescriptor> BuildFilterCriteria(DateTime now)
        {
            var monitorFilters = GetFilters(now);

            return _filterCriteriaBuilder.BuildFilterCriteria(monitorFilters, _systemName, _fields);
        }

        private IEnumerable<IDataTransferObject> GetRecords(string encodedQuery)
        {
            var records = _table.GetRecords(encodedQuery, true);

            var currentRecords = records.ToList();

            if (!currentRecords.Any())
            {
                yield break;
            }

            var cache = ResultCache.ToDictionary(x => GetSysId(x), x => x);

            foreach (var record in currentRecords)
            {
                var currentId = GetSysId(record);
                // A sys_id missing from the previous result is always treated as a change and
                // yielded.
                if (!cache.TryGetValue(currentId, out var cachedRecord))
                {
                    yield return record;
                    continue;
                }

                // In new-records-only mode, a known sys_id is skipped even if its update time has
                // moved.
                if (_command.MonitorNewRecords && !_command.MonitorUpdatedRecords)
                {
                    // option: Monitor for only new records.
                    // do nothing if the ID is already in cache
                    continue;
                }

                // check for updates
                if (GetUpdatedOn(record) != GetUpdatedOn(cachedRecord))
                {
                    // A known record is reported again only when its sys_updated_on differs from
                    // the cached copy.
                    yield return record;
                }
            }
        }

        public IEnumerable<IFilterCriteria> GetFilters(DateTime end)
        {
            foreach (var monitorFilter in _filters)
            {
                yield return monitorFilter;
            }

            // With updated-record monitoring the window runs on sys_updated_on; otherwise it runs
            // on sys_created_on.
            var monitorField = _command.MonitorUpdatedRecords ? "sys_updated_on" : "sys_created_on";

            // Both bounds are inclusive: a start of 10:00 and an end of 10:05 match records
            // stamped anywhere from 10:00 through 10:05.
            yield return new FilterCriteria(GetFieldLabel(monitorField), Relation.GreaterEquals, new RuntimeValue(_startTime));

            yield return new FilterCriteria(GetFieldLabel(monitorField), Relation.LessEquals, new RuntimeValue(end));
        }

        private string GetFieldLabel(string name)
        {
            // The window criteria refer to fields by label, so the element name is mapped to its
            // label. A field absent from _fields aborts with FieldNotFoundException.
            var field = _fields.FirstOrDefault(f => f.Element == name);
            if (field == null)
            {
                throw Exceptions.ExceptionFactory.FieldNotFoundException(_systemName, name);
            }

            return field.Label;
        }

        /// <summary>
        /// Exposed for unit testing purposes
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public static string GetSysId(IDataTransferObject record) => record.GetValue("sys_id");

        public DateTime GetUpdatedOn(IDataTransferObject record) => record.GetDateTimeValue("sys_updated_on");

        public DateTime GetCreatedOn(IDataTransferObject record) => record.GetDateTimeValue("sys_created_on");

        public void UpdateStartTime(ICollection<IDataTransferObject> records)
        {
            if (_command.MonitorNewRecords && !_command.MonitorUpdatedRecords)
            {
                // OrderBy followed by Last gives the newest timestamp. Callers pass only non-empty
                // collections, since Last would throw on an empty one.
                _startTime = records.Select(GetCreatedOn).OrderBy(x => x).Last();
            }
            else
            {
                _startTime = records.Select(GetUpdatedOn).OrderBy(x => x).Last();
            }
        }
    }
}
