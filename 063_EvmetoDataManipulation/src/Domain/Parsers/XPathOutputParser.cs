/*
 * Evaluates the XPath in Configuration.Select against XML text and yields each result as a string.
 * The text is loaded twice: first into an XmlDocument to collect declared namespace prefixes, then
 * into an XDocument where the expression runs with those prefixes resolvable. Null or empty text
 * yields nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public class XPathOutputParser : OutputParser
    {
        public XPathOutputParser(Output configuration) : base(configuration)
        { }

        public override IEnumerable<string> Parse(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var namespaceManager = AddNamespaces(text);
                var evaluation = XDocument.Parse(text).XPathEvaluate(Configuration.Select, namespaceManager);

                // XPathEvaluate returns a bool, double, string or node sequence. A string is
                // excluded because it is itself an IEnumerable of chars, so count(//item) yields
                // one string such as "3", while //item yields one string per element.
                if (evaluation is IEnumerable && !(evaluation is string))
                {
                    foreach (var result in evaluation as IEnumerable)
                    {
                        yield return GetValue(result);
                    }
                }
                else
                {
                    yield return evaluation.ToString();
                }
            }
        }

        private static XmlNamespaceManager AddNamespaces(string text)
        {
            var xmlReader = XmlReader.Create(new StringReader(text));

            var doc = new XmlDocument();
            doc.Load(xmlReader);
            // Selects namespace nodes whose URI is not already in scope on the element's parent,
            // that is, each namespace where it first comes into scope.
            var xmlNodeList = doc.SelectNodes("//namespace::*[not(. = ../../namespace::*)]");

            var xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);

            if (xmlNodeList != null)
            {
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // The default namespace (xmlns, with no prefix) is added under the empty prefix.
                    xmlNamespaceManager.AddNamespace(xmlNode.Prefix == "xmlns" ? xmlNode.LocalName : string.Empty, xmlNode.Value);
                }
            }

            return xmlNamespaceManager;
        }

        /// <summary>
        /// Elements give their concatenated descendant text, and attributes and text or CDATA nodes
        /// give their value. Any other result falls back to ToString.
        /// </summary>
        private static string GetValue(object value)
        {
            if (value is XElement)
            {
                return (value as XElement).Value;
            }
            
            if (value is XAttribute)
            {
                return (value as XAttribute).Value;
            }
            
            if (value is XText)
            {
                return (value as XText).Value;
            }

            return value.ToString();            
        }
    }
}
