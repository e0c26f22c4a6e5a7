/*
 * Evaluates the Select XPath against the text as XML. Before evaluation, AddNamespaces loads the
 * text into an XmlDocument and builds a namespace manager from the declarations found there, so
 * prefixes used in Select resolve. The text is then parsed again as an XDocument, and
 * XPathEvaluate returns either a node sequence or a scalar. Nodes are turned into strings by
 * GetValue, and a scalar becomes a single value. Null or empty text yields nothing.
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
        public XPathOutputParser(Output configuration)
            : base(configuration)
        {
        }

        public override IEnumerable<string> Parse(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var ns = AddNamespaces(text);

                object xObject = XDocument.Parse(text).XPathEvaluate(Configuration.Select, ns);

                // A string is itself enumerable, so it is excluded here; otherwise a string result
                // would be yielded character by character. A scalar such as the number from
                // count(//item) is yielded once through ToString.
                if (xObject is IEnumerable && !(xObject is string))
                {
                    foreach (var element in xObject as IEnumerable)
                    {
                        yield return GetValue(element);
                    }
                }
                else
                {
                    yield return xObject.ToString();
                }
            }
        }

        private static XmlNamespaceManager AddNamespaces(string text)
        {
            var rt = XmlReader.Create(new StringReader(text));

            var doc = new XmlDocument();
            doc.Load(rt);
            // Each namespace node whose URI is not also in scope on the parent element is picked,
            // which keeps the declarations each element introduces.
            var elements = doc.SelectNodes("//namespace::*[not(. = ../../namespace::*)]");

            var ns = new XmlNamespaceManager(doc.NameTable);
            if (elements != null)
            {
                foreach (XmlNode namespaceNode in elements)
                {
                    // If a prefix is declared again with another URI, the later AddNamespace call
                    // replaces the earlier binding, so the last declaration in document order is
                    // used.
                    ns.AddNamespace(namespaceNode.LocalName, namespaceNode.Value);
                }
            }
            return ns;
        }

        /// <summary>
        /// An element gives its concatenated descendant text, and attributes and text nodes give
        /// their value. Any other node falls back to ToString.
        /// </summary>
        private static string GetValue(object value)
        {
            if (value is XElement)
                return (value as XElement).Value;

            if (value is XAttribute)
                return (value as XAttribute).Value;

            if (value is XText)
                return (value as XText).Value;

            return value.ToString();
        }
    }
}
