/*
 * Holds one permitted choice for a field, read from field metadata JSON.
 * FieldMeta.GetAllowedValueId matches text against its Name or its Value and returns its Id.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class AllowedValue
    {
        public string Self { get; set; }
        public string Id { get; set; }
        public string Key { get; set; }
        public string Description { get; set; }
        public string IconUrl { get; set; }
        public string Name { get; set; }
        public bool Subtask { get; set; }
        public int AvatarId { get; set; }
        public string Value { get; set; }
        public List<AllowedValue> Children { get; set; }
    }
}
