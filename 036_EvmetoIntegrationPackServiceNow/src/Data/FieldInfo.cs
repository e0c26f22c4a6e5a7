/*
 * Describes one ServiceNow field for XML caching: its element name, label, hint, default, type,
 * mandatory and read-only flags, and its choices. The FieldType object is not serialized itself;
 * FieldTypeXml writes its Name and parses it back on load. DateTimeFormat is not serialized at all
 * and is null after loading.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    [Serializable]
    public class FieldInfo
    {
        /// <summary>
        /// Label starts as the element name, and the type starts as "string", which Parse resolves
        /// by name.
        /// </summary>
        public FieldInfo(string element)
        {
            Element = element;
            Label = element;
            Hint = string.Empty;
            DefaultValue = string.Empty;
            FieldType = FieldType.Parse("string");
            Mandatory = false;
            ReadOnly = false;
            Choice = ChoiceStyle.None;
            Choices = new List<FieldChoiceInfo>();
        }

        /// <summary>
        /// Copies into a new Choices list, but the FieldChoiceInfo items and the FieldType instance
        /// are shared with the source, so editing a choice affects both fields.
        /// </summary>
        public FieldInfo(FieldInfo other)
        {
            Element = other.Element;
            Label = other.Label;
            Hint = other.Hint;
            DefaultValue = other.DefaultValue;
            FieldType = other.FieldType;
            Mandatory = other.Mandatory;
            ReadOnly = other.ReadOnly;
            Choice = other.Choice;
            Choices = new List<FieldChoiceInfo>(other.Choices);
            DateTimeFormat = other.DateTimeFormat;
        }

        public FieldInfo() : this(string.Empty)
        {
        }

        [XmlAttribute("element")]
        public string Element { get; set; }

        [XmlAttribute("mandatory")]
        public bool Mandatory { get; set; }

        [XmlAttribute("readOnly")]
        public bool ReadOnly { get; set; }

        [XmlAttribute("choice")]
        public ChoiceStyle Choice { get; set; }

        /// <summary>
        /// For example, "glide_date_time" loads as the Date/Time type and is written back
        /// unchanged; a label such as "Date/Time" is also accepted on load but is saved as the
        /// name, and an unmatched text loads as FieldType.Unknown.
        /// </summary>
        [XmlAttribute("type")]
        public string FieldTypeXml
        {
            get { return FieldType.Name; }
            set { FieldType = FieldType.Parse(value); }
        }

        [XmlIgnore]
        public FieldType FieldType { get; set; }

        [XmlIgnore]
        public string DateTimeFormat { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }

        [XmlElement("Hint")]
        public string Hint { get; set; }

        [XmlElement("DefaultValue")]
        public string DefaultValue { get; set; }

        [XmlArray("Choices")]
        [XmlArrayItem("Choice", typeof (FieldChoiceInfo))]
        public List<FieldChoiceInfo> Choices { get; set; }

        [XmlIgnore]
        public bool HasChoices { get { return Choices.Count > 0; } }

        /// <summary>
        /// For example, "priority (Priority)"; with an empty label only the element is returned.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Label))
            {
                return string.Format("{0} ({1})", Element, Label);
            }

            return Element;
        }
    }
}
