/*
 * Produces text from a ComposeText specification by turning its TextTemplate body into an XSLT
 * stylesheet and running it. The body is parsed inside a wrapper that binds the ka prefix and
 * converted to XSLT names by MessageConverter. StyleSheetBuilder then wraps it with one parameter
 * per variable and per input. The compiled transform runs over an empty document, and the
 * variables and caller inputs arrive as parameter values.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DataManipulation.Domain
{
    public class TextWriter
    {
        /// <summary>
        /// Caller-supplied values keyed by each input's InternalId; a missing key yields null from
        /// the Hashtable.
        /// </summary>
        private readonly Hashtable _parameters;
        private readonly ComposeTextSpecification _specs;
        private readonly ValueConverter _valueConverter = new ValueConverter();

        public TextWriter(ComposeTextSpecification specs, Hashtable inputs)
        {
            _specs = specs;
            _parameters = inputs;
        }

        /// <summary>
        /// Disposing the StreamWriter also closes the caller's stream, so the stream cannot be used
        /// after this returns.
        /// </summary>
        public void Write(Stream stream)
        {
            using (var writer = new StreamWriter(stream))
            {
                Write(writer);
            }
        }

        public void Write(System.IO.TextWriter writer)
        {
            // An empty body writes nothing, and no stylesheet is built or compiled.
            if (string.IsNullOrEmpty(_specs.TextTemplate.Body))
            {
                return;
            }

            var transform = LoadTransform();
            Transform(transform, writer);
        }

        /// <summary>
        /// The body is parsed inside GenerateStyleSheet, so a malformed body surfaces here as an
        /// XmlException. It is rethrown as InvalidOperationException with the original as the inner
        /// exception.
        /// </summary>
        private XslCompiledTransform LoadTransform()
        {
            try
            {
                using (var xmlReader = new StringReader(GenerateStyleSheet()))
                using (var xslReader = XmlReader.Create(xmlReader))
                {
                    var transform = new XslCompiledTransform();
                    transform.Load(xslReader);
                    return transform;
                }
            }
            catch (XmlException exception)
            {
                throw new InvalidOperationException("Faild to load text template.", exception);
            }
            catch (XsltException exception)
            {
                throw new InvalidOperationException("Failed to generate text stylesheet", exception);
            }
        }

        private string GenerateStyleSheet()
        {
            var template = LoadTextTemplate();

            var converter = new MessageConverter();
            converter.Convert(template);

            var builder = new StyleSheetBuilder();

            return builder
                .WithIndent(_specs.TextTemplate.Indent)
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
            // The body is a fragment that may hold several top-level nodes and uses the ka prefix.
            // It is therefore wrapped in one root element that declares that prefix, and only the
            // wrapper's child nodes go into the template. Whitespace text nodes are kept as they
            // stand in the body.
            return XElement.Parse(
                $"<ka:Template xmlns:ka=\"{HttpMessagingSchema.NamespaceName}\">{_specs.TextTemplate.Body}</ka:Template>", LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
        }

        private void Transform(XslCompiledTransform transform, System.IO.TextWriter writer)
        {
            try
            {
                // The input is an empty document: the template matches its root, and all data
                // reaches the stylesheet through parameters.
                var document = new XDocument();
                using (var message = document.CreateReader())
                {
                    var args = CreateArgumentList();
                    args.XsltMessageEncountered += MessageCallback;
                    transform.Transform(message, args, writer);
                }
            }
            catch (XsltException exception)
            {
                throw new InvalidOperationException(exception.Message);
            }
        }

        private static void MessageCallback(object sender, XsltMessageEncounteredEventArgs e)
        {
        }

        private XsltArgumentList CreateArgumentList()
        {
            var args = new XsltArgumentList();

            foreach (var variable in _specs.Variables)
            {
                // The variable's Select value is used when set, otherwise its Content. The
                // resulting string is passed as a plain parameter value and is not evaluated as an
                // expression.
                var content = _valueConverter.Convert<string>(string.IsNullOrEmpty(variable.Select) ? variable.Content : variable.Select);
                args.AddParam(variable.Name, string.Empty, content ?? "");
            }

            foreach (var input in _specs.Inputs)
            {
                string value = string.Empty;

                if (input.InputOption == InputOptions.Date)
                {
                    // Date inputs are converted to DateTime and formatted with the input's Format,
                    // or with the RFC1123 pattern R when no format is given.
                    var datetime = _valueConverter.Convert<DateTime>(_parameters[input.InternalId]);

                    value = datetime.ToString(string.IsNullOrEmpty(input.Format) ? "R" : input.Format);
                }
                else
                {
                    value = _valueConverter.Convert<string>(_parameters[input.InternalId]);
                }

                // Mandatory defaults to Yes, so any input that does not say otherwise must produce
                // a non-empty value.
                if (LogicOptions.Yes == input.Mandatory && value.IsNullOrEmpty())
                {
                    throw ExceptionFactory.InputIsMandatory(input.InternalId);
                }

                args.AddParam(input.Id, string.Empty, (object)(value ?? ""));
            }

            return args;
        }
    }
}
