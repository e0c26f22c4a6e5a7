using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Common.Extensions;
using Evmeto.IntegrationPack.Common.Utils;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    /// <summary>
    /// Class representing a monitor used to monitor Atrium CMDB instances.
    /// </summary>
    public class InstanceMonitor
    {
        #region Constants

        private const string CreateDateId = "OBJSTR_ATTR_ID_CREATE_DATE";

        private const string ModifiedDateId = "OBJSTR_ATTR_ID_MODIFIED_DATE";

        private const string CreateDateField = "3";

        private const string ModifiedDateField = "6";

        #endregion

        #region Static variables

        /// <summary>
        /// Static, so every monitor in the process shares one cache; DoExecute clears and refills
        /// it with the last batch returned, so only that batch is filtered out of the next poll.
        /// </summary>
        private static readonly List<InstanceInfo> _cachedInstances = new List<InstanceInfo>();

        /// <summary>
        /// Static lower bound of the query window, shared across instances; starts at process
        /// start, so changes made before the first poll are never reported.
        /// </summary>
        private static DateTime _timeStamp = DateTime.Now;

        private readonly Lazy<List<AttributeInfo>> _attributes;

        private readonly IAtriumClient _atriumClient;

        #endregion

        /// <summary>
        /// Create new instance of the <c>InstanceMonitor</c> class.
        /// </summary>
        /// <param name="atriumClient">The client used to query Atrium CMDB.</param>
        public InstanceMonitor(IAtriumClient atriumClient)
        {
            _atriumClient = atriumClient;
            // Attributes load on first use, after Namespace and ClassName have been set.
            _attributes = new Lazy<List<AttributeInfo>>(GetAttributes);
        }

        /// <summary>
        /// Gets or sets the namespace for the instances to monitor.
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// Gets or sets the name of class for the instances to monitor.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Gets or sets the dataset id for the instances to monitor. 
        /// </summary>
        public string DatasetId { get; set; }


        /// <summary>
        ///  Gets or sets the time interval between checks for changes to monitored instances.
        /// </summary>
        public TimeSpan MonitorInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to monitor newly created instances.
        /// </summary>
        public bool MonitorNewInstances { get; set; }

        /// <summary>
        /// Gets or sets the logger object.
        /// </summary>
        public IActivityLogger Logger { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to monitor instances that have been updated.
        /// </summary>
        public bool MonitorUpdatedInstances { get; set; }

        /// <summary>
        /// Gets or sets the filter criteria used to filter monitored instances.
        /// </summary>
        public IFilterCollection Filters { get; set; }

        /// <summary>
        /// Gets the list of attribute info for the class to monitor.
        /// </summary>
        public List<AttributeInfo> Attributes
        {
            get { return _attributes.Value; }
        }

        /// <summary>
        /// Executes the instance monitor and returns when new or updated instances are found.
        /// </summary>
        /// <returns>A collection of instance info objects.</returns>
        public IEnumerable<InstanceInfo> Execute()
        {
            // Retries forever on AtriumClientException, logging each one; any other exception
            // leaves the loop and goes to the caller.
            while (true)
            {
                try
                {
                    return DoExecute();
                }
                catch (AtriumClientException exception)
                {
                    // log the error and try again
                    Logger.ReportError("BMC Atrium CMDB", exception.Message);
                }
            }
        }

        private IEnumerable<InstanceInfo> DoExecute()
        {
            // With both triggers off no query could match, so this is checked before polling
            // starts.
            if (!MonitorNewInstances && !MonitorUpdatedInstances)
            {
                throw ExceptionFactory.MonitorTriggerNotEnabledException();
            }

            ICollection<InstanceInfo> instances;
            do
            {
                // Sleeps before the first query too, so the earliest result comes one full
                // interval after the call.
                Thread.Sleep(MonitorInterval);

                // use this timestamp for next iteration
                var end = DateTime.Now;
                var qualifier = GenerateQualifier(_timeStamp, end);

                // The window is [_timeStamp, end); end is taken before the query, so changes made
                // while it runs fall into the next window.
                instances = GetInstances(qualifier);

            } while (instances.Count == 0);

            // clear in case it's not a fresh process
            _cachedInstances.Clear();

            // add the modified result set to the cached instances
            _cachedInstances.AddRange(instances);

            // we can set the timestamp to the max of modified in the results
            _timeStamp = instances.Max(x => GetLastModifiedDate(x));

            return instances;
        }

        private string GenerateQualifier(DateTime begin, DateTime end)
        {
            string qualifier = GetFilters(begin, end)
                .WithAttributes(_attributes.Value)
                .GenerateQualifier();

            // The log shows the qualifier before the create/modified clause below is appended.
            Logger.LogInfo("Monitoring {0}.{1} in dataset {2} with qualification {3}",
                Namespace, ClassName, DatasetId, qualifier);

            // Updated-only: keeps rows whose modified field differs from the create field, leaving
            // out rows never changed after creation.
            if (MonitorUpdatedInstances && !MonitorNewInstances)
            {
                qualifier = "{0} AND '{1}' != '{2}'".FormatWith(qualifier, ModifiedDateField, CreateDateField);
            }

            // New-only: keeps rows never modified after creation. When both flags are set no
            // clause is added.
            if (!MonitorUpdatedInstances && MonitorNewInstances)
            {
                qualifier = "{0} AND '{1}' = '{2}'".FormatWith(qualifier, ModifiedDateField, CreateDateField);
            }

            return qualifier;
        }

        private ICollection<InstanceInfo> GetInstances(string qualifier)
        {
            var request = new GetInstanceRequest
            {
                Namespace = Namespace,
                ClassId = ClassName,
                DatasetId = DatasetId,
                Qualifier = qualifier,
            };

            var instances = _atriumClient.GetInstanceList(request)
                .ToList();

            // remove any previously published instances
            instances.RemoveAll(IsCached);
            return instances;
        }

        /// <summary>
        /// Matching on id and modified date lets the same record come back once it is modified
        /// again.
        /// </summary>
        private bool IsCached(InstanceInfo instance)
        {
            // an instance counts as already seen when both its id
            // and its modified date match a cached instance
            return _cachedInstances.Any(x => GetInstanceId(x) == GetInstanceId(instance) &&
                                             GetLastModifiedDate(x) == GetLastModifiedDate(instance));
        }

        private string GetInstanceId(InstanceInfo instanceInfo)
        {
            return (string)instanceInfo.GetValue(Attributes.GetInstanceId()).Value;
        }

        private DateTime GetLastModifiedDate(InstanceInfo instanceInfo)
        {
            // The modified date is read as an Int32 of Unix seconds.
            return DateTimeUtils.FromUnixTime((int)instanceInfo.GetValue(Attributes.GetModifiedDate()).Value);
        }

        private IEnumerable<IFilterCriteria> GetFilters(DateTime begin, DateTime end)
        {
            foreach (var filter in Filters)
            {
                yield return filter;
            }

            // Updated monitoring filters on the modified date, which covers new rows too; new-only
            // filters on the create date.
            var attributeName = MonitorUpdatedInstances ? ModifiedDateId : CreateDateId;
            // Inclusive lower and exclusive upper bound, so adjacent windows neither overlap nor
            // leave a gap at end.
            yield return FilterCriteria.GreaterThanOrEqualTo(attributeName, begin.ToOrchestratorString());

            yield return FilterCriteria.LessThan(attributeName, end.ToOrchestratorString());
        }

        private List<AttributeInfo> GetAttributes()
        {
            var classInfo = new ClassInfo(Namespace, ClassName);
            return _atriumClient.GetAttributeList(classInfo).ToList();
        }
    }
}
