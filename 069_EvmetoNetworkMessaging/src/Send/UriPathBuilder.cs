/*
 * Produces the path part of a request URI by turning the configured path template into an XSLT
 * stylesheet and running it. The template body is wrapped in a namespaced root and passed through
 * CustomMessageConverter. StyleSheetBuilder then wraps it with the distinct input ids and variable
 * names as parameters. The transform runs over an empty document with those parameters bound.
 * Values are URL-encoded when the content type is form-encoded. Load and transform failures are
 * rethrown as CustomMessageException.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Web;

namespace Evmeto.NetworkMessaging.Send
{
    public sealed class UriPathBuilder
    {
        private readonly Configuration.CustomSendRequest _config;
        private readonly IDataBus _dataBus;

        public UriPathBuilder(Configuration.CustomSendRequest config, IDataBus inputs)
        {
            _config = config;
            _dataBus = inputs;
        }

        public string BuildPath()
        {
            var builder = new StringBuilder();
            // The StringWriter only wraps the builder, so the text can still be read after the
            // writer is disposed.
            using (var writer = new StringWriter(builder))
            {
                BuildPath(writer);
            }

            return builder.ToString();
        }

        private void BuildPath(TextWriter writer)
        {
            Logger.Instance.LogInfo("Building query for HTTP POST request.");
            // Without a template body the path is empty. CustomUriBuilder checks the same
            // condition before it creates this class.
            if (String.IsNullOrEmpty(_config.PathTemplate?.Body))
            {
                return;
            }

            var transform = LoadTransform();
            Transform(transform, writer);
        }

        private XslCompiledTransform LoadTransform()
        {
            Logger.Instance.LogInfo("Loading query template");
            try
            {
                // GenerateStyleSheet runs inside this try block. A malformed template body
                // therefore fails in XElement.Parse with XmlException and is wrapped the same way
                // as a stylesheet the compiler rejects.
                using (var inputReader = new StringReader(GenerateStyleSheet()))
                using (var reader = XmlReader.Create(inputReader))
                {
                    var transform = new XslCompiledTransform();
                    transform.Load(reader);
                    return transform;
                }
            }
            catch (XmlException ex)
            {
                throw new CustomMessageException("Faild to load query template.", ex);
            }
            catch (XsltException ex)
            {
                throw new CustomMessageException("Failed to generate query stylesheet", ex);
            }
        }

        private string GenerateStyleSheet()
        {
            Logger.Instance.LogInfo("Generating XSLT stylesheet.");
            var template = LoadQueryTemplate();

            // This runs before template.Nodes() is read, so the nodes handed to the builder
            // include any changes Convert makes to template.
            new CustomMessageConverter().Convert(template);

            var builder = new StyleSheetBuilder();
            var stylesheet = builder
                .WithParams(_config.Inputs.Select(input => input.Id).Concat(_config.Variables.Select(variable => variable.Name)).Distinct())
                .WithTemplate(template.Nodes())
                .WithXmlDeclaration(true)
                .Build();

            return stylesheet;
        }

        private XElement LoadQueryTemplate()
        {
            // The body is a fragment that uses the ka prefix, so it is wrapped in a root that
            // declares the prefix. SetLineInfo keeps line positions in the parsed body.
            string value = "<ka:Template xmlns:ka=\"" + HttpMessagingSchema.NamespaceName + "\">" + _config.PathTemplate.Body + "</ka:Template>";

            return XElement.Parse(value, LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
        }

        private void Transform(XslCompiledTransform transform, TextWriter writer)
        {
            Logger.Instance.LogInfo("Transforming with XSLT stylesheet.");
            try
            {
                // The source is an empty document, so the output depends only on the stylesheet
                // and the parameters bound in CreateArgumentList.
                var source = new XDocument();
                using (var reader = source.CreateReader())
                {
                    var arguments = CreateArgumentList();
                    arguments.XsltMessageEncountered += MessageCallback;
                    transform.Transform(reader, arguments, writer);
                }
            }
            catch (XsltException ex)
            {
                // Only ex.Message is carried over here, whereas LoadTransform also passes the
                // inner exception.
                throw new CustomMessageException(ex.Message);
            }
        }

        /// <summary>
        /// Each xsl:message from the template goes to both the log and the report event.
        /// </summary>
        private static void MessageCallback(object sender, XsltMessageEncounteredEventArgs e)
        {
            Logger.Instance.LogInfo(e.Message);
            Logger.Instance.ReportInfo("HTTP Messaging", e.Message);
        }

        private XsltArgumentList CreateArgumentList()
        {
            var list = new XsltArgumentList();
            foreach (var variable in _config.Variables)
            {
                // The Select text itself, or Content when Select is empty, is bound as a plain
                // string value.
                var inputValue = String.IsNullOrEmpty(variable.Select) ? variable.Content : variable.Select;
                // For a form-encoded request, "a b&c" is bound as "a+b%26c". An input whose id
                // equals a variable name makes AddParam throw, because the list rejects a second
                // parameter with the same name.
                list.AddParam(variable.Name, String.Empty, (FormEncoded ? HttpUtility.UrlEncode(inputValue) : inputValue));
            }

            foreach (var input in _config.Inputs)
            {
                string inputValue;
                // Inputs the data bus lacks are left unbound.
                if (_dataBus.TryGetInputValue(input.Id, out inputValue))
                {
                    list.AddParam(input.Id, String.Empty, FormEncoded ? HttpUtility.UrlEncode(inputValue) : inputValue);
                }
            }

            return list;
        }

        /// <summary>
        /// The comparison is exact, so a content type with a charset suffix or different letter
        /// case is not treated as form-encoded.
        /// </summary>
        private bool FormEncoded
        {
            get { return @"application/x-www-form-urlencoded" == _config.ContentType; }
        }
    }
}
