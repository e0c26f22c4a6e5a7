/*
 * Uploads a local file as an attachment to an Ivanti record and links it to that record. Design
 * offers only business object types that the attachment object has a relation to, then adds the
 * record ID and file path inputs once a type is chosen. Execute validates inputs, resolves the
 * relation, reads the file, uploads it and creates the relation, then publishes the attachment ID
 * and record ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    #region Upload Attachment

    public class UploadAttachmentCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            var attach = ctx.IvantiMetadata.AttachmentBusinessObject.Relations
                .Select(rel => rel.RelatedBusinessObject)
                .Select(ot => ctx.IvantiMetadata.GetBusinessObject(ot).DisplayName).ToList();
            // WithRedesign makes a change of type rerun design, so the inputs below follow the
            // chosen type; until one is set the method returns after this list.
            ctx.DesignInput("Business Object Type").AsString().WithListBrowser(attach).WithRedesign();
            if (!ctx.ContainsInput("Business Object Type")) return;
            var objectType = ctx["Business Object Type"].AsString();
            if (objectType.IsNullOrEmpty()) return;

            var businessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);
            // The record ID input is named by the chosen type's RecId field display name, and
            // Validate and DoExecute read it back under that same name.
            ctx.DesignInput(businessObject.RecIdField.DisplayName).AsString();
            ctx.DesignInput("File Path").AsString().WithFileBrowser();

            ctx.DesignOutput(businessObject.RecIdField.DisplayName).AsString();
            ctx.DesignOutput("Attachment ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectType = ctx["Business Object Type"].AsString();
            var filePath = ctx["File Path"].AsString();

            var ivantiBusinessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);
            var attachmentBusinessObject = ctx.IvantiMetadata.AttachmentBusinessObject;

            // The relation is resolved before the file check, so an unrelated type fails even when
            // the path is also bad.
            var relation = GetBusinessObjectRelationship(attachmentBusinessObject, ivantiBusinessObject);

            if (!File.Exists(filePath))
            {
                throw ExceptionFactory.InvalidAttachmentFilePath(filePath);
            }

            string fileName = Path.GetFileName(filePath);
            // The whole file is read into memory before upload.
            byte[] data = File.ReadAllBytes(filePath);
            string recId = ctx[ivantiBusinessObject.RecIdField.DisplayName].AsString();

            string attachmentId = ctx.Service.UploadAttachment(recId, ivantiBusinessObject.Name, fileName, data);

            // Links the new attachment to the record through the relation found above, addressed
            // by the attachment object's plural name.
            ctx.Service.CreateRelation(attachmentBusinessObject.NamePlural, relation.Name, attachmentId, recId);

            return new DictionaryPublisher(new Dictionary<string, object>
            {
                {"Attachment ID", attachmentId},
                {ivantiBusinessObject.RecIdField.DisplayName, recId}
            });
        }

        private static Relation GetBusinessObjectRelationship(BusinessObject attachmentBusinessObject, BusinessObject businessObject)
        {
            // Matches RelatedBusinessObject against the type's Name ignoring case and takes the
            // first hit.
            var relation = attachmentBusinessObject.Relations.FirstOrDefault(r => r.RelatedBusinessObject.Equals(businessObject.Name, StringComparison.OrdinalIgnoreCase));

            if (relation == null)
            {
                throw ExceptionFactory.BusinessObjectRelationNotFoundForBusinessObject(businessObject.Name);
            }

            return relation;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The type is checked first because the name of the record ID input depends on it.
            ValidateRequiredInput("Business Object Type", "Upload Attachment", ctx);
            var objectType = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(objectType);
            ValidateRequiredInput(businessObject.RecIdField.DisplayName, "Upload Attachment", ctx);
            ValidateRequiredInput("File Path", "Upload Attachment", ctx);
        }
    }
    #endregion
}
