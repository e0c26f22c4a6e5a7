/*
 * Runs the Orchestrator activities against the Atrium client: create, update, delete, list,
 * advanced search and monitor. Each Execute overload resolves what it needs from the activity and
 * the request, builds a request object, calls the client, and then either returns a result or
 * publishes instances to the activity response. GetAttributes queries the client for a class's
 * attribute list on every call, and nothing is cached between calls. GetDatasetId turns a dataset
 * name into its id and is used by every overload. The one logger, created in the constructor,
 * writes all messages through the activity response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public class ExecuteContext : IExecuteContext
    {
        /// <summary>
        /// Gives access to the CMDB. Every attribute lookup, dataset lookup and instance operation
        /// in this class goes through this client.
        /// </summary>
        private readonly IAtriumClient _atriumClient;
        /// <summary>
        /// Holds the activity's Inputs, which supply attribute values for create and update, and
        /// its Filters, which build the qualifier for listing and feed the monitor.
        /// </summary>
        private readonly IActivityRequest _activityRequest;
        private readonly IActivityResponse _activityResponse;
        private readonly IActivityLogger _activityLogger;

        public ExecuteContext(IAtriumClient atriumClient, IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            _atriumClient = atriumClient;
            _activityRequest = activityRequest;
            _activityResponse = activityResponse;
            // The logger writes through the same response object that Publish uses, so log
            // messages and published data share one destination.
            _activityLogger = new ActivityLogger("BMC Atrium", activityResponse);
        }

        public void LogInfo(string message, params object[] arguments)
        {
            _activityLogger.LogInfo(message, arguments);
        }

        public string Execute(ICreateInstanceActivity activity)
        {
            // The attribute list passes through WhereMutable before it is used to pick input
            // values, so it can differ from the full list that the read operations publish with.
            var attributes = this.GetAttributes(activity.Namespace, activity.ClassName).WhereMutable();
            var attributeValues = this.GetAttributeValues(attributes);

            var datasetId = this.GetDatasetId(activity.DatasetName);

            LogInfo("Creating new {0}.{1} instance in dataset {2}.", activity.Namespace, activity.ClassName, activity.DatasetName);

            var request = new CreateInstanceRequest()
                .WithNamespace(activity.Namespace)
                .WithClass(activity.ClassName)
                .WithDataset(datasetId)
                .WithAttributes(attributeValues);

            // Returns the id the client gives the new instance. The method logs that id and also
            // returns it.
            var createdInstanceId = _atriumClient.CreateInstance(request);
            LogInfo("Created new {0}.{1} instance in dataset {2} with InstanceId {3}.", activity.Namespace, activity.ClassName, activity.DatasetName, createdInstanceId);
            return createdInstanceId;
        }

        public void Execute(IUpdateInstanceActivity activity)
        {
            // The steps match create: the attributes that pass WhereMutable select which inputs
            // become attribute values on the request.
            var attributes = this.GetAttributes(activity.Namespace, activity.ClassName).WhereMutable();
            var attributeValues = this.GetAttributeValues(attributes);

            var datasetId = this.GetDatasetId(activity.DatasetName);

            LogInfo("Updating {0}.{1} instance in dataset {2} with InstanceId {3}.", activity.Namespace, activity.ClassName, activity.DatasetName, activity.InstanceId);

            var request = new UpdateInstanceRequest
            {
                Namespace = activity.Namespace,
                ClassId = activity.ClassName,
                DatasetId = datasetId,
                InstanceId = activity.InstanceId
            };
            
            // The request is built first and its AttributeValues collection is filled afterwards,
            // because the values are not set in the object initializer.
            request.AttributeValues.AddRange(attributeValues);
            _atriumClient.UpdateInstance(request);
        }

        public void Execute(IDeleteInstanceActivity activity)
        {
            // The delete is logged before the dataset is resolved, so the log line still appears
            // when GetDatasetId throws for an unknown name.
            LogInfo("Deleting {0}.{1} instance in dataset {2} with InstanceId {3}.", activity.Namespace, activity.ClassName, activity.DatasetName, activity.InstanceId);
            var datasetId = this.GetDatasetId(activity.DatasetName);

            var request = new DeleteInstanceRequest()
            {
                Namespace = activity.Namespace,
                ClassId = activity.ClassName,
                DatasetId = datasetId,
                InstanceId = activity.InstanceId
            };
            _atriumClient.DeleteInstance(request);
        }

        public int Execute(IGetInstancesActivity activity)
        {
            var attributes = this.GetAttributes(activity.Namespace, activity.ClassName);

            var datasetId = this.GetDatasetId(activity.DatasetName);
            // The request's filters are paired with the class attributes to produce the qualifier
            // string. That same qualifier is logged and sent with the request.
            var qualifier = _activityRequest.Filters.WithAttributes(attributes).GenerateQualifier();

            LogInfo("Retrieving {0}.{1} instances from dataset {2} with qualifier '{3}'", activity.Namespace, activity.ClassName, datasetId, qualifier);

            var request = new GetInstanceRequest
            {
                Namespace = activity.Namespace,
                ClassId = activity.ClassName,
                DatasetId = datasetId,
                Qualifier = qualifier,
                SortBy = activity.SortBy,
                Ascending = activity.AscendingOrder,
                FirstRetrieve = activity.FirstRetrieve,
                MaxRetrieve = activity.MaxRetrieve,
            };

            IEnumerable<InstanceInfo> list = _atriumClient.GetInstanceList(request);
            // The publisher takes the unfiltered class attributes, and the method returns whatever
            // PublishRange returns for the retrieved list.
            var publisher = new InstancePublisher(_activityResponse, attributes);
            return publisher.PublishRange(list);
        }

        public int Execute(IAdvancedSearchActivity activity)
        {
            // Unlike GetInstances, this overload sends the user's SearchCriteria text as the
            // qualifier exactly as written, without building it from filters.
            LogInfo("Retrieving {0}.{1} instances from dataset {2} with qualifier {3}", activity.Namespace, activity.ClassName, activity.DatasetName, activity.SearchCriteria);
            var attributes = this.GetAttributes(activity.Namespace, activity.ClassName);
            var datasetId = this.GetDatasetId(activity.DatasetName);
            var request = new GetInstanceRequest
            {
                Namespace = activity.Namespace,
                ClassId = activity.ClassName,
                DatasetId = datasetId,
                Qualifier = activity.SearchCriteria,
                SortBy = activity.SortBy,
                Ascending = activity.AscendingOrder,
                FirstRetrieve = activity.FirstRetrieve,
                MaxRetrieve = activity.MaxRetrieve,
            };

            var list = _atriumClient.GetInstanceList(request);
            var publisher = new InstancePublisher(_activityResponse, attributes);
            return publisher.PublishRange(list);
        }

        public int Execute(IMonitorInstancesActivity activity)
        {
            var attributes = this.GetAttributes(activity.Namespace, activity.ClassName);
            var datasetId = this.GetDatasetId(activity.DatasetName);
            var monitor = new InstanceMonitor(_atriumClient)
            {
                Namespace = activity.Namespace,
                ClassName = activity.ClassName,
                DatasetId = datasetId,
                MonitorInterval = TimeSpan.FromSeconds(Math.Max(activity.MonitorInterval, 15)),
                MonitorNewInstances = activity.MonitorNewInstances,
                MonitorUpdatedInstances = activity.MonitorUpdatedInstances,
                Filters = _activityRequest.Filters,
                Logger = _activityLogger
            };

            // The monitor receives the raw request filters and the shared logger, and its result
            // is published in the same way as the list operations.
            var list = monitor.Execute();
            var publisher = new InstancePublisher(_activityResponse, attributes);
            return publisher.PublishRange(list);
        }

        public void Publish(string name, object value)
        {
            _activityResponse.Publish(name, value);
        }

        public void Publish(System.Collections.IDictionary value)
        {
            _activityResponse.Publish(value);
        }

        /// <summary>
        /// Makes a fresh client call each time it runs. A single Execute can therefore fetch
        /// attributes twice: once for the target class and once inside GetDatasetId.
        /// </summary>
        private IEnumerable<AttributeInfo> GetAttributes(string namespaceName, string className)
        {
            LogInfo("Retrieving attributes for class {0}.{1}",namespaceName, className);
            var classInfo = new ClassInfo(namespaceName, className);
            return _atriumClient.GetAttributeList(classInfo);
        }

        private IEnumerable<AttributeValue> GetAttributeValues(IEnumerable<AttributeInfo> attributes)
        {
            return _activityRequest.Inputs.WithAttributes(attributes).GetAttributeValues();
        }

        private string GetDatasetId(string datasetName)
        {
            LogInfo("Retrieving DatasetId for dataset '{0}'.", datasetName);
            // A null, empty or whitespace name yields an empty id with no lookup. The log line
            // above still runs for it.
            if (string.IsNullOrWhiteSpace(datasetName))
            {
                return string.Empty;
            }

            var datasetNamespace = "BMC.CORE.CONFIG";
            var datasetClassName = "BMC_Dataset";
            // Loads the attribute metadata of the dataset class so that the name and id attributes
            // of each dataset instance can be read.
            var attributes = GetAttributes(datasetNamespace, datasetClassName).ToList();

            var nameAttribute = attributes.FindByNameOrId("DATASET_NAME");
            var idAttribute = attributes.FindByNameOrId("DATASET_ID");

            // Takes the first dataset whose name attribute value equals the requested name. If the
            // name appears more than once, list order decides which one is used.
            var instanceInfo = _atriumClient.GetDatasetList().FirstOrDefault(x => x.GetValue(nameAttribute).Value.Equals(datasetName));

            if (instanceInfo == null)
            {
                // An unmatched name throws instead of returning an empty id, so the calling
                // operation stops before any request is sent.
                throw ExceptionFactory.DatasetNotFoundException(datasetName);
            }

            return instanceInfo.GetValue(idAttribute).GetValue<string>();
        }
    }
}
