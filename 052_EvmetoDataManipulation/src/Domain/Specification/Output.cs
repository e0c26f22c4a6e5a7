/*
 * Describes one Output element: the selection text sits in the element content and the settings
 * are attributes. The defaults give an uncorrelated string output read with XPath and an empty
 * Select. DataSetBuilder treats an empty Select as a lookup in the name/value collection rather
 * than a parse.
 */
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Output
    {
        public Output()
        {
            Name = string.Empty;
            Description = string.Empty;
            OutputOption = OutputOptions.String;
            ParserOption = ParserOptions.Xpath;
            Select = string.Empty;
            Correlated = LogicOptions.No;
            Filtered = LogicOptions.Yes;
            RegexOptions = RegexOptions.None;
            Values = string.Empty;
            Format = string.Empty;
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("type")]
        public OutputOptions OutputOption { get; set; }

        [XmlAttribute("parser")]
        public ParserOptions ParserOption { get; set; }

        [XmlAttribute("correlated")]
        public LogicOptions Correlated { get; set; }

        [XmlAttribute("filtered")]
        public LogicOptions Filtered { get; set; }

        [XmlAttribute("useValueSets")]
        public string Values { get; set; }

        [XmlAttribute("format")]
        public string Format { get; set; }

        [XmlAttribute("regexOptions")]
        public RegexOptions RegexOptions { get; set; }

        /// <summary>
        /// Its meaning follows ParserOption: an XPath expression, a regular expression whose groups
        /// are concatenated, or a split separator of which only the first character counts.
        /// </summary>
        [XmlText]
        public string Select { get; set; }

    }
}
