/*
 * Describes one input of a ComposeText specification: how TextWriter looks up its value in the
 * caller's parameters, converts it, checks whether it is mandatory and binds it to an XSLT
 * parameter.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Input
    {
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

        /// <summary>
        /// Key used to look up the value in the caller's inputs: Name when set, otherwise Id. For
        /// id="a" name="Amount", the lookup uses "Amount" while the stylesheet parameter is still
        /// named a.
        /// </summary>
        [XmlIgnore]
        internal string InternalId => !string.IsNullOrEmpty(Name) ? Name : Id;
    }
}
