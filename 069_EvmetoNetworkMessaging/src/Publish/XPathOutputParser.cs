/*
 * Parses the text as XML and evaluates the configured XPath expression against it. It yields one
 * string per selected node, or a single string for a scalar result. Null or empty text yields
 * nothing. Parse is an iterator, so XML errors appear only when the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Publish
{
    public class XPathOutputParser : OutputParser
    {
        public XPathOutputParser(CustomOutput configuration) : base(configuration)
        {
        }

        public override IEnumerable<string> Parse(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var document = XDocument.Parse(text);
                var xpathSelection = document.XPathEvaluate(Configuration.Select);

                var selectedValues = xpathSelection as System.Collections.IEnumerable;
                // A string result is also an IEnumerable of chars, so it is excluded here and
                // yielded whole. Numbers and booleans are yielded as text, so count(//a) over
                // three a elements gives "3".
                if (selectedValues != null && !(xpathSelection is string))
                {
                    foreach (var value in selectedValues)
                    {
                        yield return GetValue(value);
                    }
                }
                else
                {
                    yield return xpathSelection.ToString();
                }
            }
        }

        /// <summary>
        /// Elements, attributes and text nodes give their text value. Any other object falls back
        /// to ToString, which for a comment node gives its markup.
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
