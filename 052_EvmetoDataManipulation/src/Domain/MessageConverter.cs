/*
 * Rewrites a parsed template into XSLT in place. Each known template element is renamed to its xsl
 * counterpart, and only on those elements are known attributes renamed. Recursion runs from a node
 * list through each element, then to its attributes and its child nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Evmeto.DataManipulation.Domain
{
    public class MessageConverter
    {
        private readonly Dictionary<XName, XName> _attributes =
            new Dictionary<XName, XName>()
            {
                {(XName) HttpMessagingSchema.DisableOutputEscaping, XsltSchema.DisableOutputEscaping},
                {(XName) HttpMessagingSchema.UseAttributeSets, XsltSchema.UseAttributeSets}
            };

        private readonly Dictionary<XName, XName> _elements = new Dictionary<XName, XName>()
        {
            {HttpMessagingSchema.Attribute, XsltSchema.Attribute},
            {HttpMessagingSchema.AttributeSet, XsltSchema.AttributeSet},
            {HttpMessagingSchema.Choose, XsltSchema.Choose},
            {HttpMessagingSchema.Comment, XsltSchema.Comment},
            {HttpMessagingSchema.Element, XsltSchema.Element},
            {HttpMessagingSchema.If, XsltSchema.If},
            {HttpMessagingSchema.Message, XsltSchema.Message},
            {HttpMessagingSchema.Otherwise, XsltSchema.Otherwise},
            {HttpMessagingSchema.Text, XsltSchema.Text},
            {HttpMessagingSchema.ValueOf, XsltSchema.ValueOf},
            {HttpMessagingSchema.When, XsltSchema.When}
        };

        /// <summary>
        /// Non-element nodes such as text and comments are skipped, so their content stays
        /// unchanged.
        /// </summary>
        public void Convert(IEnumerable<XNode> nodes)
        {
            foreach (XElement e in nodes.Where(node => XmlNodeType.Element == node.NodeType))
            {
                Convert(e);
            }
        }

        public void Convert(XElement element)
        {
            // Elements missing from the map keep their name and attributes. Their children are
            // still visited below, so a ka:ValueOf nested inside a literal output element is still
            // converted.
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
                var parent = attribute.Parent;
                if (parent == null)
                    return;

                // An XAttribute's name cannot be changed, so the old attribute is removed and a
                // new one with the XSLT name and the same value is added to the parent. For
                // example, disableOutputEscaping="yes" becomes disable-output-escaping="yes".
                attribute.Remove();
                parent.Add(new XAttribute(_attributes[attribute.Name], attribute.Value));
            }
        }
    }
}
