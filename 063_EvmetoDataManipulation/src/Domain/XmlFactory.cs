/*
 * Thin wrappers over the XElement and XAttribute constructors, used to build stylesheet nodes;
 * content passed to MakeElement follows LINQ to XML's usual rules for added content.
 */
using System.Xml.Linq;

namespace Evmeto.DataManipulation.Domain
{
    public static class XmlFactory
    {
        public static XElement MakeElement(XName name, params object[] content)
        {
            return new XElement(name, content);
        }

        public static XElement MakeElement(XName name)
        {
            return new XElement(name);
        }

        public static XAttribute MakeAttribute(XName name, object value)
        {
            return new XAttribute(name, value);
        }
    }
}
