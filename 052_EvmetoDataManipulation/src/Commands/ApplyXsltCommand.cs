/*
 * Apply-Xslt cmdlet: after the base-class license check, it compiles the XSLT passed as text and
 * runs it over the XML passed as text, writing the transformed output as one string. Both inputs
 * are read from memory through string readers, so no file paths are involved.
 */
using System.IO;
using System.Management.Automation;
using System.Xml;
using System.Xml.Xsl;

namespace Evmeto.DataManipulation.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet("Apply", "Xslt")]
    public class ApplyXsltCommand : DataManipulationCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Xslt { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string XmlInput { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var xslt = Load(Xslt);
            var content = Transform(xslt, XmlInput);

            WriteObject(content);
        }

        /// <summary>
        /// A new compiled transform is built from the stylesheet text on every call, so nothing is
        /// cached between records.
        /// </summary>
        private static XslCompiledTransform Load(string xslt)
        {
            var result = new XslCompiledTransform();
            using (var sr = new StringReader(xslt))
            using (var xr = XmlReader.Create(sr))
            {
                result.Load(xr);
            }
            return result;
        }

        private static string Transform(XslCompiledTransform transform, string xmlInput)
        {
            using (var sr = new StringReader(xmlInput))
            using (var xr = XmlReader.Create(sr))
            using (var sw = new StringWriter())
            {
                // A null argument list runs the stylesheet with no external parameters, and the
                // whole result is collected in the StringWriter.
                transform.Transform(xr, null, sw);
                return sw.ToString();
            }
        }
    }
}
