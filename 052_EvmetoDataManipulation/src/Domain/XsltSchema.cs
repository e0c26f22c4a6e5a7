/*
 * Names the XSLT 1.0 elements and attributes used to build stylesheets. MessageConverter maps
 * template names onto these, and StyleSheetBuilder creates elements with them.
 */
using System.Xml.Linq;

namespace Evmeto.DataManipulation.Domain
{
    public static class XsltSchema
    {
        private static XNamespace Xsl => "http://www.w3.org/1999/XSL/Transform";

        public static string NamespaceName => Xsl.NamespaceName;
        public static XName Attribute => Xsl + "attribute";
        public static XName AttributeSet => Xsl + "attribute-set";
        public static XName Choose => Xsl + "choose";
        public static XName Comment => Xsl + "comment";
        public static XName Element => Xsl + "element";
        public static XName If => Xsl + "if";
        public static XName Message => Xsl + "message";
        /// <summary>
        /// Computed once and stored, unlike its neighbours, which build the name on each access.
        /// XName instances are atomized, so both forms compare equal and the dictionary lookups in
        /// MessageConverter behave the same.
        /// </summary>
        public static XName Otherwise { get; } = Xsl + "otherwise";
        public static XName Output => Xsl + "output";
        public static XName Param => Xsl + "param";
        public static XName PreserveSpace => Xsl + "preserve-space";
        public static XName StripSpace => Xsl + "strip-space";
        public static XName StyleSheet => Xsl + "stylesheet";
        public static XName Template => Xsl + "template";
        public static XName Text => Xsl + "text";
        public static XName ValueOf => Xsl + "value-of";
        public static XName Variable => Xsl + "variable";
        public static XName When => Xsl + "when";
        /// <summary>
        /// These three are attribute names on XSLT elements, so they carry no namespace.
        /// </summary>
        public static XName CDataSectionElements => (XName)"cdata-section-elements";
        public static XName DisableOutputEscaping => (XName)"disable-output-escaping";
        public static XName UseAttributeSets => (XName)"use-attribute-sets";
    }
}
