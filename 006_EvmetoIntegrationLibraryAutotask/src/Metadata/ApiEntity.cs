using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Autotask.Metadata
{
    /// <summary>
    /// An entity as the server describes it; the service attaches its fields and user-defined
    /// fields.
    /// </summary>
    public class ApiEntity
    {
        public string Name { get; set; }
        public bool CanCreate { get; set; }
        public bool CanUpdate { get; set; }
        public bool CanQuery { get; set; }
        public bool CanDelete { get; set; }

        [JsonIgnore]
        public List<ApiField> ApiFields { get; set; }

        [JsonIgnore]
        public List<ApiUserDefinedField> ApiUserDefinedFields { get; set; }
    }

    public class ApiEntityInfo
    {
        public ApiEntity Entity { get; set; }
    }

    public class ApiEntityFields
    {
        public List<ApiField> Fields { get; set; }
    }

    public class ApiEntityUserDefinedFields
    {
        public List<ApiUserDefinedField> Fields { get; set; }
    }

    /// <summary>
    /// A field of an entity. The field named "id" is its identifier; a label, where given, is
    /// the name shown.
    /// </summary>
    public class ApiField : IField
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string DataType { get; set; }
        public bool IsRequired { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsQueryable { get; set; }
        public bool IsPickList { get; set; }
        public bool IsFilter { get; set; } = true;
        public List<ApiPicklistValue> PicklistValues { get; set; } = new List<ApiPicklistValue>();

        public string DisplayName => string.IsNullOrEmpty(Label) ? Name : Label;
        public bool IsId => Name == "id";
        public virtual bool IsUserDefined => false;
        public IList<string> PicklistLabels => PicklistValues.Select(v => v.Label).ToList();
    }

    public class ApiUserDefinedField : ApiField
    {
        public override bool IsUserDefined => true;
    }

    public class ApiPicklistValue
    {
        public string Value { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// One user-defined field of a record, as read from the server.
    /// </summary>
    public class UserDefinedFieldDataOutput
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("value")]
        public object Value { get; set; }
    }

    /// <summary>
    /// One user-defined field of a record, as sent to the server.
    /// </summary>
    public class UserDefinedFieldDataInput
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("value")]
        public object Value { get; set; }
    }
}
