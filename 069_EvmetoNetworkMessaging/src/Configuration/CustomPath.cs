/*
 * Declares two XML-serializable types in a shared XML namespace. The first keeps a Body string out
 * of serialization, and the second writes its Content as the element's text.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class CustomPath
    {
        public CustomPath() { }

        [XmlIgnore]
        public string Body { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class ValueSetItem
    {
        [XmlText]
        public string Content { get; set; }
    }

}
