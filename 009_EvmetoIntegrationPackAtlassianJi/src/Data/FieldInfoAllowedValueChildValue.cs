/*
 * Holds the id and value of one child entry under an allowed value.
 */
namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    public class FieldInfoAllowedValueChildValue
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
