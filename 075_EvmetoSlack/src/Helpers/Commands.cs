/*
 * Gathers the Slack cmdlet names as compile-time string constants, each written in PowerShell
 * verb-noun form, so one shared value names each command.
 */
namespace Evmeto.Slack.Helpers
{
    /// <summary>
    /// Command names for all Slack cmdlets.
    /// </summary>
    internal static class Commands
    {
        public const string GetChannel = "Get-SlackChannel";
        public const string GetMessage = "Get-SlackMessage";
        public const string RemoveMessage = "Remove-SlackMessage";
        public const string SendMessage = "Send-SlackMessage";
        public const string SetMessage = "Set-SlackMessage";
    }
}
