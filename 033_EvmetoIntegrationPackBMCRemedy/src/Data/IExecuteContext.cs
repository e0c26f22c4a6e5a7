/*
 * Defines runtime contexts for the activities. IExecuteContext reads inputs, publishes outputs,
 * and narrows to one form, either for request operations through WithForm or for polling through
 * Monitor. The form context's create, update, delete and attachment calls take or return a request
 * ID, and the GetAndPublishRequests overloads return a count.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public interface IExecuteContext
    {
        IRuntimeValue GetInputValue(string name);
        void Publish(string name, object value);

        IExecuteContextWithForm WithForm(string form);
        IMonitorContext Monitor(string form);
    }

    public interface IExecuteContextWithForm
    {
        void DeleteRequest(string requestId);
        string CreateRequest();
        void UpdateRequest(string requestId);
        void UploadAttachment(string requestId);
        void DownloadAttachment(string requestId);

        IEnumerable<RemedyRequest> GetRequests();
        int GetAndPublishRequests();
        int GetAndPublishRequests(string sortBy, int firstRetrieve, int maxItems, bool ascending);
        int GetAndPublishRequests(string qualification);
    }
}
