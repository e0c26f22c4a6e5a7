/*
 * Provides XNames in the XSLT namespace for stylesheet elements, plus three attribute names that
 * carry no namespace. Each property builds its XName from the Xsl namespace every time it is read.
 * Many of these names have a counterpart in HttpMessagingSchema, where the template names are
 * capitalized and the XSLT names are lowercase and hyphenated.
 */
using System;
using System.Xml.Linq;

namespace Evmeto.NetworkMessaging
{
    public static class XsltSchema
    {
        /// <summary>
        /// This is the XSLT namespace URI that XslCompiledTransform recognizes for stylesheet
        /// instructions.
        /// </summary>
        private static XNamespace Xsl = (XNamespace)"http://www.w3.org/1999/XSL/Transform";
        public static string NamespaceName
        {
            get { return Xsl.NamespaceName; }
        }
        public static XName Attribute
        {
            get { return Xsl + "attribute"; }
        }
        public static XName AttributeSet
        {
            get { return Xsl + "attribute-set"; }
        }
        public static XName Choose
        {
            get { return Xsl + "choose"; }
        }
        public static XName Comment
        {
            get { return Xsl + "comment"; }
        }
        public static XName Element
        {
            get { return Xsl + "element"; }
        }
        public static XName If
        {
            get { return Xsl + "if"; }
        }
        public static XName Message
        {
            get { return Xsl + "message"; }
        }

        /// <summary>
        /// Output, Param, PreserveSpace, StripSpace, StyleSheet and Template have no counterpart in
        /// HttpMessagingSchema.
        /// </summary>
        public static XName Output
        {
            get { return Xsl + "output"; }
        }
        public static XName Otherwise
        {
            get { return Xsl + "otherwise"; }
        }
        public static XName Param
        {
            get { return Xsl + "param"; }
        }
        public static XName PreserveSpace
        {
            get { return Xsl + "preserve-space"; }
        }
        public static XName StripSpace
        {
            get { return Xsl + "strip-space"; }
        }
        public static XName StyleSheet
        {
            get { return Xsl + "stylesheet"; }
        }
        public static XName Template
        {
            get { return Xsl + "template"; }
        }
        public static XName Text
        {
            get { return Xsl + "text"; }
        }
        public static XName ValueOf
        {
            get { return Xsl + "value-of"; }
        }
        public static XName Variable
        {
            get { return Xsl + "variable"; }
        }
        public static XName When
        {
            get { return Xsl + "when"; }
        }
        /// <summary>
        /// These three carry no namespace because attributes on XSLT instructions are written
        /// without a prefix. Their template counterparts are cdataElements, disableOutputEscaping
        /// and useAttributeSets.
        /// </summary>
        public static XName CDataSectionElements
        {
            get { return (XName)"cdata-section-elements"; }
        }
        public static XName DisableOutputEscaping
        {
            get { return (XName)"disable-output-escaping"; }
        }
        public static XName UseAttributeSets
        {
            get { return (XName)"use-attribute-sets"; }
        }
    }
}
