/*
 * Names the JSON array returned by an attachment upload, each element a dictionary keyed by name;
 * UploadAttachment reads the first element's Message.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class UploadAttachmentResponse : List<SortedDictionary<string, object>>
    {
    }
}
