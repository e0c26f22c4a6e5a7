/*
 * Server operations behind the contexts and commands, returning TFS work-item tracking client
 * types such as WorkItem, FieldCollection and AttachmentCollection. Apart from GetCollectionNames
 * and SaveWorkItem, each call names its collection first, and work items are addressed by integer
 * id.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public interface ITfsClient
    {
        IEnumerable<string> GetCollectionNames();

        IEnumerable<string> GetProjectNames(string collectionName);

        IEnumerable<string> GetWorkItemNames(string collectionName, string projectName);

        FieldCollection GetWorkItemFieldCollection(string collectionName, string projectName, string workItemName);

        FieldDefinitionCollection GetWorkItemFieldDefinitionCollection(string collectionName, string projectName, string workItemName);

        FieldDefinitionCollection GetAllWorkItemFieldDefinitionCollection(string collectionName);

        AllowedValuesCollection GetAllowedValues(string collectionName, string fieldName);

        WorkItem CreateWorkItem(string collectionName, string projectName, string workItemName);

        WorkItem GetWorkItemById(string collectionName, int workItemId);

        void SaveWorkItem(WorkItem workItem);

        NodeCollection GetIterationNodes(string collectionName, string projectName);

        IEnumerable<string> GetIterationNames(string collectionName, string projectName);

        /// <summary>
        /// The bool and the ref argument are the only results. Because it is ref, callers must pass
        /// an assigned int; GetAreaId works the same way.
        /// </summary>
        bool GetIterationId(string collectionName, string projectName, string workItemName, string iterationPath, ref int iterationId);

        NodeCollection GetAreaNodes(string collectionName, string projectName);

        IEnumerable<string> GetAreaNames(string collectionName, string projectName);

        bool GetAreaId(string collectionName, string projectName, string workItemName, string areaPath, ref int areaId);

        void DeleteWorkItem(string collectionName, int workItemId);

        WorkItemCollection QueryWorkItems(string collectionName, string query);

        int AddAttachment(string collectionName, int workItemId, string path, string comment);

        /// <summary>
        /// Takes a plain overwrite flag and returns an int, while SaveAttachment below takes an
        /// AttachmentOptions mode and returns a string.
        /// </summary>
        int SaveAllAttachments(string collectionName, int workItemId, string path, bool overwrite);

        string SaveAttachment(string collectionName, int workItemId, int attachmentId, string path, AttachmentOptions attachmentOptions);

        AttachmentCollection GetAttachments(string collectionName, int workItemId);

        void DeleteAttachment(string collectionName, int workItemId, int attachmentId);

        ProjectCollection GetProjects(string collectionName);
    }
}
