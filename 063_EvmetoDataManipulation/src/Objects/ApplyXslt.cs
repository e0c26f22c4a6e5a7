/*
 * Orchestrator activity that compiles an XSLT stylesheet given as text, applies it to XML given as
 * text, and publishes the result as a string. Load and Transform both read from in-memory strings.
 * Any parse or transform error propagates out of Execute.
 */
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Objects
{
    [Activity(@"Apply XSLT", Description = @"Applies specified XSL transformation on input XML")]
    public class ApplyXslt : ActivityBase, IActivity
    {
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput(@"XSLT");
            designer.AddInput(@"XML Input");
            designer.AddOutput(@"XSLT Output");
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var styleSheet = request.Inputs["XSLT"].AsString();
            var xmlInput = request.Inputs["XML Input"].AsString();

            // A fresh compiled transform is built on every run; nothing is cached between
            // executions.
            var transform = Load(styleSheet);
            var output = Transform(transform, xmlInput);

            response.Publish("XSLT Output", output);
        }

        static XslCompiledTransform Load(string xslt)
        {
            var transform = new XslCompiledTransform();
            using (var reader = new StringReader(xslt))
            using (var xmlReader = XmlReader.Create(reader))
            {
                transform.Load(xmlReader);
            }

            return transform;
        }

        static string Transform(XslCompiledTransform transform, string xmlInput)
        {
            using(var reader = new StringReader(xmlInput))
            using (var xmlReader = XmlReader.Create(reader))
            using (var writer = new StringWriter())
            {
                // No argument list is passed, so stylesheet parameters keep their defaults. The
                // output collects in a StringWriter and is returned whole.
                transform.Transform(xmlReader, null, writer);
                return writer.ToString();
            }
        }
    }
}
