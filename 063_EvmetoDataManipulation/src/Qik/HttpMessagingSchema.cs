/*
 * Qualified names for the elements of the specification's own XML vocabulary, all in one custom
 * namespace. Many property names match XsltSchema properties. Some, such as Header, TextTemplate,
 * CustomInput and CustomOutput, have no match there. Each getter builds its XName on demand; LINQ
 * to XML atomizes names, so repeated calls compare equal.
 */
using System.Xml.Linq;

namespace Evmeto.DataManipulation.Qik
{
    public static class HttpMessagingSchema
    {
        static XNamespace Ka
        {
            get { return @"http://www.evmeto.com"; }
        }

        public static string NamespaceName
        {
            get { return Ka.NamespaceName; }
        }

        /// <summary>
        /// Matches an element with local name HttpMessaging in the custom namespace.
        /// </summary>
        public static XName CustomRequests
        {
            get { return Ka + "HttpMessaging"; }
        }

        public static XName Attribute
        {
            get { return Ka + "Attribute"; }
        }

        public static XName AttributeSet
        {
            get { return Ka + "AttributeSet"; }
        }

        public static XName Choose
        {
            get { return Ka + "Choose"; }
        }

        public static XName Comment
        {
            get { return Ka + "Comment"; }
        }

        public static XName Element
        {
            get { return Ka + "Element"; }
        }

        public static XName Header
        {
            get { return Ka + "Header"; }
        }

        public static XName If
        {
            get { return Ka + "If"; }
        }

        public static XName Message
        {
            get { return Ka + "Message"; }
        }

        public static XName TextTemplate
        {
            get { return Ka + "TextTemplate"; }
        }

        public static XName Otherwise
        {
            get { return Ka + "Otherwise"; }
        }

        /// <summary>
        /// The property is named SendMessage, but its local name is SendRequest.
        /// </summary>
        public static XName SendMessage
        {
            get { return Ka + "SendRequest"; }
        }

        public static XName Text
        {
            get { return Ka + "Text"; }
        }

        public static XName Variable
        {
            get { return Ka + "Variable"; }
        }

        public static XName ValueOf
        {
            get { return Ka + "ValueOf"; }
        }

        public static XName When
        {
            get { return Ka + "When"; }
        }

        public static XName CustomInput
        {
            get { return Ka + "Input"; }
        }

        public static XName CustomOutput
        {
            get { return Ka + "Output"; }
        }

        /// <summary>
        /// This name and the two constants below carry no namespace. The constants are plain
        /// strings, while XsltSchema exposes the matching names as XName.
        /// </summary>
        public static XName CDataSectionElements
        {
            get { return @"cdataElements"; }
        }

        public const string DisableOutputEscaping = @"disableOutputEscaping";

        public const string UseAttributeSets = @"useAttributeSets";
    }
}
