using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Autotask.Metadata;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    /// <summary>
    /// The calls the pack makes on AutotaskService.
    /// </summary>
    public interface IAutotaskService
    {
        /// <summary>
        /// GetResources takes the whole query as one object; the other calls name the endpoint and,
        /// except for create, the resource id.
        /// </summary>
        ApiEntity GetEntity(string endpoint);
        long CreateResource(string endpoint, Dictionary<string, object> inputData);
        long UpdateResource(string endpoint, long resourceId, Dictionary<string, object> inputData);
        long DeleteResource(string endpoint, long resourceId);
        GetResourceResponse GetResource(string endpoint, long resourceId);
        GetResourcesResponse GetResources(GetResourceInfo info);
    }
}
