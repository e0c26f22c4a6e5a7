/*
 * Downloads a note's attachment to a local folder and publishes the written path as "Attachment
 * Path". It fetches the annotation record with only documentbody, filename and isdocument. It
 * checks that the note is a document and reduces its filename to a bare name. It then lets
 * AttachmentFileName.Generate choose the final name from the "If Attachment Exists" option before
 * decoding the Base64 body to disk.
 */
using System.Collections.Generic;
using System.IO;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;
using static Evmeto.IntegrationPack.Microsoft.Dynamics.Strings.Display;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class GetAttachmentCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Note").AsString();
            ctx.DesignInput("Download Folder").AsString().WithFolderBrowser();
            ctx.DesignInput("If Attachment Exists").WithListBrowser(AttachmentSaveOptions.List).WithDefaultValue("Rename").NotRequired();
            ctx.DesignOutput("Attachment Path").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var id = ctx["Note"].AsString();
            var downloadFolder = ctx["Download Folder"].AsString();
            // If the input is absent the option falls back to "Rename", matching the designed
            // default.
            var saveOption = ctx.ContainsInput("If Attachment Exists") ? ctx["If Attachment Exists"].AsString() : "Rename";

            var entity = ctx.EntityDetails("annotation");
            var requiredAttrs = new List<string> { "documentbody", "filename", "isdocument" };
            var noteRecord = ctx.Service.GetRecord(entity, id, requiredAttrs);

            var savedPath = SaveAttachment(noteRecord, downloadFolder, saveOption);
            return new NameValuePublisher("Attachment Path", savedPath);
        }

        /// <summary>
        /// A null or empty generated name means nothing is written, and the published path is null.
        /// </summary>
        private static string SaveAttachment(EntityOutputRec rec, string downloadFolder, string saveOption)
        {
            CheckIsDoc(rec);
            var fileName = GetFileName(rec);
            var attachmentFileName = AttachmentFileName.Generate(downloadFolder, fileName, saveOption);
            if (string.IsNullOrEmpty(attachmentFileName))
            {
                return null;
            }
            var f = Path.Combine(downloadFolder, attachmentFileName);
            // FileMode.Create replaces any existing file at this path, so any handling of an
            // existing file must happen in Generate.
            using (var fsAttach = new FileStream(f, FileMode.Create))
            {
                var docBody = GetDocBody(rec);
                var docBytes = System.Convert.FromBase64String(docBody);
                fsAttach.Write(docBytes, 0, docBytes.Length);
                return f;
            }
        }

        private static void CheckIsDoc(EntityOutputRec rec)
        {
            if (!(bool)rec["isdocument"].Value)
            {
                throw ExceptionFactory.InvalidDocument();
            }
        }

        private static string GetFileName(EntityOutputRec rec)
        {
            // Path.GetFileName drops any directory part of the stored name, so "docs\report.pdf"
            // is written as "report.pdf".
            var fileName = (string)rec["filename"].Value;
            if (!fileName.IsNullOrEmpty())
            {
                fileName = Path.GetFileName(fileName);
            }
            // Names that are empty, "." or ".." after stripping would not name a file inside the
            // download folder, so they are rejected.
            if (fileName.IsNullOrEmpty() || fileName == "." || fileName == "..")
            {
                throw ExceptionFactory.InvalidFileName();
            }
            return fileName;
        }

        private static string GetDocBody(EntityOutputRec rec)
        {
            var docBody = (string)rec["documentbody"].Value;
            if (docBody.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidDocumentBody();
            }
            return docBody;
        }

        /// <summary>
        /// The save option is left out here because DoExecute falls back to "Rename" when it is
        /// absent.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Note", ctx);
            ValidateRequiredInput("Download Folder", ctx);
        }
    }
}
