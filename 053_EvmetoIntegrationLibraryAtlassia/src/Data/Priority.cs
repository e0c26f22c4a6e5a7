/*
 * Holds one priority; RequestPropertyFactory sends a priority field by id, looked up through the
 * field's allowed values.
 */
using System.Management.Automation;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Priority
    {
        public string Self { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }
        public string StatusColor { get; set; }
    }
}
