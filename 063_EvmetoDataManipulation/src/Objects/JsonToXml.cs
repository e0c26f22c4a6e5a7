/*
 * Orchestrator activity that reads JSON text and optional root and array element names, hands them
 * to the domain converter, and publishes the resulting XML text.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using DmConvert = Evmeto.DataManipulation.Domain.Converters.Convert;

namespace Evmeto.DataManipulation.Objects
{
    [Activity(@"JSON to XML", Description = @"Converts JSON input to XML")]
    public class JsonToXml : ActivityBase, IActivity
    {
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput(@"JSON Text");
            // The two name inputs are not required; whatever AsString yields for them goes to the
            // converter unchanged.
            designer.AddInput(@"Root Element Name").NotRequired();
            designer.AddInput(@"Array Element Name").NotRequired();
            designer.AddOutput(@"XML Text");
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var json = request.Inputs["JSON Text"].AsString();
            var rootName = request.Inputs["Root Element Name"].AsString();
            var arrayName = request.Inputs["Array Element Name"].AsString();

            var xml = DmConvert.JsonToXml(json, rootName, arrayName);

            response.Publish("XML Text", xml);
        }
    }
}
