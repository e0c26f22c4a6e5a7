/*
 * Describes one output of a ParseText specification; the element's text is the Select expression
 * and everything else is an attribute. DataSetBuilder uses Correlated, and whether Select is
 * empty, to decide where a value lands, and OutputParser uses ParserOption. With the constructor
 * defaults, an unmarked output is an uncorrelated XPath string.
 */
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Output
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("type")]
        public OutputOptions OutputOption { get; set; }

        [XmlAttribute("parser")]
        public ParserOptions ParserOption { get; set; }

        [XmlText]
        public string Select { get; set; }

        [XmlAttribute("correlated")]
        public LogicOptions Correlated { get; set; }

        [XmlAttribute("filtered")]
        public LogicOptions Filtered { get; set; }

        [XmlAttribute("useValueSets")]
        public string Values { get; set; }

        [XmlAttribute("format")]
        public string Format { get; set; }

        /// <summary>
        /// XmlSerializer writes and reads this flags enum as space-separated names, for example
        /// "IgnoreCase Multiline".
        /// </summary>
        [XmlAttribute("regexOptions")]
        public RegexOptions RegexOptions { get; set; }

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
    }
}
