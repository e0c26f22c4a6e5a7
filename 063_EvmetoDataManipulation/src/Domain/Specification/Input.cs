/*
 * Describes one input of a ComposeText specification through XML attributes: identifiers, default
 * value, whether it is mandatory, type, format and a useValueSets reference. Unset attributes keep
 * the constructor defaults: empty strings, Mandatory Yes and type String.
 */
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Input
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("default")]
        public string DefaultValue { get; set; }

        [XmlAttribute("mandatory")]
        public LogicOptions Mandatory { get; set; }

        [XmlAttribute("type")]
        public InputOptions InputOption { get; set; }

        [XmlAttribute("format")]
        public string Format { get; set; }

        [XmlAttribute("useValueSets")]
        public string Values { get; set; }

        public Input()
        {
            Id = string.Empty;
            Name = string.Empty;
            DefaultValue = string.Empty;
            Mandatory = LogicOptions.Yes;
            InputOption = InputOptions.String;
            Format = string.Empty;
            Values = string.Empty;
        }

        /// <summary>
        /// Name wins when it is non-empty, otherwise Id is used: Name "" with Id "x" gives "x", and
        /// Name "n" with Id "x" gives "n".
        /// </summary>
        [XmlIgnore]
        internal string InternalId
        {
            get
            {
                if (!string.IsNullOrEmpty(Name))
                {
                    return Name;
                }
                return Id;
            }
        }
    }
}
