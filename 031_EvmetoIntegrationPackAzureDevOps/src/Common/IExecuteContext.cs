/*
 * Run-time view handed to commands. It exposes the configured ITfsClient and the request's inputs
 * and filters, publishes results as single values, objects or ranges, logs warnings, and opens a
 * per-collection chain through WithCollection.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public interface IExecuteContext
    {
        ITfsClient TfsClient { get; set; }

        IRuntimeValue this[string name] { get; }

        void Publish(object activityData);

        int PublishRange(IEnumerable<object> activityData);

        int PublishRange(string id, IEnumerable values);

        void Publish(string name, object value);

        void LogWarningMessage(string warningMessage);

        void ReportWarningEvent(string summary, string details);

        IFilterCollection Filters { get; }

        IInputCollection Inputs { get; }

        ITfsExecuteContext WithCollection(string collectionName);
    }
}
