/*
 * Uploads a local file as a document note on the "annotation" entity and publishes the new
 * record's id as "Note". At design time it offers a file path plus optional Regarding, Mime Type,
 * Title and Description inputs. At run time it reads the whole file into memory and Base64-encodes
 * it. It then builds record data from the inputs and overwrites the document fields before calling
 * CreateRecord.
 */
using System;
using System.IO;
using System.Web;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class CreateAttachmentCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("File Path").AsString().WithFileBrowser();

            var entity = ctx.EntityDetails("annotation");
            var inputDesigner = new AttributeInputDesigner(ctx);
            inputDesigner.DesignOptionalInput(entity.GetAttrByDisplayName("Regarding"));
            inputDesigner.DesignOptionalInput(entity.GetAttrByDisplayName("Mime Type")).WithListBrowser(MimeType.AllMediaTypes);
            inputDesigner.DesignOptionalInput(entity.GetAttrByDisplayName("Title"));
            inputDesigner.DesignOptionalInput(entity.GetAttrByDisplayName("Description"));

            ctx.DesignOutput("Note").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var filePath = ctx["File Path"].AsString();
            var documentBody = Convert.ToBase64String(File.ReadAllBytes(filePath));

            var entity = ctx.EntityDetails("annotation");
            var data = InputDataBuilder.BuildInputs(ctx, entity);

            // These four fields are assigned after BuildInputs, so they replace any values it
            // produced for the same keys.
            data["isdocument"] = true;
            data["documentbody"] = documentBody;
            data["filename"] = Path.GetFileName(filePath);
            data["mimetype"] = GetMimeType(ctx, filePath);

            var id = ctx.Service.CreateRecord(entity, data);
            return new NameValuePublisher("Note", id);
        }

        /// <summary>
        /// An explicit "Mime Type" input wins even when the file extension suggests another type.
        /// Otherwise the type is looked up from the path, and a null or empty result is rejected
        /// with InvalidMimeType.
        /// </summary>
        private static string GetMimeType(IExecuteContext ctx, string filePath)
        {
            string mimeType;
            if (ctx.ContainsInput("Mime Type"))
            {
                mimeType = ctx["Mime Type"].AsString();
            }
            else
            {
                mimeType = GetMimeMapping(filePath);
                if (mimeType.IsNullOrEmpty())
                {
                    throw ExceptionFactory.InvalidMimeType(filePath);
                }
            }
            return mimeType;
        }

        private static string GetMimeMapping(string filePath)
        {
            try
            {
                return MimeMapping.GetMimeMapping(filePath);
            }
            catch (Exception e)
            {
                // Any lookup failure is rethrown as a DynamicsDomainException that keeps the
                // original as the inner exception.
                throw new DynamicsDomainException("GetMimeMapping error: " + e.Message, e);
            }
        }

        /// <summary>
        /// Only the file path is checked here. An unreadable file fails later, in File.ReadAllBytes
        /// during DoExecute.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("File Path", ctx);
        }
    }
}
