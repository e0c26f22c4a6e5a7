/*
 * Produces the text described by a ComposeTextSpecification by turning its template body into an
 * XSLT stylesheet and running it. Write checks the body, and LoadTransform compiles the stylesheet
 * that GenerateStyleSheet builds from the parsed and converted template. Transform then runs it
 * against an empty document, so the output depends only on the template and on the parameters that
 * CreateArgumentList builds from the specification's variables and the data bus inputs. XML and
 * XSLT failures are rethrown as MessageException.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Log;
using Evmeto.DataManipulation.Qik;

namespace Evmeto.DataManipulation.Domain
{
    public class TextWriter
    {
        private readonly IDataBus _parameters;
        private readonly ComposeTextSpecification _specs;
        public TextWriter(ComposeTextSpecification specs, IDataBus inputs)
        {
            _specs = specs;
            _parameters = inputs;
        }

        public void Write(Stream stream)
        {
            // The StreamWriter is disposed at the end, which also closes the caller's stream.
            using (var writer = new StreamWriter(stream))
            {
                Write(writer);
            }
        }

        public void Write(System.IO.TextWriter writer)
        {
            Logger.Instance.LogInfo("Building text.");

            // A null or empty body writes nothing and skips building the stylesheet.
            if (string.IsNullOrEmpty(_specs.TextTemplate.Body))
            {
                return;
            }

            var transform = LoadTransform();

            Transform(transform, writer);
        }

        private XslCompiledTransform LoadTransform()
        {
            Logger.Instance.LogInfo("Loading text template");
            try
            {
                using (var stylesheetReader = new StringReader(GenerateStyleSheet()))
                using (var xmlReader = XmlReader.Create(stylesheetReader))
                {
                    var transform = new XslCompiledTransform();
                    transform.Load(xmlReader);
                    return transform;
                }
            }
            catch (XmlException ex)
            {
                throw new MessageException("Faild to load text template.", ex);
            }
            catch (XsltException ex)
            {
                throw new MessageException("Failed to generate text stylesheet", ex);
            }
        }

        private string GenerateStyleSheet()
        {
            Logger.Instance.LogInfo("Generating XSLT stylesheet.");
            var template = LoadTextTemplate();

            var converter = new MessageConverter();
            // The template's elements are renamed to XSLT in place before their child nodes are
            // copied into the stylesheet template.
            converter.Convert(template);

            var builder = new StyleSheetBuilder();
            // Every variable name and input id is declared as an xsl:param, matching the names
            // CreateArgumentList supplies values for. Method is formatted with "g" and lowercased
            // to give the output method attribute.
            return builder.WithIndent(_specs.TextTemplate.Indent)
                          .WithParams(_specs.Variables.Select(variable => variable.Name))
                          .WithParams(_specs.Inputs.Select(input => input.Id))
                          .WithAttributeSets(_specs.AttributeSets)
                          .WithXmlDeclaration(_specs.TextTemplate.OmitXmlDeclaration)
                          .WithMethod(_specs.TextTemplate.Method.ToString("g").ToLower())
                          .WithCDataSections(_specs.TextTemplate.CDataElements)
                          .WithVersion(_specs.TextTemplate.Version)
                          .WithTemplate(template.Nodes())
                          .Build();
        }

        private XElement LoadTextTemplate()
        {
            // The body is wrapped in a root element that binds the ka prefix to the
            // HttpMessagingSchema namespace, so a body with several top-level nodes still parses.
            // Whitespace is preserved so that it reaches the output.
            return XElement.Parse(
                string.Format("<ka:Template xmlns:ka=\"{0}\">{1}</ka:Template>", HttpMessagingSchema.NamespaceName, _specs.TextTemplate.Body),
                LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
        }

        private void Transform(XslCompiledTransform transform, System.IO.TextWriter writer)
        {
            Logger.Instance.LogInfo("Transforming with XSLT stylesheet.");
            try
            {
                // An empty document is the transform input, so the template matching "/" runs once
                // and all data comes from the parameters.
                var message = new XDocument();

                using (var reader = message.CreateReader())
                {
                    var arguments = CreateArgumentList();

                    // Output from xsl:message is forwarded to the log and reported under the Data
                    // Manipulation heading.
                    arguments.XsltMessageEncountered += MessageCallback;

                    transform.Transform(reader, arguments, writer);
                }
            }
            catch (XsltException ex)
            {
                throw new MessageException(ex.Message);
            }
        }

        private static void MessageCallback(object sender, XsltMessageEncounteredEventArgs e)
        {
            Logger.Instance.LogInfo(e.Message);
            Logger.Instance.ReportInfo("Data Manipulation", e.Message);
        }

        private XsltArgumentList CreateArgumentList()
        {
            var arguments = new XsltArgumentList();

            foreach (var variable in _specs.Variables)
            {
                // A non-empty Select takes precedence over Content, so Select "abc" with Content
                // "x" passes "abc"; either one is passed as a string value.
                var variableValue = string.IsNullOrEmpty(variable.Select) ? variable.Content : variable.Select;
                arguments.AddParam(variable.Name, string.Empty, variableValue);
            }

            foreach (var input in _specs.Inputs)
            {
                // Each input id is looked up in the data bus, and its value becomes the parameter
                // of the same name with no namespace.
                var paramValue = _parameters[input.Id];
                arguments.AddParam(input.Id, string.Empty, paramValue);
            }
            return arguments;
        }
    }
}
