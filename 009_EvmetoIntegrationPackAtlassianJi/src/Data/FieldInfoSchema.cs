/*
 * Holds a field's schema details as plain strings, including type, custom id and item type.
 */
namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    public class FieldInfoSchema
    {
        public string Type { get; set; }
        public string System { get; set; }
        public string Custom { get; set; }
        public string CustomId { get; set; }
        public string Items { get; set; }
    }
}
