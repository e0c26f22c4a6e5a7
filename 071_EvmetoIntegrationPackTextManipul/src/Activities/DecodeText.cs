/*
 * Decodes base64 Encoded text and writes the bytes to Destination file, reporting their count in
 * Bytes written. Design gives the destination input a file browser; Execute works from the Encoded
 * text, Destination file and Overwrite properties rather than the request.
 */
using System;
using System.IO;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Decode Text", ShowFilters = false)]
    public class DecodeTextActivity : ActivityBase, IActivity
    {
        [ActivityInput("Encoded text")]
        [ActivityOutput("Encoded text", "The input text.")]
        public string EncodedText { get; set; }

        [ActivityInput("Destination file")]
        [ActivityOutput("Destination file", "The decoded destination file.")]
        public string DestinationFile { get; set; }

        [ActivityInput("Overwrite")]
        [ActivityOutput("Overwrite")]
        public bool Overwrite { get; set; }

        [ActivityOutput("Bytes written")]
        public int BytesWritten { get; private set; }

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Destination file")
                    .WithFileBrowser();
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();
            
            // With Overwrite false an existing file is left untouched and Execute returns without
            // error, Bytes written staying 0.
            if (!Overwrite && File.Exists(DestinationFile))
            {
                return;
            }

            // FromBase64String throws FormatException on text that is not valid base64, before the
            // file is touched.
            var bytes = Convert.FromBase64String(EncodedText);
            BytesWritten = bytes.Length;
            // WriteAllBytes creates the file or replaces its whole contents.
            File.WriteAllBytes(DestinationFile, bytes);
        }
    }
}
