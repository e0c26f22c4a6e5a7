/*
 * Holds one choice option of a field (element, label, value, sequence) in an XML-serializable
 * form. It gives the option value equality over element, label and value, so choices can be
 * compared or used as set and dictionary keys.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    [Serializable]
    public class FieldChoiceInfo
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor; Element and Label start empty but
        /// Value is left null.
        /// </summary>
        public FieldChoiceInfo()
        {
            Element = string.Empty;
            Label = string.Empty;
            Sequence = 0;
        }

        [XmlAttribute("element")]
        public string Element { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }

        [XmlElement("Value")]
        public string Value { get; set; }

        [XmlElement("Sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// Sequence is left out, so two choices that differ only in sort order are equal; the
        /// static object.Equals calls also treat two null strings as equal.
        /// </summary>
        public bool Equals(FieldChoiceInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(other.Element, Element) && Equals(other.Label, Label) && Equals(other.Value, Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type check, so an instance of a derived type never equals a FieldChoiceInfo.
            if (obj.GetType() != typeof (FieldChoiceInfo))
            {
                return false;
            }

            return Equals((FieldChoiceInfo) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the 397 multiplications wrap on overflow instead of throwing; it
            // hashes the same three fields that Equals compares, so equal choices land in the same
            // bucket.
            unchecked
            {
                return (((Element != null ? Element.GetHashCode() : 0) * 397) ^ (Label != null ? Label.GetHashCode() : 0)) * 397 ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        public override string ToString()
        {
            return string.Format("Label: {0}, Value {1}", Label, Value);
        }
    }
}
