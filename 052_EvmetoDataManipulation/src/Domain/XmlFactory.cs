/*
 * Thin wrappers over the XElement and XAttribute constructors used by StyleSheetBuilder. Content
 * objects go straight to XElement, which adds attributes as attributes and other values as child
 * content.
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
