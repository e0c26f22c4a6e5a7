/*
 * A named list of strings, serialized as repeated Value elements whose text is each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class ValueSetItem
    {
        [XmlText]
        public string Content { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class ValueSet
    {
        /// <summary>
        /// values is enumerated once into items. A null sequence throws ArgumentNullException from
        /// Select.
        /// </summary>
        public ValueSet(string name, IEnumerable<string> values)
        {
            Name = name;
            Values = new List<ValueSetItem>(values.Select(value => new ValueSetItem {Content = value}));
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when reading.
        /// </summary>
        public ValueSet()
        {
            Name = string.Empty;
            Values = new List<ValueSetItem>();
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("Value")]
        public List<ValueSetItem> Values { get; set; }
    }
}
