using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.IO;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Represents an activity that uploads an attachment to a request.
	/// </summary>
    [Activity("Upload Attachment", ShowFilters = false)]
    public class UploadAttachmentActivity : HelixActivityBase
	{
		/// <summary>
		/// Gets or sets the content-type for the uploaded attachment.
		/// </summary>
		/// <value>The content-type for the uploaded attachment.</value>
		[ActivityInput("Content-Type", Optional = true)]
		public string ContentType { get; set; }

		/// <summary>
		/// Gets or sets the name of the <see cref="AttachmentField"/> in the Helix form that is updating.
		/// </summary>
		/// <value>The name of the <see cref="AttachmentField"/> in the Helix form that is updating.</value>
		[ActivityOutput("Remedy Field")]
		public string AttachmentFieldName { get; private set; }

		/// <summary>
		/// Gets or sets the path to upload.
		/// </summary>
		/// <value>The path to upload</value>
		[ActivityOutput("File Path")]
		public string FilePath { get; private set; }

		/// <summary>
		/// Gets or sets the request ID.
		/// </summary>
		/// <value>The request ID.</value>
		[ActivityOutput("Request ID", "The ID of the request that was updated.")]
		public string RequestId { get; set; }

        /// <summary>
        /// Defines an activity using the specified <paramref name="designer"/>.
        /// </summary>
        /// <param name="designer">An <see cref="HelixDesignContext"/> containing the form specification to use for designing the activity.</param>
        protected override void DesignActivityCore(HelixDesignContext designer)
		{
			// Redesign lets the field list below rebuild by label or name whenever this input
			// changes.
			designer.AddInput("Use Field Labels")
				.WithBooleanBrowser()
				.WithDefaultValue(designer.UseFieldLabels)
				.WithRedesign();

			// The list shows only attachment fields, sorted so the browser order does not depend
			// on form order.
			var attachmentFields = designer.GetFields(field => field is AttachmentField)
				.Select(field => designer.UseFieldLabels ? field.Label : field.Name)
				.OrderBy(x => x);

			designer.AddInput("Request ID")
				.Required();

			designer.AddInput("Remedy Field")
				.WithListBrowser(attachmentFields);

            designer.AddInput("File Path")
                .WithFileBrowser();
		}

        /// <summary>
        /// Executes the activity within the specified <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context in which the activity should be resolved.</param>
        protected override void ExecuteActivityCore(HelixExecuteContext context)
		{
            LogInfo($"Uploading attachment to request {RequestId} in '{FormName}' form.");

            // RequestId is assigned from the input before use; the log line above runs first and
            // so shows the value from before this assignment.
            RequestId = context.GetRequiredProperty<string>("Request ID");
			AttachmentFieldName = context.GetRequiredProperty<string>("Remedy Field");
            FilePath = context.GetRequiredProperty<string>("File Path");

			// Checking first gives a clear message naming the path instead of a failure from deep
			// inside ReadAllBytes.
			if (!File.Exists(FilePath))
			{
				throw FileNotFoundException();
			}

			var attachment = GetAttachment(FilePath);
			context.UploadAttachment(RequestId, AttachmentFieldName, attachment);

            LogInfo($"Uploaded attachment to request {RequestId} in '{FormName}' form.");
        }

		private AttachmentContent GetAttachment(string filePath)
		{
			// Only the file name is sent with the content, never the local folder.
			var fileName = Path.GetFileName(filePath);
			var buffer = File.ReadAllBytes(filePath);
			// ContentType is optional and may be null here; the attachment carries whatever was
			// configured.
			var attachment = new AttachmentContent(fileName, ContentType, buffer);

			return attachment;
		}

		private Exception FileNotFoundException()
		{
			return new FileNotFoundException($"The specified file '{FilePath}' does not exist.");
		}
	}
}
