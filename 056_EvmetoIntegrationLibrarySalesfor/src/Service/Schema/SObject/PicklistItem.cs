namespace Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject
{
    /// <summary>
    /// One entry of a field's picklistValues in a describe.
    /// </summary>
    public class PicklistItem
    {
        public bool? Active { get; set; }
        public bool DefaultValue { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
