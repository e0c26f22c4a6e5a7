/*
 * Rewrites message-template elements into their XSLT equivalents in place, walking the tree
 * depth-first. Element names found in _elements are renamed. On renamed elements only, attributes
 * found in _attributes are replaced by their XSLT forms. Elements not in the table keep their
 * names, but their descendants are still visited.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Evmeto.NetworkMessaging.Send
{
    public class CustomMessageConverter
    {
        /// <summary>
        /// Keys are template-namespace names and values the matching XSLT names; lookup is by full
        /// XName, so namespace and local name must both match.
        /// </summary>
        private readonly Dictionary<XName, XName> _elements = new Dictionary<XName, XName>
        {
            { HttpMessagingSchema.Attribute, XsltSchema.Attribute },
            { HttpMessagingSchema.AttributeSet, XsltSchema.AttributeSet },
            { HttpMessagingSchema.Choose, XsltSchema.Choose },
            { HttpMessagingSchema.Comment, XsltSchema.Comment },
            { HttpMessagingSchema.Element, XsltSchema.Element },
            { HttpMessagingSchema.If, XsltSchema.If },
            { HttpMessagingSchema.Message, XsltSchema.Message },
            { HttpMessagingSchema.Otherwise, XsltSchema.Otherwise },
            { HttpMessagingSchema.Text, XsltSchema.Text },
            { HttpMessagingSchema.ValueOf, XsltSchema.ValueOf },
            { HttpMessagingSchema.When, XsltSchema.When },
        };

        /// <summary>
        /// These keys come from plain strings and carry no namespace, so only unqualified
        /// attributes match.
        /// </summary>
        private readonly Dictionary<XName, XName> _attributes = new Dictionary<XName, XName>
        {
            { "disableOutputEscaping", XsltSchema.DisableOutputEscaping },
            { "useAttributeSets", XsltSchema.UseAttributeSets }
        };

        public void Convert(IEnumerable<XNode> nodes)
        {
            var elements = nodes.Where(node => XmlNodeType.Element == node.NodeType)
                                .Cast<XElement>();

            foreach (var element in elements)
            {
                Convert(element);
            }
        }

        public void Convert(XElement element)
        {
            // Child nodes are visited whether or not this element was renamed, so mapped elements
            // nested under unmapped ones still get converted.
            if (_elements.ContainsKey(element.Name))
            {
                element.Name = _elements[element.Name];
                Convert(element.Attributes());
            }

            Convert(element.Nodes());
        }

        public void Convert(IEnumerable<XAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                Convert(attribute);
            }
        }

        public void Convert(XAttribute attribute)
        {
            if (_attributes.ContainsKey(attribute.Name))
            {
                var element = attribute.Parent;
                if (element != null)
                {
                    // XAttribute.Name is read-only, so the attribute is removed and a new one with
                    // the mapped name and the same value is added at the end of the parent's
                    // attribute list.
                    attribute.Remove();
                    element.Add(new XAttribute(_attributes[attribute.Name], attribute.Value));
                }
            }
        }
    }
}
