/*
 * Thin wrappers over the XElement and XAttribute constructors. The name, content and value are
 * passed through unchanged.
 */
using System.Xml.Linq;

namespace Evmeto.NetworkMessaging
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
