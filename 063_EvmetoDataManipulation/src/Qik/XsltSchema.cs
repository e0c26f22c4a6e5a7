/*
 * Qualified names for XSLT instructions and top-level elements in the standard XSLT namespace,
 * using the lowercase, hyphenated local names the language defines. Many property names match
 * those in HttpMessagingSchema. Output, Param, PreserveSpace, StripSpace, StyleSheet and Template
 * exist only here. The last three properties are no-namespace attribute names used on XSLT
 * elements.
 */
using System.Xml.Linq;

namespace Evmeto.DataManipulation.Qik
{
    public static class XsltSchema
    {
        static XNamespace Xsl
        {
            get { return @"http://www.w3.org/1999/XSL/Transform"; }
        }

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

        /// <summary>
        /// xsl:stylesheet is the root element of a stylesheet document.
        /// </summary>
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
        /// cdata-section-elements is an attribute of xsl:output that lists the elements whose text
        /// is written as CDATA.
        /// </summary>
        public static XName CDataSectionElements
        {
            get { return @"cdata-section-elements"; }
        }

        /// <summary>
        /// disable-output-escaping is an attribute of xsl:text and xsl:value-of; here it has no
        /// namespace.
        /// </summary>
        public static XName DisableOutputEscaping
        {
            get { return @"disable-output-escaping"; }
        }

        /// <summary>
        /// use-attribute-sets is an attribute of xsl:element, xsl:copy and xsl:attribute-set that
        /// names the attribute sets to apply.
        /// </summary>
        public static XName UseAttributeSets
        {
            get { return @"use-attribute-sets"; }
        }
    }
}
