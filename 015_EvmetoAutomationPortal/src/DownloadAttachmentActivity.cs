/*
 * Saves an attachment's base64 content as a file in a chosen folder. Run time fetches the
 * attachment by ID, creates the folder if needed and derives a file name: a random one if the
 * attachment has none, plus an extension from the content type if the name lacks one. It then
 * checks that the path stays inside the folder and writes the decoded bytes, unless the file
 * exists and overwriting is off. The ID, folder, content type, file name and full path are exposed
 * as output properties.
 */
using System;
using System.IO;
using System.Linq;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Download Attachment", ShowFilters = false)]
    public sealed class DownloadAttachmentActivity : ActivityBase
    {
        [ActivityOutput("Attachment ID", "The ID of the Automation Portal attachment that was downloaded.")]
        public int AttachmentId { get; set; }

        [ActivityOutput("Content-Type", "The content type of the attachment")]
        public string ContentType { get; private set; }

        [ActivityOutput("Destination Folder")]
        public string DestinationFolder { get; set; }

        [ActivityOutput("Destination Filename", "The name of the downloaded attachment file.")]
        public string Filename { get; private set; }

        [ActivityOutput("Destination Filepath", "The full path of the file that the attachment was saved to.")]
        public string Filepath { get; private set; }

        /// <summary>
        /// Defaults to true, so an existing file is replaced unless the runbook turns this off.
        /// </summary>
        [ActivityInput("Overwrite", Default = true)]
        public bool Overwrite { get; set; } = true;

        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Attachment ID");
            context.AddProperty("Destination Folder").WithFolderBrowser();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            AttachmentId = context.GetValueOrThrow<int>("Attachment ID");
            DestinationFolder = context.GetValueOrThrow<string>("Destination Folder");

            LogInfo($"Downloading content from attachment {AttachmentId} ...");

            var attachment = context.Attachments.Get(AttachmentId);

            Filename = attachment.FileName;
            ContentType = attachment.ContentType;

            var destination = new DirectoryInfo(DestinationFolder);
            destination.CreateIfDoesNotExist();

            // An empty attachment name is replaced by a random name with its extension removed,
            // for example "abcd1234.xyz" becomes "abcd1234"; an extension is then added below.
            Filename = Filename.IfNullOrEmpty(Path.GetFileNameWithoutExtension(Path.GetRandomFileName())) ??
                throw EmptyFilenameException();

            if (Path.GetExtension(Filename).IsNullOrEmpty())
            {
                // No content type gives "bin"; otherwise the MIME map supplies the extension, so a
                // name "report" with type "application/pdf" becomes "report.pdf".
                string fileExtension = ContentType.IsNullOrEmpty() ? "bin" : HeyRed.Mime.MimeTypesMap.GetExtension(ContentType);
                Filename = $"{Filename}.{fileExtension}";
            }

            Filepath = Path.Combine(DestinationFolder, Filename);

            // Rejects names that resolve outside the folder, for example "..\x.txt" under C:\out
            // resolves to C:\x.txt and fails here.
            if (!IsWithinFolder(DestinationFolder, Filepath))
            {
                throw new IOException(
                    $"Unable to download attachment {AttachmentId}. The filename '{Filename}' does not resolve to a file inside the destination folder.");
            }

            if (File.Exists(Filepath))
            {
                if (Overwrite)
                {
                    LogInfo($"Overwriting file at '{Filepath}'.");
                }
                else
                {
                    LogInfo($"The file {Filepath} already exists and overwrite is disabled.");
                    // Returns without writing, but the file name, path and content type outputs
                    // keep the values computed in this run.
                    return;
                }
            }

            // Decoding happens only after every check, so nothing is written when any check fails.
            byte[] bytes = System.Convert.FromBase64String(attachment.Content);
            File.WriteAllBytes(Filepath, bytes);

            LogInfo($"Downloaded content from attachment {AttachmentId} to '{Filepath}'");
        }

        /// <summary>
        /// Adding a trailing separator stops a sibling such as C:\out2\f from matching C:\out.
        /// Requiring a strictly longer path excludes the folder itself. Case is ignored.
        /// </summary>
        private static bool IsWithinFolder(string folder, string path)
        {
            string fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) &&
                !fullFolder.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }

            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullFolder.Length &&
                   fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private Exception EmptyFilenameException() => new DirectoryNotFoundException(
            $"Unable to download attachment {AttachmentId}. The filename is empty.");
    }
}
