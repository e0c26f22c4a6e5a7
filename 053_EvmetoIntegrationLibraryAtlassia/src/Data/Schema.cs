/*
 * Types a field: Type is the value kind, Items the element kind of arrays, Custom the custom field
 * type key.
 */
namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Schema
    {
        public string Type { get; set; }
        public string Items { get; set; }
        public string System { get; set; }
        public string Custom { get; set; }
        public string CustomId { get; set; }
    }
}
