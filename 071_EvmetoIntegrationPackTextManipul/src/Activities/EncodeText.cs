/*
 * Reads Source file and exposes its contents as base64 in Encoded text; Design gives the source
 * input a file browser.
 */
using System;
using System.IO;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Encode Text", ShowFilters = false)]
    public class EncodeTextActivity : ActivityBase, IActivity
    {
        [ActivityInput("Source file")]
        [ActivityOutput("Source file", "The source file to be encoded.")]
        public string SourceFile { get; set; }

        [ActivityOutput("Encoded text", "The binary encoded output text.")]
        public string EncodedText { get; private set; }

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Source file")
                    .WithFileBrowser();
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();
            
            // A missing file throws InvalidOperationException instead of producing empty text.
            if (!File.Exists(SourceFile))
            {
                throw new InvalidOperationException("The source file does not exist.");
            }

            var bytes = File.ReadAllBytes(SourceFile);
            // Base64 takes 4 characters per started 3 bytes, e.g. a 10-byte file gives 4 * 4 = 16
            // characters.
            EncodedText = Convert.ToBase64String(bytes);
        }
    }
}
