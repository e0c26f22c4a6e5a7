/*
 * Names the elements of the custom template language, all in the namespace held by Ka. Each XName
 * is built again every time its property is read. The file also holds two attribute-name constants
 * and an unqualified cdataElements name. Most element names match XsltSchema's names but start
 * with a capital letter.
 */
using System;
using System.Xml.Linq;

namespace Evmeto.NetworkMessaging
{
    public static class HttpMessagingSchema
    {
        /// <summary>
        /// These are camel-case attribute names used in templates. XsltSchema holds the hyphenated
        /// forms, such as disable-output-escaping.
        /// </summary>
        public const string DisableOutputEscaping = "disableOutputEscaping";
        public const string UseAttributeSets = "useAttributeSets";
        /// <summary>
        /// Every XName below is built from this namespace. UriPathBuilder declares the ka prefix
        /// with NamespaceName, so template markup with that prefix resolves to these names.
        /// </summary>
        private static XNamespace Ka = (XNamespace)"http://www.evmeto.com";
        public static string NamespaceName
        {
            get { return Ka.NamespaceName; }
        }
        /// <summary>
        /// The local name is HttpApplications, which differs from the property name.
        /// </summary>
        public static XName CustomRequests
        {
            get { return Ka + "HttpApplications"; }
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
        public static XName MessageTemplate
        {
            get { return Ka + "MessageTemplate"; }
        }
        public static XName Otherwise
        {
            get { return Ka + "Otherwise"; }
        }
        /// <summary>
        /// The local name is SendRequest, not SendMessage.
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
        /// <summary>
        /// The local names are Input here and Output below.
        /// </summary>
        public static XName CustomInput
        {
            get { return Ka + "Input"; }
        }
        public static XName CustomOutput
        {
            get { return Ka + "Output"; }
        }
        /// <summary>
        /// This name has no namespace, unlike every other name in this class.
        /// </summary>
        public static XName CDataSectionElements
        {
            get { return (XName)"cdataElements"; }
        }
    }
}
