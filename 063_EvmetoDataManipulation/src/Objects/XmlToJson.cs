/*
 * Orchestrator activity that reads XML text and a Skip Root flag, converts them with the domain
 * converter, and publishes the JSON text.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using DmConvert = Evmeto.DataManipulation.Domain.Converters.Convert;

namespace Evmeto.DataManipulation.Objects
{
    [Activity(@"XML to JSON", Description = @"Converts XML input to JSON")]
    public class XmlToJson : ActivityBase, IActivity
    {
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput(@"XML Text");
            // Skip Root shows a true/false browser and defaults to false, so the converter gets
            // false unless the runbook sets it.
            designer.AddInput(@"Skip Root").WithBooleanBrowser().WithDefaultValue(false);
            designer.AddOutput(@"JSON Text");
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var xml = request.Inputs["XML Text"].AsString();
            var skipRoot = request.Inputs["Skip Root"].AsBoolean();

            var json = DmConvert.XmlToJson(xml, skipRoot);

            response.Publish("JSON Text", json);
        }
    }
}
