using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Proxy;

namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    /// <summary>
    /// Server operations on the TFS work-item client: each call connects to the named collection on
    /// the configured server with the configured credentials.
    /// </summary>
    public class TfsClient : ITfsClient
    {
        private readonly TfsConfigurationServer _server;

        private static readonly RemoteCertificateValidationCallback AcceptAnyCertificate =
            (sender, certificate, chain, errors) => true;

        public TfsClient(Uri serverUri, string userName, string password, string personalAccessToken,
            bool skipCertificateValidation, string authenticationType, string managedIdentityClientId,
            bool useAzureInteractive)
        {
            if (skipCertificateValidation)
            {
                ServicePointManager.ServerCertificateValidationCallback = AcceptAnyCertificate;
            }
            else if (ServicePointManager.ServerCertificateValidationCallback == AcceptAnyCertificate)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }

            // Credentials are built once, here. For managed identity or interactive sign-in this
            // throws before any server object exists.
            _server = new TfsConfigurationServer(serverUri,
                CreateCredentials(userName, password, personalAccessToken, authenticationType, managedIdentityClientId, useAzureInteractive));
        }

        /// <summary>
        /// A token goes as the password of an empty user; Windows authentication uses the user name
        /// and password. Managed identity and interactive sign-in have no token source here.
        /// </summary>
        private static ICredentials CreateCredentials(string userName, string password, string personalAccessToken,
            string authenticationType, string managedIdentityClientId, bool useAzureInteractive)
        {
            // This check comes first, so interactive sign-in throws even when a token or password
            // is also given. Type names compare without regard to case.
            if (useAzureInteractive || string.Equals(authenticationType, "Managed Identity", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Entra ID sign-in (managed identity " + managedIdentityClientId + ") is not available on this machine.");
            }

            // A token is used when the type says so, or when no type is given and a token is
            // present. Any other type, including an unrecognised one, falls through to user name
            // and password.
            if (string.Equals(authenticationType, "Personal Access Token", StringComparison.OrdinalIgnoreCase)
                || (string.IsNullOrEmpty(authenticationType) && !string.IsNullOrEmpty(personalAccessToken)))
            {
                return new NetworkCredential(string.Empty, personalAccessToken);
            }

            return new NetworkCredential(userName, password);
        }

        /// <summary>
        /// Every call looks up the collection and authenticates again; no store is kept between
        /// calls.
        /// </summary>
        private WorkItemStore GetStore(string collectionName)
        {
            var collection = _server.GetTeamProjectCollection(collectionName);
            collection.EnsureAuthenticated();
            return collection.GetService<WorkItemStore>();
        }

        private WorkItemType GetWorkItemType(string collectionName, string projectName, string workItemName) =>
            GetStore(collectionName).Projects[projectName].WorkItemTypes[workItemName];

        public IEnumerable<string> GetCollectionNames() => _server.GetCollectionNames();

        /// <summary>
        /// ToList runs the query now, while the store is live, not later when the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<string> GetProjectNames(string collectionName) =>
            GetStore(collectionName).Projects.Select(project => project.Name).ToList();

        public IEnumerable<string> GetWorkItemNames(string collectionName, string projectName) =>
            GetStore(collectionName).Projects[projectName].WorkItemTypes.Select(type => type.Name).ToList();

        /// <summary>
        /// This builds a new, unsaved work item of the type only to read its fields; nothing is
        /// stored on the server.
        /// </summary>
        public FieldCollection GetWorkItemFieldCollection(string collectionName, string projectName, string workItemName) =>
            GetWorkItemType(collectionName, projectName, workItemName).NewWorkItem().Fields;

        public FieldDefinitionCollection GetWorkItemFieldDefinitionCollection(string collectionName, string projectName, string workItemName) =>
            GetWorkItemType(collectionName, projectName, workItemName).FieldDefinitions;

        public FieldDefinitionCollection GetAllWorkItemFieldDefinitionCollection(string collectionName) =>
            GetStore(collectionName).FieldDefinitions;

        public AllowedValuesCollection GetAllowedValues(string collectionName, string fieldName) =>
            GetStore(collectionName).FieldDefinitions[fieldName].AllowedValues;

        public WorkItem CreateWorkItem(string collectionName, string projectName, string workItemName) =>
            GetWorkItemType(collectionName, projectName, workItemName).NewWorkItem();

        public WorkItem GetWorkItemById(string collectionName, int workItemId) =>
            GetStore(collectionName).GetWorkItem(workItemId);

        public void SaveWorkItem(WorkItem workItem) => workItem.Save();

        public NodeCollection GetIterationNodes(string collectionName, string projectName) =>
            GetStore(collectionName).Projects[projectName].IterationRootNodes;

        public IEnumerable<string> GetIterationNames(string collectionName, string projectName) =>
            GetPaths(GetIterationNodes(collectionName, projectName)).ToList();

        public bool GetIterationId(string collectionName, string projectName, string workItemName, string iterationPath, ref int iterationId) =>
            TryGetNodeId(GetIterationNodes(collectionName, projectName), iterationPath, ref iterationId);

        public NodeCollection GetAreaNodes(string collectionName, string projectName) =>
            GetStore(collectionName).Projects[projectName].AreaRootNodes;

        public IEnumerable<string> GetAreaNames(string collectionName, string projectName) =>
            GetPaths(GetAreaNodes(collectionName, projectName)).ToList();

        public bool GetAreaId(string collectionName, string projectName, string workItemName, string areaPath, ref int areaId) =>
            TryGetNodeId(GetAreaNodes(collectionName, projectName), areaPath, ref areaId);

        /// <summary>
        /// Depth-first: each node's path comes before the paths of its children.
        /// </summary>
        private static IEnumerable<string> GetPaths(NodeCollection nodes) =>
            nodes.SelectMany(node => new[] { node.Path }.Concat(GetPaths(node.ChildNodes)));

        private static IEnumerable<Node> GetNodes(NodeCollection nodes) =>
            nodes.SelectMany(node => new[] { node }.Concat(GetNodes(node.ChildNodes)));

        /// <summary>
        /// Matches the full path without regard to case, and the first node in depth-first order
        /// wins. With no match it returns false and leaves id as passed.
        /// </summary>
        private static bool TryGetNodeId(NodeCollection rootNodes, string path, ref int id)
        {
            var node = GetNodes(rootNodes).FirstOrDefault(n => string.Equals(n.Path, path, StringComparison.OrdinalIgnoreCase));
            if (node == null)
            {
                return false;
            }

            id = node.Id;
            return true;
        }

        public void DeleteWorkItem(string collectionName, int workItemId)
        {
            // Only one id is destroyed, so at most one error is expected; its exception is
            // rethrown as it is.
            var error = GetStore(collectionName).DestroyWorkItems(new[] { workItemId }).FirstOrDefault();
            if (error != null)
            {
                throw error.Exception;
            }
        }

        public WorkItemCollection QueryWorkItems(string collectionName, string query) =>
            GetStore(collectionName).Query(query);

        public int AddAttachment(string collectionName, int workItemId, string path, string comment)
        {
            // The work item is fetched fresh, so the attachment is added to the server's current
            // copy.
            var workItem = GetWorkItemById(collectionName, workItemId);
            var attachment = new Attachment(path, comment);
            workItem.Attachments.Add(attachment);
            workItem.Save();
            // The id is read after Save, which stores the attachment on the server.
            return attachment.Id;
        }

        public int SaveAllAttachments(string collectionName, int workItemId, string path, bool overwrite)
        {
            // Without overwrite, existing files are kept and the new copy gets a free name. Ignore
            // is never chosen here.
            var options = overwrite ? AttachmentOptions.Overwrite : AttachmentOptions.Rename;
            // ToList snapshots the attachments before any download. Each save fetches the work
            // item again.
            var attachments = GetAttachments(collectionName, workItemId).ToList();
            foreach (var attachment in attachments)
            {
                SaveAttachment(collectionName, workItemId, attachment.Id, path, options);
            }

            return attachments.Count;
        }

        /// <summary>
        /// Returns the path written; with Ignore and an existing file, that file's path, unchanged.
        /// Rename adds " (n)" before the extension until the name is free.
        /// </summary>
        public string SaveAttachment(string collectionName, int workItemId, int attachmentId, string path, AttachmentOptions attachmentOptions)
        {
            var attachment = GetAttachments(collectionName, workItemId).FirstOrDefault(a => a.Id == attachmentId)
                ?? throw new ApplicationException($"Attachment {attachmentId} not found on work item {workItemId}.");

            // This does nothing when the folder already exists.
            Directory.CreateDirectory(path);
            var target = Path.Combine(path, attachment.Name);
            if (File.Exists(target))
            {
                if (attachmentOptions == AttachmentOptions.Ignore)
                {
                    return target;
                }

                if (attachmentOptions == AttachmentOptions.Rename)
                {
                    var stem = Path.GetFileNameWithoutExtension(attachment.Name);
                    // Counts up from 1 until the name is free. For stem "log" it tries "log (1)",
                    // then "log (2)", each followed by the attachment's Extension.
                    for (var n = 1; File.Exists(target); n++)
                    {
                        target = Path.Combine(path, $"{stem} ({n}){attachment.Extension}");
                    }
                }
            }

            // DownloadFile writes to a temporary file. That file is copied over the target,
            // replacing any file kept under Overwrite, and then deleted.
            var download = _server.GetTeamProjectCollection(collectionName).GetService<WorkItemServer>().DownloadFile(attachmentId);
            File.Copy(download, target, true);
            File.Delete(download);
            return target;
        }

        public AttachmentCollection GetAttachments(string collectionName, int workItemId) =>
            GetWorkItemById(collectionName, workItemId).Attachments;

        public void DeleteAttachment(string collectionName, int workItemId, int attachmentId)
        {
            var workItem = GetWorkItemById(collectionName, workItemId);
            // Throws when the id is not among the work item's attachments. The removal only takes
            // effect on Save.
            var attachment = workItem.Attachments.FirstOrDefault(a => a.Id == attachmentId)
                ?? throw new ApplicationException($"Attachment {attachmentId} not found on work item {workItemId}.");
            workItem.Attachments.Remove(attachment);
            workItem.Save();
        }

        public ProjectCollection GetProjects(string collectionName) => GetStore(collectionName).Projects;
    }
}
