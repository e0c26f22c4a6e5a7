/*
 * XML mapping for a named list of values, with each Value child holding its text in a
 * ValueSetItem.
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
        [XmlAttribute("name")]
        public string Name { get;  set; }

        [XmlElement("Value")]
        public List<ValueSetItem> Values { get; set; }

        /// <summary>
        /// Copies the given strings into new items at once; a null values argument makes Select
        /// throw ArgumentNullException. XmlSerializer uses the parameterless constructor below.
        /// </summary>
        public ValueSet(string name, IEnumerable<string> values)
        {
            Name = name;
            Values = new List<ValueSetItem>(values.Select(value => new ValueSetItem {Content = value}));
        }

        public ValueSet()
        {
            Name = string.Empty;
            Values = new List<ValueSetItem>();
        }
    }
}
