/*
 * Holds one autocomplete suggestion as a Value paired with its DisplayName.
 */
using System.Management.Automation;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Suggestion
    {
        public string Value { get; set; }
        public string DisplayName { get; set; }
    }
}
