/*
 * Convert-JsonToXml cmdlet: after the license check, it passes JsonText and the optional root and
 * array element names to the domain converter and writes the resulting XML string.
 */
using System.Management.Automation;
using Evmeto.DataManipulation.Domain.Converters;

namespace Evmeto.DataManipulation.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet("Convert", "JsonToXml")]
    public class JsonToXmlCommand : DataManipulationCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string JsonText { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string RootElementName { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ArrayElementName { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // Convert is the converter from the Domain.Converters namespace. RootElementName and
            // ArrayElementName arrive as null when they are not supplied.
            var xmlResult = Convert.JsonToXml(JsonText, RootElementName, ArrayElementName);

            WriteObject(xmlResult);
        }
    }
}
