/*
 * Holds a work log to delete and how to adjust the estimate, with a set-to or increase-by value,
 * all as strings.
 */
namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class DeleteWorkLogCommand : IJiraCommand
    {
        public string IssueId { get; set; }
        public string WorkLogId { get; set; }
        public string AdjustEstimate { get; set; }
        public string SetToValue { get; set; }
        public string IncreaseByValue { get; set; }
    }
}
