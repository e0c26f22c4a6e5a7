using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.IO;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Represents an activity that downloads an attachment from a request.
	/// </summary>
    [Activity("Download Attachment", ShowFilters = false)]
    public class DownloadAttachmentActivity : HelixActivityBase
	{
		/// <summary>
		/// Gets or sets the name of the <see cref="AttachmentField"/> in the Helix form that contains the attachment to download.
		/// </summary>
		/// <value>The name of the <see cref="AttachmentField"/> in the Helix form that contains the attachment to download.</value>
		[ActivityOutput("Remedy Field")]
		public string AttachmentFieldName { get; private set; }

		/// <summary>
		/// Gets or sets the path to the destination folder where the attachment should be downloaded.
		/// </summary>
		/// <value>The path to the destination folder where the attachment should be downloaded.</value>
		[ActivityOutput("Download Folder")]
		public string DestinationFolder { get; private set; }

		/// <summary>
		/// Gets or sets the path to the downloaded file.
		/// </summary>
		/// <value>The path to the downloaded file.</value>
		[ActivityOutput("File Path", "The path to the downloaded file")]
		public string DestinationPath { get; private set; }

		/// <summary>
		/// Gets or sets a <see cref="bool"/> indicating whether the attachment was downloaded.
		/// </summary>
		/// <value>A <see cref="bool"/> indicating whether the attachment was downloaded.</value>
		[ActivityOutput("Downloaded", "True if the attachment was downloaded; otherwise false.")]
		public bool Downloaded { get; set; }

		/// <summary>
		/// If downloaded, gets or sets the name of the attachment file.
		/// </summary>
		/// <value>The name of the attachment file.</value>
		[ActivityOutput("File Name", "The name of the attachment file.")]
		public string FileName { get; private set; }

		/// <summary>
		/// Gets or sets the request ID.
		/// </summary>
		/// <value>The request ID.</value>
		[ActivityInput("Request ID")]
		[ActivityOutput("Request ID", "The ID of the request that was created.")]
		public string RequestId { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="bool"/> that indicates whether the activity uses field labels or field IDs.
		/// </summary>
		/// <value>A <see cref="bool"/> that indicates whether the activity uses field labels or field IDs.</value>
		public bool UseFieldLabels { get; set; }

        /// <summary>
        /// Defines an activity using the specified <paramref name="designer"/>.
        /// </summary>
        /// <param name="designer">An <see cref="HelixDesignContext"/> containing the form specification to use for designing the activity.</param>
        protected override void DesignActivityCore(HelixDesignContext designer)
		{
			designer.AddInput("Use Field Labels")
				.WithBooleanBrowser()
				.WithDefaultValue(designer.UseFieldLabels)
				.WithRedesign();

			var attachmentFields = designer.GetFields(field => field is AttachmentField)
				.Select(field => designer.UseFieldLabels ? field.Label : field.Name)
				.OrderBy(x => x);

			designer.AddInput("Remedy Field")
				.WithListBrowser(attachmentFields);

            designer.AddInput("Download Folder")
                .WithFolderBrowser();

			designer.AddInput("If File Exists")
				.WithListBrowser("Skip", "Overwrite", "Create a file with unique name");
		}

        /// <summary>
        /// Executes the activity within the specified <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context in which the activity should be resolved.</param>
        protected override void ExecuteActivityCore(HelixExecuteContext context)
		{
			// This logs before validation, so an empty RequestId shows up in the log line before
			// the missing-property error.
			LogInfo($"Downloading attachment from request {RequestId} in '{FormName}'.");

			// RequestId is bound through ActivityInput, but the designer never adds a "Request ID"
			// input, so the value can arrive empty and is checked here.
			RequestId.ThrowIfNullOrEmpty(() => MissingPropertyException("Request ID"));
			
            AttachmentFieldName = context.GetRequiredProperty<string>("Remedy Field");  
            DestinationFolder = context.GetRequiredProperty<string>("Download Folder");
			
			// An empty name means the field held no attachment, so the activity fails instead of
			// writing a file named after the folder.
			FileName = GetAttachmentFileName(context)
				.ThrowIfNullOrEmpty(AttachmentNotFoundException);

			DestinationPath = Path.Combine(DestinationFolder, FileName);

			if (File.Exists(DestinationPath))
			{
				// Any choice other than the two handled cases, including "Overwrite" or no value,
				// falls through and overwrites the existing file.
				switch (context.GetPropertyOrDefault<string>("If File Exists"))
				{
					case "Skip":
						// Skipping leaves Downloaded false but keeps FileName and DestinationPath
						// pointing at the existing file.
						Downloaded = false;
						return;

					case "Create a file with unique name":
						FileName = GetUniqueFileName();
						DestinationPath = Path.Combine(DestinationFolder, FileName);
						break;
				}
			}

			var attachment = context.GetAttachment(RequestId, AttachmentFieldName);
			// The attachment is fetched only after the target path is settled, so a skip never
			// calls the server for the bytes.
			File.WriteAllBytes(DestinationPath, attachment);

			Downloaded = true;

			LogInfo($"Downloaded attachment from request {RequestId} in '{FormName}'.");
		}

		private InvalidActivityException AttachmentNotFoundException()
		{
			return new InvalidActivityException($"No attachment found for attachment field '{AttachmentFieldName}'.");
		}

		/// <summary>
		/// The attachment field value is taken as a path-like string, and only its last segment is
		/// kept, so server-side folder parts never reach Path.Combine.
		/// </summary>
		private string GetAttachmentFileName(HelixExecuteContext context)
		{
			var request = context.GetEntry(RequestId);

			if (request.TryGetProperty(AttachmentFieldName, out object attachmentField))
			{
				var value = attachmentField as string;
				return String.IsNullOrEmpty(value)
					? String.Empty
					: Path.GetFileName(value);
			}

			return String.Empty;
		}

		/// <summary>
		/// Returns the first free name, starting with FileName itself; for example "log.txt" with
		/// "log.txt" and "log (1).txt" present gives "log (2).txt".
		/// </summary>
		private string GetUniqueFileName()
		{
			if (String.IsNullOrEmpty(FileName))
			{
				return String.Empty;
			}

			var name = Path.GetFileNameWithoutExtension(FileName);
			var extension = Path.GetExtension(FileName);
			var file = FileName;
            var count = 1;

			// The check and the later write are separate steps, so a file created in between is
			// overwritten.
			while (File.Exists(Path.Combine(DestinationFolder, file)))
			{
				file = $"{name} ({count}){extension}";
				count++;
			}

			return file;
		}
	}
}
