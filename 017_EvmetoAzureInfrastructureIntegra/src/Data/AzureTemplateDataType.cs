/*
 * Represents a template data type as case-insensitive text, with named instances for the common
 * types and implicit conversions to and from string, so any type name read from a template can be
 * stored and compared.
 */
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplateDataType
    {
        private readonly string _type;

        private AzureTemplateDataType(string type)
        {
            _type = type;
        }

        /// <summary>
        /// Each access builds a new instance, so compare with == or Equals, which match the text
        /// ignoring case, never by reference.
        /// </summary>
        public static AzureTemplateDataType String => new AzureTemplateDataType("String");
        public static AzureTemplateDataType SecureString => new AzureTemplateDataType("SecureString");

        public static AzureTemplateDataType Int => new AzureTemplateDataType("Int");

        public static AzureTemplateDataType Bool => new AzureTemplateDataType("Bool");
        public static AzureTemplateDataType Object => new AzureTemplateDataType("Object");
        public static AzureTemplateDataType SecureObject => new AzureTemplateDataType("SecureObject");

        public static AzureTemplateDataType Array => new AzureTemplateDataType("Array");

        protected bool Equals(AzureTemplateDataType other)
        {
            return _type.EqualsIgnoreCase(other._type);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AzureTemplateDataType)obj);
        }

        public static bool operator ==(AzureTemplateDataType lhs, AzureTemplateDataType rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }

            // Goes through Equals(object), so both sides must have exactly this runtime type; e.g.
            // 'secureString' equals SecureString.
            return lhs.Equals((object)rhs);
        }

        public static bool operator !=(AzureTemplateDataType lhs, AzureTemplateDataType rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            // Lowercased so hashes agree with the case-insensitive Equals; a null type hashes to
            // 0.
            return _type?.ToLower().GetHashCode() ?? 0;
        }

        public static implicit operator string(AzureTemplateDataType type)
        {
            return type.ToString();
        }

        public static implicit operator AzureTemplateDataType(string type)
        {
            // No check on the text: any string, including null, becomes an instance, and a null
            // string gives one whose ToString is null.
            return new AzureTemplateDataType(type);
        }

        public override string ToString()
        {
            return _type;
        }
    }
}
