/*
 * Configuration data for the text activities. It holds the path of the XML specification file,
 * which is chosen through a file browser and exposed as both input and output.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Objects
{
    [ActivityData(@"XML Specification")]
    public class Options : IActivity
    {
        [ActivityInput(@"Specification File")]
        [ActivityOutput(@"Specification File")]
        public string SpecificationFile { get; set; }

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput(@"Specification File")
                .WithFileBrowser();
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
        }

        public void Validate()
        {
            // Only null is rejected here; an empty path is not checked.
            if (SpecificationFile == null)
                throw new System.ApplicationException("An XML specification file was not specified.");
        }
    }
}
