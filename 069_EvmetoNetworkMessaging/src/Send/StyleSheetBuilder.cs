/*
 * Assembles an XSLT 1.0 stylesheet as an XElement through chained calls that each return the
 * builder. Top-level declarations such as params, variables, attribute sets and space rules are
 * appended to the stylesheet as they are added. The xsl:output settings and the match="/" template
 * content collect in separate elements that Build attaches last. The order of calls therefore sets
 * the order of the top-level declarations.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Send
{
    public class StyleSheetBuilder
    {
        private const string Yes = "yes";
        private const string No = "no";

        /// <summary>
        /// Kept apart from _stylesheet until Build, so output settings and template content can be
        /// added in any order relative to the declarations.
        /// </summary>
        private readonly XElement _stylesheet;
        private readonly XElement _output;
        private readonly XElement _template;

        public StyleSheetBuilder()
        {
            // Binds the xsl prefix to the XSLT namespace on the root, so descendants in that
            // namespace serialize as xsl: rather than with a generated prefix.
            _stylesheet = XmlFactory.MakeElement(XsltSchema.StyleSheet,
                XmlFactory.MakeAttribute("version", "1.0"),
                XmlFactory.MakeAttribute(XNamespace.Xmlns + "xsl", XsltSchema.NamespaceName));

            _output = XmlFactory.MakeElement(XsltSchema.Output);
            _template = XmlFactory.MakeElement(XsltSchema.Template, XmlFactory.MakeAttribute("match", "/"));
        }

        public string Build()
        {
            // Attaching these here puts xsl:output and the template after every declaration added
            // earlier. Each call attaches them again, so one builder serves a single Build.
            _stylesheet.Add(_output);
            _stylesheet.Add(_template);

            return _stylesheet.ToString();
        }

        public StyleSheetBuilder WithAttributeSets(IEnumerable<AttributeSet> attributeSets)
        {
            foreach (var set in attributeSets)
            {
                WithAttributeSet(set);
            }
            return this;
        }

        public StyleSheetBuilder WithAttributeSet(AttributeSet attributeSet)
        {
            // Yields an xsl:attribute-set holding one xsl:attribute per item, e.g. an item named
            // "class" with content "box" gives class="box" wherever the set is used.
            var xAttribute = XmlFactory.MakeElement(
                XsltSchema.AttributeSet,
                XmlFactory.MakeAttribute("name", attributeSet.Name));

            foreach (var item in attributeSet.Attributes)
            {
                var xItem = XmlFactory.MakeElement(XsltSchema.Attribute,
                    XmlFactory.MakeAttribute("name", item.Name));

                // The namespace attribute is written only when the item has one; otherwise the
                // generated attribute is unqualified.
                if (!string.IsNullOrEmpty(item.Namespace))
                {
                    xItem.Add(XmlFactory.MakeAttribute("namespace", item.Namespace));
                }

                xItem.Add(item.Content);

                xAttribute.Add(xItem);
            }

            _stylesheet.Add(xAttribute);

            return this;
        }

        public StyleSheetBuilder WithCDataSections(string value)
        {
            // An empty or null value leaves the attribute off the output element.
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute(XsltSchema.CDataSectionElements, value));
            return this;
        }

        public StyleSheetBuilder WithVariables(IEnumerable<KeyValuePair<string, string>> values)
        {
            foreach (var value in values) WithVariable(value.Key, value.Value);
            return this;
        }

        public StyleSheetBuilder WithVariables(IDataBus values)
        {
            // Declares one variable per input key of the data bus, holding that key's value.
            foreach (var key in values.InputKeys) WithVariable(key, values[key]);
            return this;
        }

        public StyleSheetBuilder WithVariable(string name, object value)
        {
            // The value becomes the element's content rather than a select expression, so the
            // variable holds that content.
            _stylesheet.Add(
                XmlFactory.MakeElement(XsltSchema.Variable, 
                    XmlFactory.MakeAttribute("name", name),
                    value));

            return this;
        }

        public StyleSheetBuilder PreserveSpace(string elements)
        {
            _stylesheet.Add(
                XmlFactory.MakeElement(XsltSchema.PreserveSpace,
                    XmlFactory.MakeAttribute("elements", elements)));

            return this;
        }

        public StyleSheetBuilder StripSpace(string elements)
        {
            _stylesheet.Add(
                XmlFactory.MakeElement(XsltSchema.StripSpace,
                    XmlFactory.MakeAttribute("elements", elements)));

            return this;
        }

        public StyleSheetBuilder WithMethod(string method)
        {
            _output.Add(XmlFactory.MakeAttribute("method", method));
            return this;
        }

        public StyleSheetBuilder WithParams(IEnumerable<string> names)
        {
            foreach (var name in names) WithParam(name);
            return this;
        }

        public StyleSheetBuilder WithParam(string name)
        {
            // Declares a parameter with no default, e.g. WithParam("id") adds an xsl:param named
            // "id"; its value comes from the XsltArgumentList at transform time.
            _stylesheet.Add(XmlFactory.MakeElement(XsltSchema.Param, XmlFactory.MakeAttribute("name", name)));
            return this;
        }

        public StyleSheetBuilder WithVersion(string value)
        {
            // An empty value leaves the attribute off, so the processor's default applies.
            if(string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute("version", value));
            return this;
        }

        public StyleSheetBuilder WithEncoding(string value)
        {
            // As in WithVersion, an empty encoding leaves the default in place.
            if (string.IsNullOrEmpty(value))
            {
                return this;
            }

            _output.Add(XmlFactory.MakeAttribute("encoding", value));
            return this;
        }

        public StyleSheetBuilder WithXmlDeclaration(bool value)
        {
            // true writes "yes", which leaves the XML declaration out of the output.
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
            // Nodes are added as they are; LINQ to XML adds copies of any that already have a
            // parent.
            _template.Add(content);
            return this;
        }
    }
}
