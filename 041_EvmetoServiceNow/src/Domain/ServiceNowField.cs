/*
 * Holds a field description of element, label and type name, with value equality over those three
 * strings. The parameterless constructor lets Newtonsoft.Json create instances and set properties.
 * InternalFieldType is left out of JSON and parses FieldType only when first read.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Newtonsoft.Json;
using System;

namespace Evmeto.ServiceNow.Domain
{
    public class ServiceNowField : IEquatable<ServiceNowField>
    {
        private readonly Lazy<FieldType> _internalFieldType;

        public ServiceNowField(string element, string label, string fieldType)
            : this()
        {
            Element = element;
            Label = label;
            FieldType = fieldType;
        }

        public ServiceNowField()
        {
            // The lambda reads the FieldType property when Value is first read, not here, so
            // setters run before that are honoured; after that the parsed result is cached even if
            // FieldType changes.
            _internalFieldType = new Lazy<FieldType>(() => IntegrationLibrary.ServiceNow.Data.FieldType.Parse(FieldType));
        }

        public string Element { get; set; }

        public string Label { get; set; }

        public string FieldType { get; set; }

        [JsonIgnore]
        public FieldType InternalFieldType => _internalFieldType.Value;

        public bool Equals(ServiceNowField other)
        {
            if (other == null){
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(other.Element, Element) &&
                Equals(other.Label, Label) &&
                Equals(other.FieldType, FieldType);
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

            // The exact type check means an instance of a derived class never equals a
            // ServiceNowField.
            if (obj.GetType() != typeof(ServiceNowField))
            {
                return false;
            }

            return Equals((ServiceNowField)obj);
        }

        public override int GetHashCode()
        {
            return (((Element != null ? Element.GetHashCode() : 0) * 397) ^
                (Label != null ? Label.GetHashCode() : 0)) * 397
                ^ (FieldType != null ? FieldType.GetHashCode() : 0);
        }

        public override string ToString()
        {
            return $"Label: {Label}, FieldType {FieldType}";
        }
    }
}
