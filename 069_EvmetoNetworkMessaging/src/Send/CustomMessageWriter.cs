/*
 * Produces an HTTP request body by turning the configured message template into an XSLT stylesheet
 * and running it. The body is wrapped in a namespaced root, its template elements are renamed to
 * XSLT by CustomMessageConverter, and StyleSheetBuilder adds output settings, attribute sets and
 * one xsl:param per variable and input. The compiled stylesheet runs over an empty document, so
 * the output comes only from the template and the values CreateArgumentList supplies. XML and XSLT
 * failures surface as CustomMessageException.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Send
{
    public class CustomMessageWriter
    {
        private readonly CustomSendRequest _config;
        private readonly IDataBus _parameters;

        public CustomMessageWriter(CustomSendRequest config, IDataBus inputs)
        {
            _config = config;
            _parameters = inputs;
        }

        public void Write(Stream stream)
        {
            // StreamWriter writes UTF-8 and closes the stream when disposed; MemoryStream.ToArray
            // in SendContext.GetBody still works after that.
            using (var writer = new StreamWriter(stream))
            {
                Write(writer);
            }
        }

        public void Write(TextWriter writer)
        {
            Logger.Instance.LogInfo("Building message body for HTTP POST request.");

            // An empty template writes nothing, giving an empty body rather than an error.
            if (string.IsNullOrEmpty(_config.MessageTemplate.Body))
            {
                return;
            }

            var transform = LoadTransform();
            Transform(transform, writer);
        }

        private XslCompiledTransform LoadTransform()
        {
            Logger.Instance.LogInfo("Loading message template");

            try
            {
                // GenerateStyleSheet runs inside this try, so an XmlException from parsing a
                // malformed template body is also wrapped.
                using (var stringReader = new StringReader(GenerateStyleSheet()))
                {
                    using (var xmlReader = XmlReader.Create(stringReader))
                    {
                        var transform = new XslCompiledTransform();
                        transform.Load(xmlReader);
                        return transform;
                    }
                }
            }
            catch(XmlException x)
            {
                throw new CustomMessageException("Faild to load message template.", x);
            }
            catch (XsltException x)
            {
                throw new CustomMessageException("Failed to generate message stylesheet", x);
            }
        }

        private string GenerateStyleSheet()
        {
            Logger.Instance.LogInfo("Generating XSLT stylesheet.");

            var template = LoadMessageTemplate();

            var converter = new CustomMessageConverter();
            converter.Convert(template);

            var builder = new StyleSheetBuilder();

            // The param declarations come from the same Variables and Inputs lists that
            // CreateArgumentList fills, so each value passed at transform time has a matching
            // xsl:param. The method is the enum member's name in lower case.
            return builder
                .WithIndent(_config.MessageTemplate.Indent)
                .WithParams(_config.Variables.Select(variable => variable.Name))
                .WithParams(_config.Inputs.Select(input => input.Id))
                .WithAttributeSets(_config.AttributeSets)
                .WithXmlDeclaration(_config.MessageTemplate.OmitXmlDeclaration)
                .WithMethod(_config.MessageTemplate.Method.ToString("g").ToLower())
                .WithCDataSections(_config.MessageTemplate.CDataElements)
                .WithEncoding(_config.MessageTemplate.Encoding)
                .WithVersion(_config.MessageTemplate.Version)
                .WithTemplate(template.Nodes())
                .Build();
        }

        private XElement LoadMessageTemplate()
        {
            // The wrapper root binds the template namespace to the ka prefix, so the body can use
            // that prefix and may hold several top-level nodes. Only the wrapper's child nodes
            // reach the stylesheet. PreserveWhitespace keeps whitespace text so the output layout
            // follows the template.
            return XElement.Parse(
                $"<ka:Template xmlns:ka=\"{HttpMessagingSchema.NamespaceName}\">" +
                $"{_config.MessageTemplate.Body}</ka:Template>",
                LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
        }

        private void Transform(XslCompiledTransform transform, TextWriter writer)
        {
            Logger.Instance.LogInfo("Transforming with XSLT stylesheet.");

            try
            {
                // An empty XDocument is the input; the template matching "/" still runs once and
                // draws only on parameters.
                var document = new XDocument();
                using (var reader = document.CreateReader())
                {
                    var arguments = CreateArgumentList();
                    // Any xsl:message output from the template goes to the log and the info report
                    // through MessageCallback.
                    arguments.XsltMessageEncountered += MessageCallback;

                    transform.Transform(reader, arguments, writer);
                }
            }
            catch (XsltException e)
            {
                throw new CustomMessageException(e.Message);
            }
        }

        private static void MessageCallback(object sender, XsltMessageEncounteredEventArgs e)
        {
            Logger.Instance.LogInfo(e.Message);
            Logger.Instance.ReportInfo("HTTP Messaging", e.Message);
        }

        private XsltArgumentList CreateArgumentList()
        {
            var arguments = new XsltArgumentList();

            foreach (var variable in _config.Variables)
            {
                // A non-empty Select wins over Content; either one is passed as a plain string,
                // not evaluated as an XPath expression.
                var content = !string.IsNullOrEmpty(variable.Select)
                    ? variable.Select
                    : variable.Content;
                
                // The empty namespace URI matches the unqualified names WithParams declares. For
                // form-encoded requests each value is URL-encoded, e.g. "a b&c" becomes "a+b%26c".
                arguments.AddParam(variable.Name, string.Empty, FormEncoded ? HttpUtility.UrlEncode(content) : content);
            }

            foreach (var input in _config.Inputs)
            {
                var value = _parameters[input.Id];
                arguments.AddParam(input.Id, string.Empty, FormEncoded ? HttpUtility.UrlEncode(value) : value);
            }

            return arguments;
        }

        private bool FormEncoded
        {
            // Exact, case-sensitive match, so a content type carrying a charset suffix does not
            // count as form-encoded.
            get { return "application/x-www-form-urlencoded" == _config.ContentType; }
        }
    }
}
