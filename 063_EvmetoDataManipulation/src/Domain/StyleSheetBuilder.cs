/*
 * Assembles an XSLT 1.0 stylesheet as an XElement tree and returns it as a string. The constructor
 * creates three pieces: the xsl:stylesheet root, an xsl:output element and a single template
 * matching "/". The fluent With methods split their work three ways. Top-level declarations
 * (attribute sets, variables, params and space rules) are appended to the root immediately, in
 * call order. Output settings become attributes on the shared output element, and template content
 * goes into the template, with Build appending output and template last before serializing.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Qik;

namespace Evmeto.DataManipulation.Domain
{
    public class StyleSheetBuilder
    {
        /// <summary>
        /// These are the XSLT literal values written for boolean output settings.
        /// </summary>
        private const string Yes = "yes";
        private const string No = "no";
        /// <summary>
        /// This element is built up by the output setters and only attached to the root in Build.
        /// Each output attribute name can be added only once, because LINQ to XML throws when an
        /// element gets a duplicate attribute.
        /// </summary>
        private readonly XElement _output;
        private readonly XElement _stylesheet;
        private readonly XElement _template;

        public StyleSheetBuilder()
        {
            // The root declares the xsl prefix for the XsltSchema namespace, so the serialized
            // stylesheet uses that prefix.
            _stylesheet = XmlFactory.MakeElement(XsltSchema.StyleSheet,
                                                 XmlFactory.MakeAttribute((XName) "version", "1.0"),
                                                 XmlFactory.MakeAttribute(XNamespace.Xmlns + "xsl", XsltSchema.NamespaceName));
            _output = XmlFactory.MakeElement(XsltSchema.Output);
            _template = XmlFactory.MakeElement(XsltSchema.Template, XmlFactory.MakeAttribute((XName) "match", "/"));
        }

        public string Build()
        {
            // Output and template are added here rather than in the constructor, so they follow
            // every declaration added so far; With calls made after Build do not reach the
            // returned string.
            _stylesheet.Add(_output);
            _stylesheet.Add(_template);
            return _stylesheet.ToString();
        }

        public StyleSheetBuilder WithAttributeSets(IEnumerable<AttributeSet> attributeSets)
        {
            foreach (var attributeSet in attributeSets)
            {
                WithAttributeSet(attributeSet);
            }
            return this;
        }

        public StyleSheetBuilder WithAttributeSet(AttributeSet attributeSet)
        {
            // Each attribute becomes an xsl:attribute child named by attribute.Name. Its namespace
            // attribute is only written when non-empty, and attribute.Content becomes its body.
            var xmlAttributeSet = XmlFactory.MakeElement(XsltSchema.AttributeSet, XmlFactory.MakeAttribute((XName) "name", attributeSet.Name));

            foreach (var attribute in attributeSet.Attributes)
            {
                var xmlAttribute = XmlFactory.MakeElement(XsltSchema.Attribute, XmlFactory.MakeAttribute((XName) "name", attribute.Name));
                if (!string.IsNullOrEmpty(attribute.Namespace))
                {
                    xmlAttribute.Add(XmlFactory.MakeAttribute((XName) "namespace", attribute.Namespace));
                }

                xmlAttribute.Add(attribute.Content);
                xmlAttributeSet.Add(xmlAttribute);
            }

            _stylesheet.Add(xmlAttributeSet);
            return this;
        }

        public StyleSheetBuilder WithCDataSections(string value)
        {
            // A null or empty value leaves the output element unchanged, so the processor's
            // default applies; WithVersion and WithEncoding follow the same rule.
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute(XsltSchema.CDataSectionElements, value));

            return this;
        }

        public StyleSheetBuilder WithVariables(IEnumerable<KeyValuePair<string, string>> values)
        {
            foreach (var variable in values)
            {
                WithVariable(variable.Key, variable.Value);
            }

            return this;
        }

        public StyleSheetBuilder WithVariables(IDataBus values)
        {
            foreach (var variable in values.Keys)
            {
                // Each key of the data bus becomes a top-level xsl:variable whose content is the
                // value stored under that key.
                WithVariable(variable, values[variable]);
            }

            return this;
        }

        public StyleSheetBuilder WithVariable(string name, object value)
        {
            // The value is added as element content, so a string becomes the text node of the
            // variable.
            _stylesheet.Add(XmlFactory.MakeElement(XsltSchema.Variable, XmlFactory.MakeAttribute((XName) "name", name), value));
            return this;
        }

        public StyleSheetBuilder PreserveSpace(string elements)
        {
            _stylesheet.Add(XmlFactory.MakeElement(XsltSchema.PreserveSpace, XmlFactory.MakeAttribute((XName) "elements", elements)));
            return this;
        }

        public StyleSheetBuilder StripSpace(string elements)
        {
            _stylesheet.Add(XmlFactory.MakeElement(XsltSchema.StripSpace, XmlFactory.MakeAttribute((XName) "elements", elements)));
            return this;
        }

        public StyleSheetBuilder WithMethod(string method)
        {
            _output.Add(XmlFactory.MakeAttribute((XName) "method", method));
            return this;
        }

        public StyleSheetBuilder WithParams(IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                WithParam(name);
            }
            return this;
        }

        public StyleSheetBuilder WithParam(string name)
        {
            // This declares a global xsl:param with no default, whose value is supplied by the
            // XsltArgumentList at transform time.
            _stylesheet.Add(XmlFactory.MakeElement(XsltSchema.Param, XmlFactory.MakeAttribute((XName) "name", name)));
            return this;
        }

        public StyleSheetBuilder WithVersion(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute((XName) "version", value));
            return this;
        }

        public StyleSheetBuilder WithEncoding(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute((XName) "encoding", value));
            return this;
        }

        public StyleSheetBuilder WithXmlDeclaration(bool value)
        {
            // Passing true writes omit-xml-declaration="yes", which leaves the declaration out of
            // the result.
            _output.Add(XmlFactory.MakeAttribute((XName) "omit-xml-declaration", value ? Yes : No));
            return this;
        }

        public StyleSheetBuilder WithIndent(bool value)
        {
            _output.Add(XmlFactory.MakeAttribute((XName) "indent", value ? Yes : No));
            return this;
        }

        public StyleSheetBuilder WithMediaType(string value)
        {
            _output.Add(XmlFactory.MakeAttribute((XName) "media-type", value));
            return this;
        }

        public StyleSheetBuilder WithTemplate(IEnumerable<XNode> content)
        {
            // LINQ to XML copies nodes that already have a parent when they are added, so the
            // source template tree is left intact.
            _template.Add(content);
            return this;
        }
    }
}
