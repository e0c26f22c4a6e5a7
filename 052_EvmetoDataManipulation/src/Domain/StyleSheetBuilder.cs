/*
 * Assembles an XSLT 1.0 stylesheet through chained With calls and returns its text from Build.
 * Attribute sets and parameters are appended to the stylesheet root as they are added. Output
 * settings and template content collect in separate xsl:output and xsl:template elements, which
 * Build appends last, so these two follow every other top-level element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain
{
    public class StyleSheetBuilder
    {
        private const string Yes = "yes";
        private const string No = "no";
        /// <summary>
        /// Receives every output setting. Each With method that writes here adds a distinct
        /// attribute, and XElement throws when the same attribute is added twice, so each of those
        /// methods should be called at most once.
        /// </summary>
        private readonly XElement _output;
        private readonly XElement _stylesheet;
        private readonly XElement _template;

        public StyleSheetBuilder()
        {
            // The explicit xmlns:xsl declaration makes the serialized text name the stylesheet's
            // elements with the xsl prefix.
            _stylesheet = XmlFactory.MakeElement(XsltSchema.StyleSheet,
                XmlFactory.MakeAttribute("version", "1.0"),
                XmlFactory.MakeAttribute(XNamespace.Xmlns + "xsl", XsltSchema.NamespaceName));

            _output = XmlFactory.MakeElement(XsltSchema.Output);
            _template = XmlFactory.MakeElement(XsltSchema.Template, XmlFactory.MakeAttribute("match", "/"));
        }

        /// <summary>
        /// Call this once, after all With calls: a second call would add the output and template
        /// elements again, as copies.
        /// </summary>
        public string Build()
        {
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
            var element = XmlFactory.MakeElement(XsltSchema.AttributeSet,
                XmlFactory.MakeAttribute("name", attributeSet.Name));

            foreach (var item in attributeSet.Attributes)
            {
                var attribute = XmlFactory.MakeElement(XsltSchema.Attribute,
                    XmlFactory.MakeAttribute("name", item.Name));

                if (!string.IsNullOrEmpty(item.Namespace))
                {
                    attribute.Add(XmlFactory.MakeAttribute("namespace", item.Namespace));
                }

                // Content is added as text, so the item's value becomes the fixed text of the
                // xsl:attribute.
                attribute.Add(item.Content);
                element.Add(attribute);
            }

            _stylesheet.Add(element);
            return this;
        }

        /// <summary>
        /// A null or empty value is skipped so that no empty cdata-section-elements attribute is
        /// written; WithVersion and WithEncoding follow the same rule.
        /// </summary>
        public StyleSheetBuilder WithCDataSections(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute(XsltSchema.CDataSectionElements, value));
            return this;
        }

        /// <summary>
        /// Unlike the guarded setters, this one passes a null method straight to XAttribute, whose
        /// constructor rejects null values; the same holds for WithMediaType.
        /// </summary>
        public StyleSheetBuilder WithMethod(string method)
        {
            _output.Add(XmlFactory.MakeAttribute("method", method));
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
            _stylesheet.Add(XmlFactory.MakeElement(XsltSchema.Param, XmlFactory.MakeAttribute("name", name)));
            return this;
        }

        public StyleSheetBuilder WithVersion(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute("version", value));
            return this;
        }

        public StyleSheetBuilder WithEncoding(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute("encoding", value));
            return this;
        }

        /// <summary>
        /// Passing true writes omit-xml-declaration="yes", so the output leaves out the XML
        /// declaration.
        /// </summary>
        public StyleSheetBuilder WithXmlDeclaration(bool value)
        {
            _output.Add(XmlFactory.MakeAttribute("omit-xml-declaration", value ? Yes : No));
            return this;
        }

        public StyleSheetBuilder WithIndent(bool value)
        {
            _output.Add(XmlFactory.MakeAttribute("indent", value ? Yes : No));
            return this;
        }

        public StyleSheetBuilder WithMediaType(string value)
        {
            _output.Add(XmlFactory.MakeAttribute("media-type", value));
            return this;
        }

        public StyleSheetBuilder WithTemplate(IEnumerable<XNode> content)
        {
            _template.Add(content);
            return this;
        }
    }
}
