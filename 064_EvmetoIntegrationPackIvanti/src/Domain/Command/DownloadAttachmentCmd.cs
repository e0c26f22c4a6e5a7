/*
 * Downloads an attachment's bytes and its stored name, then writes them into an existing local
 * folder and publishes the attachment ID and the written file path. DoExecute checks the folder
 * and calls DownloadAttachment, which fetches the bytes and reads the ATTACHNAME field of the
 * attachment record. It passes the result to SaveAttachment, which asks UniqueFileName.Generate
 * for a target name according to the chosen save option.
 */
using System.Collections.Generic;
using System.IO;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using static Evmeto.IntegrationPack.Ivanti.Domain.Strings.Display;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public class DownloadAttachmentCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput( "Attachment ID" ).AsString();
            ctx.DesignInput( "Download Folder" ).AsString().WithFolderBrowser();
            // This input is optional, and the designer pre-fills it with Rename.
            ctx.DesignInput("If Attachment Exists").WithListBrowser(FileSaveOptions.List).WithDefaultValue("Rename").NotRequired();

            ctx.DesignOutput("Attachment ID").AsString();
            ctx.DesignOutput("File Path").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var attachmentId = ctx["Attachment ID"].AsString();
            var folderWithOverwrite = ctx["Download Folder"].AsString();
            // When the input is absent at run time, Overwrite is used rather than the designer's
            // Rename value.
            var fileSaveOption = ctx.ContainsInput("If Attachment Exists") ? ctx["If Attachment Exists"].AsString() : "Overwrite";

            // A missing folder fails before anything is downloaded.
            if ( !Directory.Exists( folderWithOverwrite ) )
            {
                throw ExceptionFactory.InvalidDownloadFolder(folderWithOverwrite);
            }

            var attachment = DownloadAttachment(attachmentId, ctx);
            var path = SaveAttachment(attachment, folderWithOverwrite, fileSaveOption);

            var path2 = new Dictionary<string, object>
            {
                {"Attachment ID", attachmentId},
                {"File Path", path}
            };

            return new DictionaryPublisher(path2);
        }

        private static Attachment DownloadAttachment(string attachmentId, IIvantiContext ctx)
        {
            var boInfo = ctx.IvantiMetadata.AttachmentBusinessObject;
            var bytes = ctx.Service.DownloadAttachment(attachmentId);

            // The content and the name come from two separate service calls: first the file bytes,
            // then the attachment business object record with the same ID.
            IDictionary<string, object> attachmentRecord = ctx.Service.GetObject(boInfo.NamePlural, attachmentId);
            // A null field value gives a null name rather than an exception.
            var name = attachmentRecord["ATTACHNAME"]?.ToString();

            return new Attachment { Bytes = bytes, Name = name };
        }

        private static string SaveAttachment(Attachment attachment, string downloadFolder, string saveOption)
        {
            // GetFileName drops any directory part of the stored name, so the file lands directly
            // inside the download folder.
            var attachmentName = attachment.Name == null ? null : Path.GetFileName(attachment.Name);
            var fileName = UniqueFileName.Generate(downloadFolder, attachmentName, saveOption);
            // When Generate returns null or empty, nothing is written and the published File Path
            // is null.
            if (fileName.IsNullOrEmpty()) return null;

            var path = Path.Combine(downloadFolder, fileName);
            File.WriteAllBytes( path, attachment.Bytes );

            return path;
        }

        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput("Attachment ID", "Download Attachment", ctx);
            ValidateRequiredInput("Download Folder", "Download Attachment", ctx);
        }

        private class Attachment
        {
            public string Name { get; set; }
            public byte[] Bytes { get; set; }
        }
    }
}
