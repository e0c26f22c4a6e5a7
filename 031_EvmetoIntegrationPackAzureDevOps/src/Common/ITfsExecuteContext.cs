/*
 * Declares a chainable contract for Azure DevOps work item, attachment and project operations.
 * Each With method takes one string setting and returns the context type, so settings can be
 * chained before calling a void AndPublish operation, which hands nothing back to the caller.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public interface ITfsExecuteContext
    {
        ITfsExecuteContext WithCollection(string collection);
        ITfsExecuteContext WithProject(string project);
        ITfsExecuteContext WithWorkItemType(string workItemType);
        ITfsExecuteContext WithWorkItemId(string workItemId);
        ITfsExecuteContext WithMonitorType(string monitorType);
        ITfsExecuteContext WithFilePath(string path);
        ITfsExecuteContext WithComment(string comment);
        ITfsExecuteContext WithAttachmentId(string attachmentId);
        ITfsExecuteContext WithFolderPath(string path);
        ITfsExecuteContext WithIfAttachmentExists(string ifAttachmentExists);
        void CreateWorkItemAndPublish();
        void UpdateWorkItemAndPublish();
        void DeleteWorkItemAndPublish();
        void GetWorkItemAndPublish();
        /// <summary>
        /// Unlike the other operations, this one takes its polling interval as an argument on each
        /// call rather than through a With method.
        /// </summary>
        void MonitorWorkItemAndPublish(int pollingInterval);
        void AddAttachmentAndPublish();
        void DeleteAttachmentAndPublish();
        void SaveAttachmentAndPublish();
        void GetAttachmentsAndPublish();
        void GetProjectAndPublish();
    }
}
