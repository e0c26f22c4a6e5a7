namespace Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject
{
    /// <summary>
    /// The field type names that a describe gives in FieldInfo.Type.
    /// </summary>
    public static class FieldType
    {
        public const string Id = "id";
        public const string Reference = "reference";
        public const string String = "string";
        public const string Textarea = "textarea";
        public const string Email = "email";
        public const string Phone = "phone";
        public const string Url = "url";
        public const string EncryptedString = "encryptedstring";
        public const string Picklist = "picklist";
        public const string Combobox = "combobox";
        public const string Multipicklist = "multipicklist";
        public const string Datetime = "datetime";
        public const string Date = "date";
        public const string Time = "time";
        public const string Boolean = "boolean";
        public const string Byte = "byte";
        public const string Int = "int";
        public const string Currency = "currency";
        public const string Percent = "percent";
        public const string Double = "double";

        /// <summary>
        /// Free text types, whose values are sent and compared as they are.
        /// </summary>
        public static bool IsStringType(string type)
        {
            return type == String || type == Textarea || type == Email || type == Phone || type == Url || type == EncryptedString;
        }

        /// <summary>
        /// Types whose values come from the field's pick-list, shown by label and stored by value.
        /// </summary>
        public static bool IsPicklistType(string type)
        {
            return type == Picklist || type == Combobox || type == Multipicklist;
        }
    }
}
