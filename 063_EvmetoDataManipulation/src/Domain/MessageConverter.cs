/*
 * Rewrites a parsed template tree in place. Elements from the HttpMessagingSchema vocabulary are
 * renamed to their XsltSchema counterparts. On those renamed elements only, two camel-case
 * attribute names are replaced with their XsltSchema names. Convert(XElement) walks the tree
 * recursively through the node and attribute overloads, skipping non-element nodes and still
 * visiting the children of unmapped elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Evmeto.DataManipulation.Qik;

namespace Evmeto.DataManipulation.Domain
{
    public class MessageConverter
    {
        /// <summary>
        /// Keys are attribute names with no namespace and values come from XsltSchema; the lookup
        /// is only made on elements whose own name was mapped.
        /// </summary>
        private readonly Dictionary<XName, XName> _attributes = new Dictionary<XName, XName>
                                               {
                                                   {"disableOutputEscaping", XsltSchema.DisableOutputEscaping},
                                                   {"useAttributeSets", XsltSchema.UseAttributeSets}
                                               };

        private readonly Dictionary<XName, XName> _elements = new Dictionary<XName, XName>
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

        public void Convert(IEnumerable<XNode> nodes)
        {
            // Text, comment and other non-element nodes are filtered out before the cast, so the
            // cast cannot fail.
            foreach (var element in nodes.Where(node => XmlNodeType.Element == node.NodeType).Cast<XElement>())
            {
                Convert(element);
            }
        }

        public void Convert(XElement element)
        {
            // Attributes are rewritten only when the element itself is renamed, so an unmapped
            // element keeps attributes such as disableOutputEscaping as they are.
            if (_elements.ContainsKey(element.Name))
            {
                element.Name = _elements[element.Name];

                Convert(element.Attributes());
            }

            // Recursion continues into the children either way, so an If nested inside an unmapped
            // literal element is still converted.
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
                    // An attribute cannot be renamed in place, so it is removed and a new one with
                    // the mapped name and the same value is appended; its position on the element
                    // changes to last.
                    attribute.Remove();

                    element.Add(new XAttribute(_attributes[attribute.Name], attribute.Value));
                }
            }
        }
    }
}
