/*
 * Holds a folder's ID, name, parent ID and path, with the ID read from the JSON property Id.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    public class FolderData
    {
        [JsonProperty("Id")]
        public string FolderId { get; set; }
        public string Name { get; set; }
        public string ParentId { get; set; }
        public string Path { get; set; }
    }
}
