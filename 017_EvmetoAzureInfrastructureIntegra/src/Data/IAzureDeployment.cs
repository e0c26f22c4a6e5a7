/*
 * Read-only view of one deployment: its identifiers, mode, state, time, outputs, parameters and
 * template.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureDeployment
    {
        string CorrelationId { get; }
        string DeploymentId { get; }
        IEnumerable<AzureDeploymentOutput> DeploymentOutputs { get; }
        /// <summary>
        /// Typed as object, so callers must cast or inspect it.
        /// </summary>
        object DeploymentParameters { get; }
        string Mode { get; }
        string Name { get; }
        string ProvisioningState { get; }
        DateTime? Timestamp { get; }
        IAzureTemplate Template { get; }
    }
}
