/*
 * Holds one resolution; a resolution field is sent by id, resolved from the field's allowed
 * values.
 */
using System.Management.Automation;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Resolution
    {
        public string Self { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }

    }
}
