/*
 * Names the elements and attributes of the template language written inside a TextTemplate body.
 * MessageConverter maps these names to their XSLT equivalents, and TextWriter binds the ka prefix
 * to NamespaceName when it parses the body.
 */
using System.Xml.Linq;

namespace Evmeto.DataManipulation.Domain
{
    public static class HttpMessagingSchema
    {
        private static XNamespace Ka => "http://www.evmeto.com";

        /// <summary>
        /// These two are plain strings rather than XNames because the attributes carry no
        /// namespace; MessageConverter casts them to XName to match them on template elements.
        /// </summary>
        public const string DisableOutputEscaping = "disableOutputEscaping";
        public const string UseAttributeSets = "useAttributeSets";

        public static string NamespaceName => Ka.NamespaceName;

        public static XName CustomRequests => Ka + "HttpMessaging";
        public static XName Attribute => Ka + "Attribute";
        public static XName AttributeSet => Ka + "AttributeSet";
        public static XName Choose => Ka + "Choose";
        public static XName Comment => Ka + "Comment";
        public static XName Element => Ka + "Element";
        public static XName Header => Ka + "Header";
        public static XName If => Ka + "If";
        public static XName Message => Ka + "Message";
        public static XName TextTemplate => Ka + "TextTemplate";
        public static XName Otherwise => Ka + "Otherwise";
        public static XName SendMessage => Ka + "SendRequest";
        public static XName Text => Ka + "Text";
        public static XName Variable => Ka + "Variable";
        public static XName ValueOf => Ka + "ValueOf";
        public static XName When => Ka + "When";
        public static XName CustomInput => Ka + "Input";
        public static XName CustomOutput => Ka + "Output";
        /// <summary>
        /// Unlike the names above, this one has no namespace.
        /// </summary>
        public static XName CDataSectionElements => (XName)"cdataElements";
    }
}
