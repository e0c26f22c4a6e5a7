/*
 * Holds one agent-to-department link as JSON: the link's own id and the agent and department ids,
 * each 0 when absent.
 */
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class AgentDepartmentResponse
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("agent_id")]
        public int AgentId { get; set; }

        [JsonPropertyName("department_id")]
        public int DepartmentId { get; set; }
    }
}
