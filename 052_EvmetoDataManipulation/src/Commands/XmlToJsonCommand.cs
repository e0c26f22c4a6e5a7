/*
 * Convert-XmlToJson cmdlet: after the license check, it passes XmlText and the SkipRoot switch to
 * the domain converter and writes the returned JSON string.
 */
using System.Management.Automation;
using Evmeto.DataManipulation.Domain.Converters;

namespace Evmeto.DataManipulation.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet("Convert", "XmlToJson")]
    public class XmlToJsonCommand : DataManipulationCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string XmlText { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter SkipRoot { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // SkipRoot converts implicitly to bool and is false when the switch is not given.
            var jsonResult = Convert.XmlToJson(XmlText, SkipRoot);

            WriteObject(jsonResult);
        }
    }
}
