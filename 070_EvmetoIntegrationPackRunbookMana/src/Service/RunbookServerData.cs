/*
 * Carries a runbook server's ID and name in a form JSON can hold, built either from the service
 * entity or by deserialization.
 */
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    /// <summary>
    /// Data Transfer Object for RunbookServer entity.
    /// </summary>
    public class RunbookServerData
    {
        /// <inheritdoc/>
        public RunbookServerData()
        {
        }

        /// <inheritdoc/>
        public RunbookServerData(RunbookServer server)
        {
            // Format "D" writes the 32 hex digits in hyphen-separated groups without braces.
            RunbookServerId = server.Id.ToString("D");
            Name = server.Name;
        }

        /// <summary>
        /// This is written and read under the JSON name "Id" instead of the property name.
        /// </summary>
        [JsonProperty("Id")]
        public string RunbookServerId { get; set; }

        public string Name { get; set; }
    }
}
