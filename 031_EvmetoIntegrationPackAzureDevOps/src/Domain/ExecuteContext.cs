/*
 * Gives a command run-time access to one activity request and its response. Inputs are read
 * through the indexer, results go out through the Publish methods, and warnings and log entries go
 * to the same response. The logger is built only when Logger is first read. WithCollection hands
 * this instance to a new TfsExecuteContext and returns what its WithCollection gives back.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    using System;
    using System.Collections.Generic;
    using Evmeto.Common.Integration.Activity.Log;
    using Evmeto.Common.Integration.Activity.Null;
    using Evmeto.Common.Integration.Extensions;
    using Common;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class ExecuteContext : IExecuteContext
    {
        private readonly IActivityRequest _activityRequest;
        private readonly IActivityResponse _activityResponse;
        /// <summary>
        /// Lazy defers creating the ActivityLogger until a command reads Logger. Its default
        /// thread-safe mode means every read gets the same instance.
        /// </summary>
        private readonly Lazy<IActivityLogger> _activityLogger;

        /// <summary>
        /// The setter allows the client to be replaced after construction.
        /// </summary>
        public ITfsClient TfsClient { get; set; }


        public ExecuteContext(ITfsClient tfsClient, IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            TfsClient = tfsClient;
            _activityRequest = activityRequest;
            _activityResponse = activityResponse;
            _activityLogger = new Lazy<IActivityLogger>(CreateLogger);
        }

        public IInputCollection Inputs => _activityRequest.Inputs;

        public IFilterCollection Filters => _activityRequest.Filters;

        public IActivityLogger Logger => _activityLogger.Value;

        private IActivityLogger CreateLogger()
        {
            return new ActivityLogger("Azure DevOps", _activityResponse);
        }

        public IRuntimeValue this[string name]
        {
            // A missing input yields NullRuntimeValue.Instance rather than null. Callers such as
            // CommandBase.ValidateProperty can therefore call AsString on the result directly.
            get { return _activityRequest.Inputs.TryGetValue(name, out var value) ? value : NullRuntimeValue.Instance; }
        }

        public void Publish(object activityData)
        {
            _activityResponse.Publish(activityData);
        }

        public int PublishRange(IEnumerable<object> activityData)
        {
            // This overload goes through the response's WithFiltering wrapper and returns the
            // count it reports. The id-based overload below publishes straight to the response.
            return _activityResponse.WithFiltering().PublishRange(activityData);
        }

        public int PublishRange(string id, System.Collections.IEnumerable values)
        {
            return _activityResponse.PublishRange(id, values);
        }

        public void Publish(string name, object value)
        {
            _activityResponse.Publish(name, value);
        }

        public void LogWarningMessage(string warningMessage)
        {
            _activityResponse.LogWarningMessage(warningMessage);
        }

        public void ReportWarningEvent(string summary, string details)
        {
            _activityResponse.ReportWarningEvent(summary, details);
        }

        /// <summary>
        /// Returns an <see cref="ITfsExecuteContext"/> to use when executing activities targeting a specific TFS collection.
        /// </summary>
        /// <param name="collectionName">The TFS collection name.</param>
        public ITfsExecuteContext WithCollection(string collectionName)
        {
            return new TfsExecuteContext(this).WithCollection(collectionName);
        }
    }
}
